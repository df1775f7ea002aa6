/*
 * Controls a fighter that chases and bites SimManager's current target while SmoothLookAt keeps it
 * facing that target. Every 0.4 seconds UpdateReactions sorts the distance into far, medium, close
 * or tooclose around attackDistance, and ReactToPlayer picks a direction and fight state.
 * FixedUpdate then applies the direction by translating the transform. The canDoAction flag gates
 * actions: Attack and PauseAction clear it, AllowAction sets it again after a delay, and Update
 * sets it whenever no animation is playing. UpdateStatsForLevel rescales health, attack, speed and
 * size from base values.
 */
using UnityEngine;

public class MateAggressiveScript : MonoBehaviour {
	public enum FightState{punching,blocking,moving,still,beaten};
	public enum Directions {forward,backward,left,right,still};
	public enum Distance {tooclose,close,medium,far};

	[SerializeField]
	private Animation myAnimation;

	private Transform targetTransform;
	private Transform myTransform;
	private Rigidbody myRigidbody;

	private Distance playerDistance = Distance.far;
	private Directions enemyMovementState = Directions.still;
	private bool canDoAction;
	/// <summary>
	/// Public fight state, set by ReactToPlayer as the fighter moves, stands or attacks.
	/// </summary>
	public FightState curFightState = FightState.still;
	/// <summary>
	/// Stays true until the first close-range attack. Until then, medium range always advances.
	/// </summary>
	private bool firstApproach = true; 
	public bool dead;

	[SerializeField]
	private float attackDistance = 3;

	/// <summary>
	/// Rescaled per level. initHealth keeps the base value.
	/// </summary>
	[SerializeField]
	private int maxHealth;
	private int curHealth;

	[SerializeField]
	private int attackDamage = 5;

	[SerializeField]
	private string idleAnimationName;
	[SerializeField]
	private string walkForwardAnimationName;
	[SerializeField]
	private string walkBackwardAnimationName;
	[SerializeField]
	private string swimAnimationName;
	[SerializeField]
	private string hitAnimationName;
	[SerializeField]
	private string[] attackAnimationNames;
	[SerializeField]
	private string deathAnimationName;

	[SerializeField]
	private AudioClip deathSound;

	[SerializeField]
	private AudioClip attackSound;

	[SerializeField]
	private float movementSpeed = 10;

	[SerializeField]
	private float initMovementSpeed = 10;

	[SerializeField]
	int initAttack = 5;

	/// <summary>
	/// Base max health, captured in Start or on the first UpdateStatsForLevel, so repeated
	/// level-ups scale from the same base instead of compounding.
	/// </summary>
	private int initHealth;

	/// <summary>
	/// While true, UpdateReactions does nothing, so the last direction keeps applying.
	/// </summary>
	public bool lockedOn;
	public bool isInWater;

	private int myLevel = 1;

	// Use this for initialization
	void Start () {
		myTransform = transform;
		myRigidbody = rigidbody;
		curHealth = maxHealth;
		initHealth = maxHealth;
	}

	void OnEnable(){
		myTransform = transform;
		// Health refills here, so calling UpdateStatsForLevel before enabling gives full health at
		// the new maximum.
		curHealth = maxHealth;
		dead = false;
		firstApproach = true;
		canDoAction = true;
		curFightState = FightState.moving;
		// The target is read once per enable, so later changes on SimManager are not picked up
		// until the next enable.
		targetTransform = SimManager.instance.curTarget;
		GetComponent<SmoothLookAt> ().target = targetTransform;
		GetComponent<SmoothLookAt> ().enabled = true;
		InvokeRepeating ("UpdateReactions",0.4f,0.4f);
	}

	void OnDisable(){
		CancelInvoke ("UpdateReactions");
	}

	public int GetAttackPower(){
		return attackDamage;
	}

	public void UpdateStatsForLevel(int playerLevel){
		// initHealth is still zero if this runs before Start.
		if(initHealth == 0){
			initHealth = maxHealth;
		}
		// Adds 10% health per level above 1: a base of 100 at level 6 gives ceil(150) = 150.
		maxHealth = Mathf.CeilToInt(initHealth * (1 + (float)(playerLevel - 1) / 10));
		// Adds a sixth of the attack per level above 1: 5 at level 4 gives ceil(7.5) = 8.
		attackDamage = Mathf.CeilToInt(initAttack * (1 + (float) (playerLevel - 1) / 6));
		// Adds 0.01 per level above 1, so a speed of 10 at level 11 becomes 10.1.
		movementSpeed = initMovementSpeed + ((float)(playerLevel - 1) / 100);
		dead = false;
		if (tag == "Puppy") {
			myLevel = playerLevel;
			// Puppies start at half size and grow by 1/40 per level, reaching 1.0 at level 21.
			// Others grow by 1/60 per level, reaching 2.0 at level 61.
			float newscale = 0.5f + ((float)(myLevel-1)/40);
			// Assigned here because this can run before Start or OnEnable.
			myTransform = transform;
			myTransform.localScale = new Vector3 (newscale,newscale,newscale);
		}
		else {
			myLevel = playerLevel;
			float newscale = 1 + ((float)(myLevel-1)/60);
			myTransform = transform;
			myTransform.localScale = new Vector3 (newscale,newscale,newscale);
		}
	}

	void Update(){
		// When any clip finishes, including an attack, this frees the fighter for a new action,
		// possibly before AllowAction's one-second timer.
		if (!myAnimation.isPlaying && !dead) {
			canDoAction = true;
			myAnimation.CrossFade(idleAnimationName,1f);
		}
	}

	void FixedUpdate(){
		if (!dead) {
			Vector3 directions = Vector3.zero;
			// Left and right have no case, so in those states the fighter neither moves nor stops.
			switch (enemyMovementState) {
			
			case Directions.forward:
				directions = new Vector3(0,myRigidbody.velocity.y,movementSpeed);
				WalkForward (directions);
				break;

			case Directions.backward:
				directions = new Vector3(0,myRigidbody.velocity.y,-movementSpeed);
				WalkBackward (directions);
				break;
			
			case Directions.still:
				// Only a non-kinematic body takes the velocity reset.
				if (!myRigidbody.isKinematic) {
					myRigidbody.velocity = Vector3.zero;
				}
				break;
			}
		}
	}

	public void UpdateReactions(){
		if (!dead && !lockedOn) {
			// Needs targetTransform, so SimManager's curTarget must be set before enabling.
			float distance = Vector3.Distance (targetTransform.position, myTransform.position);
			
			// With an attackDistance of 3: over 13 is far, over 4 up to 13 is medium, over 3 up to
			// 4 is close, and 3 or less is tooclose.
			if (distance > attackDistance + 10) {
				playerDistance = Distance.far;
			} else if (distance > attackDistance + 1) {
				playerDistance = Distance.medium;
			} else if (distance > attackDistance) {
				playerDistance = Distance.close;
			} else {
				playerDistance = Distance.tooclose;
			}
			ReactToPlayer ();
		}
	}

	private void ReactToPlayer(){
		if (playerDistance == Distance.far) {
			curFightState = FightState.moving;
			enemyMovementState = Directions.forward;
		} else if (playerDistance == Distance.medium) {
			if(!firstApproach){
				// After the first approach, medium range stands idle unless an 80% roll and
				// canDoAction allow a forward step, which locks actions for 0.5 seconds.
				PlayIdle ();
				curFightState = FightState.still;
				enemyMovementState = Directions.still;
				float chosenState = Random.Range (0f,1f);
				if(chosenState <= 0.8 && canDoAction){
					enemyMovementState = Directions.forward;
					curFightState = FightState.moving;
					PauseAction ();
					Invoke ("AllowAction",0.5f);
				}
			}else{
				enemyMovementState = Directions.forward;
				curFightState = FightState.moving;
			}
		} else if (playerDistance == Distance.close) {
			if(!firstApproach){
				enemyMovementState = Directions.still;
				float chosenState = Random.Range (0f,1f);
				// 90% of the time it attacks, and otherwise it steps forward with the same
				// 0.5-second lock. Both need canDoAction.
				if(chosenState <= 0.9f){
					if(canDoAction){
						Attack();
						curFightState = FightState.punching;
					}
				}else{
					if(canDoAction){
						enemyMovementState = Directions.forward;
						curFightState = FightState.moving;
						PauseAction ();
						Invoke ("AllowAction",0.5f);
					}
				}
			}else{
				// The first close-range contact attacks without checking canDoAction.
				Attack();
				curFightState = FightState.punching;
				firstApproach = false;
			}
		} else if (playerDistance == Distance.tooclose) {
			if(canDoAction){
				Attack();
				curFightState = FightState.punching;
			}
		}
	}

	private void Attack(){
		// Stops the current clip so the attack crossfade starts from a clean state.
		myAnimation.Stop ();
		audio.PlayOneShot (attackSound);
		myAnimation.CrossFade (attackAnimationNames[Random.Range(0,attackAnimationNames.Length)],0.2f);
		// The hit lands half a way through a one-second lockout, unless Update frees the fighter
		// sooner when the clip ends.
		Invoke ("AttackHitCheck",0.5f);
		Invoke ("AllowAction",1f);
		PauseAction ();
		enemyMovementState = Directions.still;
	}

	private void AttackHitCheck(){
		if(targetTransform != null)
		{
			EnemyAggressiveScript theTargetScript = targetTransform.GetComponent<EnemyAggressiveScript>();
			// SimManager is updated only when Bitten returns true.
			if(theTargetScript.Bitten(attackDamage,false,false)){
				SimManager.instance.UpdateTargetEnemy(targetTransform.gameObject,theTargetScript.enemyName,theTargetScript.GetCurHealthPercentage());
			}
		}
	}

	void AllowAction(){
		canDoAction = true;
	}

	void PauseAction(){
		canDoAction = false;
	}

	void WalkForward(Vector3 moveSpeeds){
		if(isInWater){
			myAnimation.CrossFade(swimAnimationName,0.1f);
		}else{
			myAnimation.CrossFade(walkForwardAnimationName,0.1f);
		}
		// Moves by direct translate, not through the rigidbody.
		myTransform.Translate(0,0,movementSpeed * Time.deltaTime);
	}

	void WalkBackward(Vector3 moveSpeeds){
		if(isInWater){
			myAnimation.CrossFade(swimAnimationName,0.1f);
		}else{
			myAnimation.CrossFade(walkBackwardAnimationName,0.1f);
		}
		myTransform.Translate(0,0,-movementSpeed * Time.deltaTime);
	}

	void PlayIdle(){
		// Skips the crossfade when already still, so repeated medium-range ticks do not restart
		// the idle clip.
		if (curFightState != FightState.still && !dead) {
			myAnimation.CrossFade(idleAnimationName,0.2f);
		}
	}

	void LoseTarget(){
		SimManager.instance.LoseTarget();
	}

	public int GetCurHealth(){
		return curHealth;
	}

	public void SetCurHealth(int newHealth){
		curHealth = newHealth;
	}

	public float GetCurHealthPercentage(){
		// The ratio of current to maximum health, from 0 to 1 at full health.
		return ((float)curHealth)/maxHealth;
	}
}
