/*
 * An enemy's fight logic. While enabled, it faces the player and polls UpdateReactions every 0.3
 * s. That method sorts the player's distance into far, medium, close or tooclose and passes
 * control to ReactToPlayer, which picks whether to walk, idle or attack. FixedUpdate then moves
 * the enemy along its own z axis according to enemyMovementState. Delayed Invoke calls carry the
 * timing: Attack lands its hit 0.5 s later and reopens actions after 1 s, a stun wears off after 1
 * s, and losing the player hands control back to EnemyIdleBehavior through ReturnToIdle. Damage
 * from Bitten or DamagedByPoison ends in Killed, which reports to SimManager and later sinks the
 * body and returns it to the pool.
 */
using UnityEngine;


public class EnemyAggressiveScript : MonoBehaviour {

	public Animation myAnimation;
	private Transform playerTransform, myTransform;
	private Rigidbody myRigidbody;
	/// <summary>
	/// Gate shared by every action choice. PauseAction clears it; AllowAction, UnstunEnemy or
	/// Update (once no clip is playing) set it again.
	/// </summary>
	private bool canDoAction;
	public bool dead;
	public string enemyName;
	
	[SerializeField]
	private int maxHealth;
	/// <summary>
	/// Set only by UpdateStatsForLevel, so it stays 0 until that method has run.
	/// </summary>
	private int curHealth, curAttackDamage;
	private EnemyAggressiveScript.Distance playerDistance = EnemyAggressiveScript.Distance.far;
	private EnemyAggressiveScript.Directions enemyMovementState = EnemyAggressiveScript.Directions.still;
	public EnemyAggressiveScript.FightState curFightState = EnemyAggressiveScript.FightState.still;
	/// <summary>
	/// True at each enable and after ReturnToIdle. While true, the medium band always advances and
	/// the first close contact attacks at once.
	/// </summary>
	private bool firstApproach = true;
	
	[SerializeField]
	private int myExperience = 150;
	
	[SerializeField]
	private float attackDistance = 3f;
	[SerializeField]
	private int attackDamage = 5;
	
	// My speed
	[SerializeField]
	private float movementSpeed = 10f;
	
	[SerializeField]
	private string idleAnimationName;
	[SerializeField]
	private string walkForwardAnimationName;
	[SerializeField]
	private string walkBackwardAnimationName;
	[SerializeField]
	private string hitAnimationName;
	[SerializeField]
	private string[] attackAnimationNames;
	[SerializeField]
	private string deathAnimationName;
	[SerializeField]
	private AudioClip[] attackSound;
	[SerializeField]
	private AudioClip[] hitSound;
	[SerializeField]
	private AudioClip deathSound;
	
	public bool lockedOn;
	/// <summary>
	/// Unscaled stats, kept so each level scaling starts from the base numbers instead of
	/// compounding.
	/// </summary>
	private int initHealth,initAttack,initExperience;
	[SerializeField]
	private Transform myDamageTextPosition;
	private HUDText myDamageText = null;
	private UIFollowTarget myDamageTextFollowScript = null;
	[SerializeField]
	private ParticleSystem myStunnedParticleEffect;
	[SerializeField]
	private ParticleSystem bitParticleEffect;
	[SerializeField]
	private ParticleSystem deathParticleEffect;
	public bool oneHitWonder, isBoss;
	
	public bool canInstaKill = true;
	
	private bool stunned;

	private Vector3 initBoxColSize = Vector3.zero,initBoxColPos = Vector3.zero;
	private PlayerController curPlayerScript;
	private int curPlayerLevel = 1;

	void Awake () {
		// myTransform is still null only before the assignment below, so the base stats are
		// captured once. UpdateStatsForLevel reads a set myTransform as proof that this has
		// happened.
		if (this.myTransform == null)
		{
			this.curHealth = this.maxHealth;
			this.initHealth = this.maxHealth;
			this.initAttack = this.attackDamage;
			this.initExperience = this.myExperience;
		}
		this.myTransform = base.transform;
		this.myRigidbody = base.rigidbody;
		
		// A negative speed plays the backward-walk clip in reverse, at 1.2x.
		this.myAnimation[this.walkBackwardAnimationName].speed = -1.2f;

		if (this.isBoss) {
			this.myAnimation[this.deathAnimationName].speed = 0.5f;
		}
	}

	/// <summary>
	/// Runs on first spawn and each time another script switches this component on from idle or
	/// evasive. It resets the fight flags, aims SmoothLookAt at the current player and turns off
	/// the other two behaviours, so only this one drives the enemy.
	/// </summary>
	void OnEnable () {
		this.dead = false;
		this.firstApproach = true;
		this.canDoAction = true;
		this.stunned = false;
		this.curFightState = EnemyAggressiveScript.FightState.moving;
		this.playerTransform = SimManager.instance.curPlayer.transform;
		this.GetComponent<SmoothLookAt>().target = this.playerTransform;
		this.GetComponent<SmoothLookAt>().enabled = true;
		// Drops any hit still pending from an earlier fight, so it can't land after re-enabling.
		base.CancelInvoke("AttackHitCheck");
		// First poll after 0.3 s, then every 0.3 s until OnDisable, ReturnToIdle or Killed cancels
		// it.
		base.InvokeRepeating("UpdateReactions", 0.3f, 0.3f);
		this.GetComponent<EnemyEvasiveBehavior>().enabled = false;
		this.GetComponent<EnemyIdleBehavior>().enabled = false;

		if (isBoss)
		{
			SimManager.instance.StartBattleMusic();
		}
	}
	
	void OnDisable ()
	{
		// Lets go of the pooled damage text so the pool can hand it to another enemy.
		if (this.myDamageText != null)
		{
			this.myDamageTextFollowScript.enabled = false;
			this.myDamageTextFollowScript.target = null;
			this.myDamageTextFollowScript = null;
			this.myDamageText = null;
		}
		base.CancelInvoke("UpdateReactions");
		base.CancelInvoke("AttackHitCheck");

		if(isBoss)
		{
			SimManager.instance.EndBattleMusic();
		}
	}
	
	// Update this creature's stats to match the player's level
	//
	public void UpdateStatsForLevel (int playerLevel)
	{
		if (this.myTransform != null)
		{
			// Health grows 25% per level, attack 10% and experience 1%, each rounded up. At level
			// 5, a base health of 40 gives 80, attack 5 gives ceil(7.0)=7 and experience 150 gives
			// 156. At level 1 the base values come back unchanged.
			this.maxHealth = Mathf.CeilToInt(this.initHealth * (1f + (playerLevel - 1) / 4f));
			this.curAttackDamage = Mathf.CeilToInt(this.attackDamage * (1f + (playerLevel - 1) / 10f));
			this.myExperience = Mathf.CeilToInt(this.initExperience * (1f + (playerLevel - 1) / 100f));
			// The pools and the spawner's boss come back through here, at full health for the level.
			this.curHealth = this.maxHealth;
			this.dead = false;
			this.ResetCollider();
			base.audio.Play();
			this.curPlayerLevel = playerLevel;
		}
	}
	
	void Update ()
	{
		// This is how the enemy frees itself once a clip finishes, even without a scheduled
		// AllowAction.
		if ((!this.myAnimation.isPlaying && !this.dead) && !this.stunned)
		{
			this.canDoAction = true;
			this.myAnimation.CrossFade(this.idleAnimationName, 1f);
		}
	}

	void FixedUpdate ()
	{
		Vector3 movement = Vector3.zero;
		if (!this.dead && !this.stunned)
		{
			switch (enemyMovementState)
			{
				case EnemyAggressiveScript.Directions.forward:
					movement = new Vector3(0f, this.myRigidbody.velocity.y, this.movementSpeed);
					this.WalkForward(movement);
					break;
				case EnemyAggressiveScript.Directions.backward:

					movement = new Vector3(0f, this.myRigidbody.velocity.y, -this.movementSpeed / 2f);
					this.WalkBackward(movement);
					break;
				case EnemyAggressiveScript.Directions.still:
					// Only horizontal speed is zeroed; vertical velocity is kept so gravity still
					// acts.
					this.myRigidbody.velocity = new Vector3(0f, this.myRigidbody.velocity.y, 0f);
					break;
			}
		}
	}
	
	/// <summary>
	/// Gives up the fight. The bare CancelInvoke removes every pending call on this component,
	/// including the repeating UpdateReactions and any AllowAction. Disabling itself then triggers
	/// OnDisable.
	/// </summary>
	public void ReturnToIdle ()
	{
		if (!this.dead)
		{
			this.lockedOn = false;
			base.CancelInvoke();
			SimManager.instance.LoseTarget();
			this.firstApproach = true;
			this.GetComponent<EnemyIdleBehavior>().enabled = true;
			this.GetComponent<EnemyAggressiveScript>().enabled = false;
			this.GetComponent<SmoothLookAt>().enabled = false;
		}
	}
	
	/// <summary>
	/// With lockedOn set, UpdateReactions does nothing. Setting playerDistance to far also stops
	/// any pending AttackHitCheck from hurting the player. Four seconds later the enemy returns to
	/// idle.
	/// </summary>
	public void ReturnToBase (Transform lookTarget)
	{
		if (!this.dead)
		{
			this.lockedOn = true;
			this.playerDistance = EnemyAggressiveScript.Distance.far;
			this.GetComponent<SmoothLookAt>().target = lookTarget;
			base.CancelInvoke("ReturnToIdle");
			base.Invoke("ReturnToIdle", 4f);
		}
	}
	
	/// <summary>
	/// With attackDistance 3, the bands are: over 33 gives up; over 13 is far; over 5 is medium;
	/// over 3 is close; anything nearer is tooclose. A boss only raises the give-up limit, to 50;
	/// its other bands stay the same.
	/// </summary>
	public void UpdateReactions ()
	{
			
		if ((!dead && !lockedOn) && !stunned)
		{
			float currAttackDist = this.attackDistance;
			float distance = UnityEngine.Vector3.Distance(this.playerTransform.position, this.myTransform.position);
			
			// Bosses keep chasing from farther away before giving up
			//
			if (isBoss)
			{
				currAttackDist = 20f;
			}

			// Cancels a pending ReturnToIdle first, so the give-up doesn't run twice.
			if (distance > currAttackDist + 30f) {
				this.CancelInvoke("ReturnToIdle");
				this.ReturnToIdle();
			}
			else if (distance > this.attackDistance + 10f)
			{
				// The 10 s timer starts only when the player moves into far from a nearer band, so
				// staying far doesn't keep restarting it. Any nearer band cancels it again. Bosses
				// never start it.
				if ((this.playerDistance != EnemyAggressiveScript.Distance.far) && !isBoss)
				{
					this.CancelInvoke("ReturnToIdle");
					this.Invoke("ReturnToIdle", 10f);
				}
				this.playerDistance = EnemyAggressiveScript.Distance.far;
			}
			else if (distance > this.attackDistance + 2f) {
				this.playerDistance = EnemyAggressiveScript.Distance.medium;
				this.CancelInvoke("ReturnToIdle");
			}
			else if (distance > this.attackDistance) {
				this.playerDistance = EnemyAggressiveScript.Distance.close;
				this.CancelInvoke("ReturnToIdle");
			}
			else {
				this.playerDistance = EnemyAggressiveScript.Distance.tooclose;
				this.CancelInvoke("ReturnToIdle");
			}
			this.ReactToPlayer();
		}
	}
	
	private void ReactToPlayer ()
	{
		if (this.playerDistance == EnemyAggressiveScript.Distance.far)
		{
			this.curFightState = EnemyAggressiveScript.FightState.moving;
			this.enemyMovementState = EnemyAggressiveScript.Directions.forward;
		}
		else if (this.playerDistance == EnemyAggressiveScript.Distance.medium)
		{
			if (!this.firstApproach)
			{
				// The enemy advances 90% of the time, which locks actions for 1 s; otherwise it
				// idles. A roll of 0.95 idles. The idle branch doesn't check canDoAction.
				float chosenState = UnityEngine.Random.Range(0f, 1f);
				if (chosenState <= 0.9)
				{
					if (this.canDoAction)
					{
						this.enemyMovementState = EnemyAggressiveScript.Directions.forward;
						this.curFightState = EnemyAggressiveScript.FightState.moving;
						this.PauseAction();
						this.Invoke("AllowAction", 1f);
					}
				}
				else
				{
					this.PlayIdle();
					this.curFightState = EnemyAggressiveScript.FightState.still;
					this.enemyMovementState = EnemyAggressiveScript.Directions.still;
				}
			}
			else
			{
				this.enemyMovementState = EnemyAggressiveScript.Directions.forward;
				this.curFightState = EnemyAggressiveScript.FightState.moving;
			}
		}
		else if (this.playerDistance == EnemyAggressiveScript.Distance.close)
		{
			if (!this.firstApproach)
			{
				this.enemyMovementState = EnemyAggressiveScript.Directions.still;
				float chosenState = UnityEngine.Random.Range(0f, 1f);
				// Rolls of 0.7 or less attack, up to 0.9 step (90% forward, 10% backward) and
				// higher rolls idle. For example, 0.8 steps. Every branch here waits on
				// canDoAction.
				if (chosenState <= 0.7)
				{
					if (this.canDoAction)
					{
						this.Attack();
						this.curFightState = EnemyAggressiveScript.FightState.punching;
					}
				}
				else if (chosenState <= 0.9)
				{
					if (this.canDoAction)
					{
						float chosenDirection = UnityEngine.Random.Range(0f, 1f);
						if (chosenDirection <= 0.9)
						{
							this.enemyMovementState = EnemyAggressiveScript.Directions.forward;
						}
						else
						{
							this.enemyMovementState = EnemyAggressiveScript.Directions.backward;
						}
						this.curFightState = EnemyAggressiveScript.FightState.moving;
						this.PauseAction();
						this.Invoke("AllowAction", 1f);
					}
				}
				else if (this.canDoAction)
				{
					this.PlayIdle();
					this.curFightState = EnemyAggressiveScript.FightState.still;
					this.enemyMovementState = EnemyAggressiveScript.Directions.still;
				}
			}
			else
			{
				// The opening contact attacks without checking canDoAction, then ends the first
				// approach.
				this.Attack();
				this.curFightState = EnemyAggressiveScript.FightState.punching;
				this.firstApproach = false;
			}
		}
		else if (this.playerDistance == EnemyAggressiveScript.Distance.tooclose && this.canDoAction)
		{
			this.Attack();
			this.curFightState = EnemyAggressiveScript.FightState.punching;
		}
	}
	
	public void StunEnemy ()
	{
		// Bosses and dead enemies can't be stunned.
		if (!this.dead && !this.isBoss)
		{
			UnityEngine.Debug.Log("stunning enemy");
			this.PauseAction();
			this.stunned = true;
			this.curFightState = EnemyAggressiveScript.FightState.still;
			this.rigidbody.velocity = Vector3.zero;
			iTween.ShakeScale(this.myAnimation.gameObject, new Vector3(0.05f, 0.05f, 0.05f), 1f);
			myStunnedParticleEffect.Play();
			// With stunned set and no clip playing, Update won't fade back to idle until
			// UnstunEnemy runs 1 s later.
			this.myAnimation.Stop();
			this.Invoke("UnstunEnemy", 1f);
		}
	}
	
	private void UnstunEnemy ()
	{
		this.AllowAction();
		this.stunned = false;
	}
	
	private void Attack ()
	{
		this.myAnimation.Stop();
		// Random.Range with int arguments excludes the maximum, so both arrays need at least one
		// entry.
		this.audio.PlayOneShot(this.attackSound[UnityEngine.Random.Range(0, this.attackSound.Length)]);
		this.myAnimation.CrossFade(this.attackAnimationNames[UnityEngine.Random.Range(0, this.attackAnimationNames.Length)], 0.2f);
		// Damage is applied 0.5 s into the swing, and actions reopen at 1 s.
		this.Invoke("AttackHitCheck", 0.5f);
		this.Invoke("AllowAction", 1f);
		this.PauseAction();
		this.enemyMovementState = EnemyAggressiveScript.Directions.still;
	}
	
	private void AttackHitCheck ()
	{
		// The PlayerController is cached on the first hit check. Killed and LoseTarget unlock the
		// player only once this is set.
		if (this.curPlayerScript == null)
		{
			this.curPlayerScript = this.playerTransform.GetComponent<PlayerController>();
		}
		// Uses the band from the latest 0.3 s poll, so a player who got beyond attackDistance + 10
		// before the hit takes no damage.
		if (this.playerDistance != EnemyAggressiveScript.Distance.far)
		{
			this.curPlayerScript.HurtPlayer(this.curAttackDamage);
		}
	}
	
	private void AllowAction ()
	{
		this.canDoAction = true;
	}
	
	private void PauseAction ()
	{
		this.canDoAction = false;
	}
	
	private void WalkForward (Vector3 moveSpeeds)
	{
		this.myAnimation.CrossFade(this.walkForwardAnimationName, 0.2f);

		// Fish are held at height -2 after every step.
		if (this.tag == "Fish")
		{
			this.myTransform.Translate(0f, 0f, this.movementSpeed * Time.deltaTime);
			this.myTransform.position = new Vector3(this.myTransform.position.x, -2f, this.myTransform.position.z);
		}
		else
		{
			this.myTransform.Translate(0f, 0f, this.movementSpeed * Time.deltaTime);
		}
	}
	
	private void WalkBackward (Vector3 moveSpeeds)
	{
		this.myAnimation.CrossFade(this.walkBackwardAnimationName, 0.2f);

		if (this.tag == "Fish")
		{
			this.myTransform.Translate(0f, 0f, -this.movementSpeed * Time.deltaTime);
			this.myTransform.position = new Vector3(this.myTransform.position.x, -2f, this.myTransform.position.z);
		}
		else
		{
			this.myTransform.Translate(0f, 0f, -this.movementSpeed * Time.deltaTime);
		}
	}
	
	private void PlayIdle ()
	{
		// Skips the cross-fade when already still, so idle doesn't restart each poll.
		if ((this.curFightState != EnemyAggressiveScript.FightState.still) && !this.dead)
		{
			this.myAnimation.CrossFade(this.idleAnimationName, 0.2f);
		}
	}
	
	/// <summary>
	/// Returns true when the hit counted and false when already dead. A hit on a disabled component
	/// (idle or evasive) switches this one on, which runs OnEnable.
	/// </summary>
	public bool Bitten (int dmgTaken, bool forceCrit = false, bool isInstaKill = false)
	{
		if (!this.dead)
		{
			this.CancelInvoke("ReturnToIdle");
			if (!base.enabled)
			{
				EnemyIdleBehavior idleBehavior = this.GetComponent<EnemyIdleBehavior>();
				idleBehavior.enabled = false;
				idleBehavior.CancelAllInvokes();
				this.GetComponent<EnemyBehaviorController>().PlayAgitatedSound();
				this.GetComponent<EnemyAggressiveScript>().enabled = true;
			}
			if (this.myDamageText == null)
			{
				this.GetDamageText();
			}
			bool crit = false;
			// Random.Range(0, 10) gives 0 to 9, so one hit in ten crits at triple damage: 8
			// becomes 24.
			if (UnityEngine.Random.Range(0, 10) == 0 || forceCrit)
			{
				crit = true;
				dmgTaken *= 3;
			}
			// An insta-kill deals exactly the remaining health, so health lands on 0 and Killed
			// runs.
			if (isInstaKill)
			{
				crit = true;
				dmgTaken = this.curHealth;
			}
			if (this.myDamageText != null)
			{
				if (crit)
				{
					this.myDamageText.Add(dmgTaken, Color.yellow, 0.5f, false);
				}
				else
				{
					this.myDamageText.Add(dmgTaken, Color.white, 0.5f, false);
				}
			}
			this.curHealth -= dmgTaken;
			if (SimManager.instance.IsBloodOn() && bitParticleEffect)
			{
				bitParticleEffect.Play();
			}
			if (this.curHealth > 0)
			{
				// The hit reaction only interrupts the idle clip; attacks and walks carry on.
				if (this.myAnimation.IsPlaying(this.idleAnimationName))
				{
					this.myAnimation.Stop();
					this.myAnimation.Play(this.hitAnimationName);
					this.audio.PlayOneShot(this.hitSound[UnityEngine.Random.Range(0, this.hitSound.Length)]);
				}
			}
			else
			{
				this.Killed();
			}
			return true;
		}
		return false;
	}

	private void DamagedByPoison ()
	{
		// Integer division of scaled by base attack. With attackDamage 5: level 5 gives 7/5 = 1,
		// level 11 gives 10/5 = 2.
		int poisonDamage = 1 * (this.curAttackDamage / this.attackDamage);
		if (this.myDamageText == null)
		{
			this.GetDamageText();
		}
		if (this.myDamageText != null)
		{
			this.myDamageText.Add(poisonDamage, Color.white, 0.5f, false);
		}
		this.curHealth -= poisonDamage;
		// Updates SimManager's target display with the new health fraction.
		SimManager.instance.UpdateTargetFromEnemy(base.gameObject, this.enemyName, this.GetCurHealthPercentage());
		if (this.curHealth <= 0)
		{
			this.Killed();
		}
	}

	private void GetDamageText ()
	{
		// May return null when none is free; both callers check before using it.
		this.myDamageText = SimManager.instance.GetFreeDamageText();
		if (this.myDamageText != null)
		{
			this.myDamageTextFollowScript = this.myDamageText.GetComponent<UIFollowTarget>();
			this.myDamageTextFollowScript.target = this.myDamageTextPosition;
			this.myDamageTextFollowScript.enabled = true;
		}
	}
	
	public void Killed ()
	{
		// Marks the enemy dead, stops all movement and pending fight calls, reports the kill, and
		// hands off to LoseTarget 1 s later and Dissappear 45 s later.
		this.audio.Stop();
		this.audio.PlayOneShot(this.deathSound);
		if (SimManager.instance.IsBloodOn())
		{
			this.Invoke("PlayDeathParticles", 1f);
		}
		this.curFightState = EnemyAggressiveScript.FightState.beaten;
		this.enemyMovementState = EnemyAggressiveScript.Directions.still;
		// Velocity is only written on a non-kinematic body.
		if (!this.myRigidbody.isKinematic)
		{
			this.myRigidbody.velocity = Vector3.zero;
			this.myRigidbody.angularVelocity = Vector3.zero;
		}
		this.GetComponent<SmoothLookAt>().enabled = false;
		this.GetComponent<EnemyEvasiveBehavior>().enabled = false;
		this.GetComponent<EnemyBehaviorController>().SetDead();
		// Freeing every axis lets the body tumble.
		this.myRigidbody.constraints = RigidbodyConstraints.None;
		// These cancels stop a queued poll, stun end or hit from acting after death.
		this.CancelInvoke("UpdateReactions");
		this.CancelInvoke("UnstunEnemy");
		this.CancelInvoke("AttackHitCheck");
		this.dead = true;
		this.canDoAction = false;
		this.stunned = false;
		SimManager.instance.KilledEnemy(this.myExperience, base.gameObject, this.enemyName);
		this.Invoke("LoseTarget", 1f);
		this.myAnimation.Play(this.deathAnimationName);
		// The death clip starts 0.3 s in.
		this.myAnimation[this.deathAnimationName].time = 0.3f;
		this.Invoke("Dissappear", 45f);
		if (this.myDamageText != null)
		{
			this.myDamageTextFollowScript.enabled = false;
			this.myDamageTextFollowScript.target = null;
			this.myDamageTextFollowScript = null;
			this.myDamageText = null;
		}
		if (this.curPlayerScript)
		{
			this.curPlayerScript.UnlockFromEnemy(this.myTransform.gameObject, false);
			this.curPlayerScript.ToggleEatCollider();
		}
		
		if (isBoss)
		{
			SimManager.instance.DefeatedBoss(enemyName);
		}
		
	}
	
	private void PlayDeathParticles ()
	{
		if (this.deathParticleEffect)
		{
			this.deathParticleEffect.Play();
		}
	}
	
	private void LoseTarget ()
	{
		SimManager.instance.LoseTarget();
		if (this.curPlayerScript)
		{
			this.curPlayerScript.UnlockFromEnemy(this.myTransform.gameObject, false);
		}
	}
	
	public void ResetCollider ()
	{
	}
	
	private void Dissappear ()
	{
		// A grabbed body isn't removed; the check repeats every 45 s until it is released.
		// Otherwise it sinks 2 units over 2 s and goes back to the pool 1 s after the sink ends.
		if (!this.GetComponent<EnemyBehaviorController>().isGrabbed)
		{
			LeanTween.moveY(this.gameObject, this.myTransform.position.y - 2f, 2f);
			this.Invoke("ReturnToPool", 3f);
		}
		else
		{
			this.Invoke("Dissappear", 45f);
		}
	}
	
	private void ReturnToPool ()
	{
		SimManager.instance.ReturnDinosaur(base.gameObject);
	}
	
	public int GetCurHealth ()
	{
		return this.curHealth;
	}

	public void SetCurHealth (int newHealth)
	{
		this.curHealth = newHealth;
	}

	public float GetCurHealthPercentage ()
	{
		// Can go below 0 after overkill: with maxHealth 10, taking 24 damage gives -1.4.
		return (float)this.curHealth / this.maxHealth;
	}

	/// <summary>
	/// FixedUpdate only acts on forward, backward and still.
	/// </summary>
	public enum Directions
	{
		forward,
		backward,
		left,
		right,
		still
	}
	
	/// <summary>
	/// Ordered nearest to farthest; UpdateReactions sets the bands.
	/// </summary>
	public enum Distance
	{
		tooclose,
		close,
		medium,
		far
	}
	
	public enum FightState
	{
		punching,
		blocking,
		moving,
		still,
		beaten
	}
}
