/*
 * Switches between an enemy's idle, aggressive and evasive behaviour components. The switch
 * happens when the player crosses its perimeter or React is called, and depends on myBehavior, the
 * player's stealth and a random chance. On each enable it shows one body chosen at random and
 * shares that body's Animation with all three behaviours. While not grabbed, Update keeps the
 * enemy flush with the ground and steers it away from water ahead. EnemyAggressiveScript calls
 * SetDead on death and reads isGrabbed before sinking a corpse.
 */
using UnityEngine;

public class EnemyBehaviorController : MonoBehaviour {
	
	private Transform myTransform;
	
	[SerializeField]
	private EnemyBehaviorController.BehaveType myBehavior = BehaveType.Aggressive;
	[SerializeField]
	private EnemyIdleBehavior myIdleBehavior;
	[SerializeField]
	private EnemyAggressiveScript myAgressiveBehavior;
	[SerializeField]
	private EnemyEvasiveBehavior myEvasiveBehavior;
	[SerializeField]
	private AudioClip aggrivatedSound;
	[SerializeField]
	private Transform animationBody;
	private PlayerController playerScript;
	public int enemyIndex;
	public bool isBarnAnimal;
	public EnemyBehaviorController.EnemyType myEnemyType = EnemyBehaviorController.EnemyType.fish;
	[SerializeField]
	private GameObject[] myBodies = null;
	private bool isAlive = false;
	public bool isGrabbed;
	private float fallDistance;
	[SerializeField]
	private LayerMask rayLayerMask;
	
	[SerializeField]
	private float chanceToReact = 0.8f;
	
	void Start ()
	{
		myTransform = transform;
	}
	
	void OnEnable ()
	{
		if (this.myTransform == null)
		{
			this.myTransform = base.transform;
		}
		// Random.Range excludes the maximum, so the index is 0 to Length-1. The three behaviour
		// references must be assigned.
		if (myBodies.Length > 0)
		{
			int bodyIndex = UnityEngine.Random.Range(0, this.myBodies.Length);
			for (int i = 0; i < this.myBodies.Length; i++)
			{
				if (i == bodyIndex)
				{
					this.myBodies[i].SetActive(true);
					this.myAgressiveBehavior.myAnimation = this.myBodies[i].animation;
					this.myIdleBehavior.myAnimation = this.myBodies[i].animation;
					this.myEvasiveBehavior.myAnimation = this.myBodies[i].animation;
				}
				else
				{
					this.myBodies[i].SetActive(false);
				}
			}
		}
		this.isAlive = true;
		// Clears pitch and roll so a pooled enemy that died tilted comes back upright.
		this.myTransform.eulerAngles = new Vector3(0f, this.myTransform.eulerAngles.y, 0f);
		if (this.myEnemyType == EnemyBehaviorController.EnemyType.fighter)
		{
			this.rigidbody.useGravity = true;
		}
		this.isGrabbed = false;
	}
	
	public void PerimeterBreach (Collider colObj)
	{
		if (colObj.tag == "Player")
		{
			if (this.playerScript == null)
			{
				this.playerScript = SimManager.instance.curPlayer;
			}
			// With chanceToReact 0.8, an unstealthed player triggers a reaction 80% of the time. A
			// Neutral enemy doesn't react here, though React wakes it.
			if (!this.playerScript.isStealthed && UnityEngine.Random.Range(0f, 1f) < this.chanceToReact)
			{
				if (this.myBehavior == EnemyBehaviorController.BehaveType.Aggressive)
				{
					if (!this.myAgressiveBehavior.dead)
					{
						this.myIdleBehavior.enabled = false;
						this.myIdleBehavior.CancelAllInvokes();
						this.myAgressiveBehavior.enabled = true;
						if (!this.audio.isPlaying)
						{
							this.audio.PlayOneShot(this.aggrivatedSound);
						}
					}
				}
				else if (this.myBehavior == EnemyBehaviorController.BehaveType.Evasive && !this.myAgressiveBehavior.enabled && !this.myAgressiveBehavior.dead)
				{
					this.myIdleBehavior.enabled = false;
					this.myIdleBehavior.CancelAllInvokes();
					this.myEvasiveBehavior.enabled = true;
					if (!this.audio.isPlaying)
					{
						this.audio.PlayOneShot(this.aggrivatedSound);
					}
				}
			}
		}
		
		else if (colObj.tag == "EnemyWall")
		{
			// Leaves the fight unless locked on, and turns around in every case.
			if (this.myAgressiveBehavior.enabled && !this.myAgressiveBehavior.lockedOn && !this.myAgressiveBehavior.dead)
			{
				this.myAgressiveBehavior.ReturnToIdle();
			}
			this.myIdleBehavior.TurnAround();
		}
		else if (colObj.tag == "Water")
		{
			
			this.myIdleBehavior.TurnAround();
		}
	}
	
	public void PlayAgitatedSound ()
	{
		if (!this.myAgressiveBehavior.dead)
		{
			this.audio.PlayOneShot(this.aggrivatedSound);
		}
	}
	
	public void React ()
	{
		if (this.playerScript == null)
		{
			this.playerScript = SimManager.instance.curPlayer;
		}
		if (!this.playerScript.isStealthed && !this.myAgressiveBehavior.dead)
		{
			// Neutral enemies turn aggressive here, like Aggressive ones.
			if (this.myBehavior == EnemyBehaviorController.BehaveType.Aggressive || this.myBehavior == BehaveType.Neutral)
			{
				this.myIdleBehavior.enabled = false;
				this.myIdleBehavior.CancelAllInvokes();
				this.myAgressiveBehavior.enabled = true;
			}
			else if (this.myBehavior == EnemyBehaviorController.BehaveType.Evasive && !this.myAgressiveBehavior.enabled)
			{
				this.myIdleBehavior.enabled = false;
				this.myIdleBehavior.CancelAllInvokes();
				this.myEvasiveBehavior.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Turns off AI, gravity and facing while held, and returns the transform the caller carries.
	/// </summary>
	public Transform Grabbed ()
	{
		this.isGrabbed = true;
		this.myAgressiveBehavior.enabled = false;
		this.myEvasiveBehavior.enabled = false;
		this.rigidbody.useGravity = false;
		this.GetComponent<SmoothLookAt>().enabled = false;
		return this.myTransform;
	}
	
	public void Released ()
	{
		this.myTransform.eulerAngles = new Vector3(0f, this.myTransform.eulerAngles.y, 0f);
		this.rigidbody.useGravity = true;
		// A downward velocity change of 1 starts the fall at once.
		this.rigidbody.AddForce(0f, -1f, 0f, ForceMode.VelocityChange);
		this.isGrabbed = false;
	}
	
	public void ReturnToBase (Transform lookTarget)
	{
		if (this.myAgressiveBehavior.enabled)
		{
			this.myAgressiveBehavior.ReturnToBase(lookTarget);
		}
	}
	
	public bool CheckIsActive ()
	{
		return this.myAgressiveBehavior.enabled || this.myEvasiveBehavior.enabled;
	}
	
	public void SetDead ()
	{
		this.isAlive = false;
	}
	
	void Update ()
	{
		if (!isGrabbed)
		{
			RaycastHit hit;
			float distanceFromSurface = 1.5f;
			Vector3 rayOrigin = myTransform.position + new Vector3(0f, 0.5f, 0f);
			Ray ray = new Ray(rayOrigin, -Vector3.up);
			// Casts from 0.5 above the pivot down 1.5, so ground up to 1 below is found. The enemy
			// turns a tenth of the way toward the surface normal each frame, scaled by timeScale,
			// and its height snaps onto the hit point.
			if (Physics.Raycast(ray, out hit, distanceFromSurface, rayLayerMask) && hit.collider.tag == "Ground")
			{
				myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.LookRotation(Vector3.Exclude(hit.normal, myTransform.forward), hit.normal), 0.1f * Time.timeScale);
				myTransform.position = new Vector3(myTransform.position.x, hit.point.y, myTransform.position.z);
			}
			distanceFromSurface = 5f;
			// A second probe, 3 ahead and 0.5 up, casts 5 down with no layer mask. Water there
			// yaws the enemy 2 degrees per frame until it clears.
			rayOrigin = myTransform.position + myTransform.TransformDirection(0f, 0.5f, 3f);
			ray = new Ray(rayOrigin, -myTransform.up);
			if (Physics.Raycast(ray, out hit, distanceFromSurface) && hit.collider.tag == "Water")
			{
				myTransform.Rotate(0f, 2f, 0f);
			}
		}
	}
	
	[System.Serializable]
	public enum BehaveType
	{
		Aggressive,
		Neutral,
		Evasive
	}
	
	public enum EnemyType
	{
		fish,
		fighter,
		spider
	}
	
}
