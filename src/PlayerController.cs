/*
 * Drives the player creature: each frame Update turns joystick or WASD input into forceAmount and
 * rotateAmount, raycasts for ground, and picks the animation clip and footstep audio, while
 * FixedUpdate turns those two amounts into rigidbody velocity and camera rotation and advances the
 * eating bar. Actions such as attacks, jumps, roars, drinking and eating clear gate flags like
 * canAct, canAttack, canAttack2, canJump and canMove, and Invoke timers named by string (AllowAct,
 * CanAttack, CanJumpAgain and others) set them again later, so each clearing call depends on its
 * matching timer. Trigger callbacks, bite and swipe hits, and public entry points such as
 * EnterWater, SetSize and ResetState report to the SimManager singleton or are called from
 * outside. Speed comes from forceMultiplier, which SetSize and StopRunning derive from the level
 * and Run multiplies by five.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	
	/// <summary>
	/// Cached in Awake together with myRigidbody so later frames skip the component lookups.
	/// </summary>
	private Transform myTransform;
	private Rigidbody myRigidbody;
	
	public Transform camTarget;
	
	/// <summary>
	/// Origin of the downward ground ray in Update, which reaches 1.5 units and only tests
	/// groundLayers.
	/// </summary>
	[SerializeField] private Transform rayPosition;
	[SerializeField] private Transform upperBodyTransform;
	/// <summary>
	/// Attachment point for eaten fish, perfect-pounce catches and carried prey; PounceFinish looks
	/// at its first child.
	/// </summary>
	[SerializeField] private Transform mouthTreatPosition;
	[SerializeField] private Transform neckTransform;
	
	[SerializeField] private Animation animationBody;
	
	//Joystick values
	public UIJoystick speedJoystick;
	/// <summary>
	/// speedJoystick supplies forward input and turnJoystick supplies turning only while
	/// isDualJoysticks is true; otherwise fullJoystick supplies both axes.
	/// </summary>
	public UIJoystick turnJoystick;
	public UIJoystick fullJoystick;
	
	/// <summary>
	/// The mouth, swipe and roar colliders stay disabled except for short windows opened by Attack,
	/// Attack2 and Roar (0.1, 0.3 and 0.2 seconds).
	/// </summary>
	[SerializeField] private CapsuleCollider mouthCollider;
	[SerializeField] private SphereCollider swipeCollider;
	[SerializeField] private SphereCollider roarCollider;
	
	/// <summary>
	/// Base damage set by SetAttackDamage; BiteEnemy uses it as is, StingEnemy triples it and
	/// SwipeEnemy multiplies it by two to five depending on the stack.
	/// </summary>
	public int attackDamage = 0;
	
	/// <summary>
	/// Index 0 is the usual idle: Update picks a random entry only one time in ten, and Attack
	/// queues index 0 after a standing attack.
	/// </summary>
	[SerializeField] private string[] idleClipNames;
	[SerializeField] private string walkClipName;
	[SerializeField] private string walkBackwardsClipName;
	[SerializeField] private string runClipName;
	[SerializeField] private float runClipSpeed;
	[SerializeField] private string runBackwardsClipName;
	[SerializeField] private string creepClipName;
	[SerializeField] private string roarClipName;
	[SerializeField] private string roarFastClipName;
	[SerializeField] private string[] attackClipNames;
	[SerializeField] private string[] runAtackClipNames;
	[SerializeField] private string attack2ClipName;
	[SerializeField] private string runAtack2ClipName;
	[SerializeField] private string attack3ClipName;
	[SerializeField] private string hitClipName;
	[SerializeField] private string swallowClipName;
	[SerializeField] private string eatFromFloorClipName;
	[SerializeField] private string drinkClipName;
	[SerializeField] private string deathClipName;
	[SerializeField] private string sleepClipName;
	[SerializeField] private string jumpClipName;
	[SerializeField] private string jumpingLoopClipName;
	[SerializeField] private string pounceClipName;
	[SerializeField] private string swimClipName;
	[SerializeField] private string swimFastClipName;
	[SerializeField] private string swimIdleClipName;
	[SerializeField] private string layDownClipName;
	[SerializeField] private string restClipName;
	
	//sound effects
	[SerializeField] private AudioClip roarSoundClip;
	[SerializeField] private AudioClip roarFamilySoundClip;
	[SerializeField] private AudioClip walkSoundClip;
	[SerializeField] private AudioClip runSoundClip;
	[SerializeField] private AudioClip creepSoundClip;
	[SerializeField] private AudioClip deathSoundClip;
	[SerializeField] private AudioClip attackSoundClip;
	[SerializeField] private AudioClip[] attack2SoundClips;
	[SerializeField] private AudioClip jumpSoundClip;
	[SerializeField] private AudioClip chewSoundClip;
	[SerializeField] private AudioClip eatEggClip;
	[SerializeField] private AudioClip drinkSoundClip;
	[SerializeField] private AudioClip splashSoundClip;
	[SerializeField] private AudioClip enterStealthSoundClip;
	
	//Particle effects
	[SerializeField] private ParticleSystem levelUpParticleEffect;
	[SerializeField] private ParticleSystem mouthHitParticleEffect;
	[SerializeField] private ParticleSystem tailHitParticleEffect;
	
	/// <summary>
	/// Rebuilt from input at the start of every Update, so with no input both are zero; forceAmount
	/// stays in -1..2 and rotateAmount in -1.9..1.9, and FixedUpdate uses the latest values.
	/// </summary>
	private float forceAmount = 0f;
	private float rotateAmount = 0f;
	
	/// <summary>
	/// True once Update has seen movement on the ground; attacks and roars use it to choose the
	/// moving clip, and clearing it on stop reschedules LayDown.
	/// </summary>
	private bool isWalking = false;
	private bool isRunning = false;
	
	private bool isDualJoysticks = false;
	
	//movement speed multiplier, scaled by the player's level
	private float forceMultiplier = 1f;
	
	[SerializeField] private HUDText myHudText;
	[SerializeField] private MobileSimpleRpgCamera myCamController;
	[SerializeField] private Camera playerCamera;
	[SerializeField] private Transform camTransform;
	
	[SerializeField] private ParticleSystem runDustParticles;
	[SerializeField] private ParticleSystem runWaterParticles;
	
	[SerializeField] private UISprite biteStackSprite;
	[SerializeField] private ParticleSystem instaKillParticle;
	
	//UI elements for eating
	[SerializeField] private GameObject eatButton;
	[SerializeField] private UISlider eatSlider;
	
	[SerializeField] private SphereCollider eatCollider;
	
	/// <summary>
	/// Set by SetSize; bite stacking needs level 5 or more, and StopRunning and ResetState derive
	/// forceMultiplier from it.
	/// </summary>
	private int curLevel = 1;
	
	private float curDir = 0f;
	
	/// <summary>
	/// General action gate: Update only changes locomotion clips while it, canAttack and canAttack2
	/// are all true, and most actions refuse to start while it is false.
	/// </summary>
	private bool canAct = true;
	private bool isAlive = true;
	
	[SerializeField] private LayerMask groundLayers;
	/// <summary>
	/// Set only when the ray hits a collider tagged Ground while canJump is true; hits on other
	/// tags leave it unchanged, and it is cleared only when the ray hits nothing.
	/// </summary>
	private bool isGrounded = true;
	private Vector3 curNormal = Vector3.up;
	
	/// <summary>
	/// Locked mode steers by rotating the camera controller and moves along the creature's forward
	/// axis; free mode turns the creature toward the joystick direction relative to the camera.
	/// </summary>
	private bool cameraIsLocked = true;
	
	private bool canRoar = true;
	private bool canAttack = true;
	private bool canMove = true;
	private bool canAttack2 = true;
	private bool canJump = true;
	
	private bool isSwimmingUp = false;
	private bool isSwimmingDown = false;
	/// <summary>
	/// Set when an attack starts while stealthed and passed to Bitten on the next bite or swipe
	/// hit; an attack made outside stealth clears it.
	/// </summary>
	private bool forceCrit = false;

	
	/// <summary>
	/// True from Attack3 until StopAttack3; while it holds, Update blends the attack3 clip over
	/// grounded locomotion.
	/// </summary>
	private bool isShootingCannon = false;


	
	///stealth material
	[SerializeField] private Material myMaterial;
	/// <summary>
	/// Filled in Start by Shader.Find; ToggleStealthMode swaps myMaterial between the two shaders
	/// and between alpha 0.2 and 1.
	/// </summary>
	private Shader normalShader;
	private Shader stealthShader;
	public bool isStealthed = false;
	private bool canGoStealth = true;

	
	/// <summary>
	/// Bite hits needed to fill the stack; AddToStackCount caps stackCount here and SwipeEnemy
	/// grants an instant kill at this value.
	/// </summary>
	private int totalStackForInstakill = 10;
	
	/// <summary>
	/// The eat target comes from ShowEatAction, and FixedUpdate raises eatCompletionAmount while
	/// isEating until it reaches 1.
	/// </summary>
	private GameObject curObjectToEat = null;
	private float eatCompletionAmount = 0f;
	private bool isEating = false;
	
	private int stackCount = 0;
	/// <summary>
	/// carryingPrey and curPrey are set together when SwipeEnemy grabs a dead enemy, and
	/// ReleasePrey clears both.
	/// </summary>
	private bool carryingPrey = false;
	private GameObject curPrey = null;
	
	private bool canGrab = true;
	
	/// <summary>
	/// While lockedOnEnemy is set, FixedUpdate turns toward curTarget and strafes instead of using
	/// the normal locked-camera movement.
	/// </summary>
	private bool lockedOnEnemy = false;
	private Transform curTarget = null;
	
	[SerializeField] private ParticleSystem waterBubbleParticles;
	[SerializeField] private ParticleSystem enterWaterParticles;
	[SerializeField] private ParticleSystem splashParticles;
	
	[SerializeField] private GameObject waterControls;

	/// <summary>
	/// isSwimming is set by EnterWater and LeaveWater, while isInWater follows the Water trigger,
	/// so the creature can be in water without swimming.
	/// </summary>
	private bool isSwimming = false;
	
	private bool isInWater = false; //just in a water collider, or in a body of water
	
	/// <summary>
	/// Called when the player passes into a trigger collider. Essentially just calls a function in the main manager.
	/// </summary>
	/// <param name="colObj">Col object.</param>
	void OnTriggerEnter(Collider colObj) {
		// The isInWater check keeps a second overlapping Water trigger from repeating the entry
		// work.
		if(colObj.tag == "Water" && !isInWater) {
			SimManager.instance.ShowDrinkButton(true);
			
			isInWater = true;
			RippleWater();
			// Dust is swapped for splashes only if dust was playing, so a running creature in
			// mid-jump, whose particles Jump stopped, does not start splashing.
			if(isRunning && !isSwimming) {
				if(runDustParticles.isPlaying) {
					runDustParticles.Stop();
					runWaterParticles.Play();
				}
			}
		}
		else if(colObj.tag == "Fossil") {
			SimManager.instance.CollectFossil(colObj.gameObject);
		}
		else if(colObj.tag == "Den") {
			SimManager.instance.EnteredDen();
		}
		else if(colObj.tag == "Mate" && colObj.transform.parent != null) {
			SimManager.instance.FoundMate(colObj.transform.parent.gameObject);
		}
		if(colObj.tag == "CaveZone") {
			SimManager.instance.EnteredCave();
		}
		
		// Death zone: the camera is handed to SmoothFollow and all rigidbody constraints are
		// dropped, then a 10 units/s downward push and a random spin of up to 15 on each axis make
		// the body tumble; ResetState restores the camera and constraints.
		if(colObj.tag == "DeathCollider" && isAlive)	{
			myCamController.enabled = false;
			playerCamera.GetComponent<SmoothFollow>().enabled = true;
			
			SimManager.instance.PlayerKilled();
			
			myRigidbody.constraints = RigidbodyConstraints.None;
			
			myRigidbody.velocity = new Vector3(0f, -10f, 0f);
			myRigidbody.angularVelocity = new Vector3(Random.Range(-15f, 15f), Random.Range(-15f, 15f), Random.Range(-15f, 15f));
		}
	}
	
	/// <summary>
	/// Hides the drink button when leaving water and notifies the manager about leaving dens, mates and caves.
	/// </summary>
	/// <param name="colObj">Col object.</param>
	void OnTriggerExit(Collider colObj) {
		// Leaving clears isInWater and, while running, switches splash particles back to dust.
		if(colObj.tag == "Water") {
			SimManager.instance.ShowDrinkButton(false);
			isInWater = false;
			if(runWaterParticles.isPlaying && isRunning) {
				runWaterParticles.Stop();
				runDustParticles.Play();
			}
			RippleWater();
		}
		else if(colObj.tag == "Den") {
			SimManager.instance.ExitDen();
		}
		else if(colObj.tag == "Mate") {
			SimManager.instance.LeftMate();
		}
		
		if(colObj.tag == "CaveZone") {
			SimManager.instance.ExitCave();
		}
	}
	
	/// <summary>
	/// Runs before Start, so the cached transform and rigidbody exist for every later callback.
	/// </summary>
	private void Awake() {
		myTransform = transform;
		myRigidbody = rigidbody;
	}
	
	// Use this for initialization
	void Start () {
		//set clip speeds
		animationBody[walkClipName].speed = 1.5f;
		// A negative speed plays the walk clip backwards, which Update uses for reversing in
		// locked-camera mode.
		animationBody[walkBackwardsClipName].speed = -1.2f;
		animationBody[runClipName].speed = 1.5f;
		animationBody[creepClipName].speed = 0.8f;
		animationBody[eatFromFloorClipName].speed = 1f;
		// Mixing transforms limit the drink and running-attack-2 clips to the neck's bones, so
		// Blend layers them over whatever the legs are playing.
		animationBody[drinkClipName].AddMixingTransform(neckTransform);
		animationBody[runAtack2ClipName].AddMixingTransform(neckTransform);
		animationBody[attack2ClipName].speed = 1.5f;
		animationBody[runAtack2ClipName].speed = 1.5f;
		animationBody[swimFastClipName].speed = 2f;
		
		animationBody[swimIdleClipName].speed = 0.4f;
		
		
		// Running bite clips only drive the upper body, so Attack can blend them while the legs
		// keep their run or swim cycle.
		foreach(string clipName in runAtackClipNames)
		{
			animationBody[clipName].speed = 1.5f;
			animationBody[clipName].AddMixingTransform(upperBodyTransform);
		}
		foreach(string clipName in attackClipNames)
		{
			animationBody[clipName].speed = 1.8f;
		}
		animationBody[pounceClipName].AddMixingTransform(upperBodyTransform);
		animationBody[jumpClipName].speed = 0.8f;
		// At 0.05 speed the mid-air loop barely moves, holding a near-still falling pose.
		animationBody[jumpingLoopClipName].speed = 0.05f;
		
		animationBody[sleepClipName].speed = 0.3f;
		
		// A stored CameraStyle of 1 starts in free-camera mode; any other value, including a
		// missing key read as 0, keeps the camera locked.
		if(PlayerPrefs.GetInt ("CameraStyle") == 1) {
			FreeCamera();
		}
		
		//setup stealthmaterial
		normalShader = Shader.Find("Mobile/Diffuse");
		stealthShader = Shader.Find("Transparent/Diffuse");
		myMaterial.shader = stealthShader;
		if(stealthShader)
		{
		    myMaterial.shader  = normalShader;
			myMaterial.color = new Color(1f, 1f, 1f, 1f);
		}
		
		// First lie-down after 5 idle seconds; AllowAct, PlayIdle and Update reschedule it, and
		// Update cancels it when footstep audio starts.
		CancelInvoke("LayDown");
		Invoke("LayDown", 5f);
	}
	
	public void SetDualJoysticks(bool isActive) {
		isDualJoysticks = isActive;
	}
	
	// Update is called once per frame
	void Update () {
		// Cleared first so the joystick, then the keyboard, can each overwrite the values; the
		// keyboard wins when both are used.
		forceAmount = 0f;
		rotateAmount = 0f;
		
		if(isAlive) {
			
			if(isDualJoysticks) {
				// Joystick position is divided by 20 and clamped, so y = 30 gives 1.5 and y = 60
				// gives 2; forward reaches twice the backward speed.
				forceAmount = Mathf.Clamp(speedJoystick.position.y / 20f, -1f, 2f);
				rotateAmount = Mathf.Clamp(turnJoystick.position.x / 20f, -1.9f, 1.9f);
			}
			else {
				forceAmount = Mathf.Clamp(fullJoystick.position.y / 20f, -1f, 2f);
				rotateAmount = Mathf.Clamp(fullJoystick.position.x / 20f, -1.9f, 1.9f);
			}

			if(Input.GetKey(KeyCode.W)) {
				forceAmount = 2f;
			}
			else if(Input.GetKey(KeyCode.S)) {
				forceAmount = -1f;
			}
			
			if(Input.GetKey(KeyCode.A)) {
				rotateAmount = -1.9f;	
			}
			else if(Input.GetKey(KeyCode.D)) {
				rotateAmount = 1.9f;	
			}
			
			

			// The else-if chain allows only one action key per frame, checked in the order H, J,
			// K, L.
			if(Input.GetKeyDown(KeyCode.H)) {
				Attack2 ();		
			}
			else if(Input.GetKeyDown(KeyCode.J)) {
				Attack ();	
			}
			else if(Input.GetKeyDown (KeyCode.K)) {
				Roar();
			}
			else if(Input.GetKeyDown (KeyCode.L)) {
				Run ();
			}
			
			//if we're running and our camera is locked, only letting backwards run go at 1/3 speed
			if(isRunning && cameraIsLocked) {
				// Backwards input of -1 becomes about -0.33 while running with the camera locked.
				if(forceAmount < 0f) {
					forceAmount = forceAmount / 3f;
				}
			}
			
			//raycast to see if touching ground
			Ray ray = new Ray(rayPosition.position, -Vector3.up);
			RaycastHit hit;
			float rayHitDist = 1.5f;
			if(Physics.Raycast(ray, out hit, rayHitDist, groundLayers)) {
				if(hit.collider.tag == "Ground" && canJump) {
					// The body model tilts 15% per frame toward the slope normal, scaled by
					// Time.timeScale so the tilt slows during the pounce slow motion; Exclude
					// projects forward onto the slope plane.
					animationBody.transform.rotation = Quaternion.Lerp(animationBody.transform.rotation, Quaternion.LookRotation(Vector3.Exclude(hit.normal, transform.forward), hit.normal), 0.15f * Time.timeScale);
					isGrounded = true;
					
					// While locked on, the creature is snapped to the ground hit height so lock-on
					// strafing does not leave it floating or buried.
					if(lockedOnEnemy) {
						myTransform.position = new Vector3(myTransform.position.x, hit.point.y, myTransform.position.z);
					}
				}
			}
			else {
				// Runs once when the ground is lost: it clears the slope tilt, marks the creature
				// airborne and stops the footstep loop.
				if(isGrounded) {
					animationBody.transform.localEulerAngles = Vector3.zero;
					isGrounded = false;
					audio.Stop();
				}
			}
			
			// Attacks and actions clear these flags, so their clips are not overwritten by
			// locomotion clips until the timers restore them.
			if(canAct && canAttack && canAttack2) {
				
				if(isSwimming) {
					// With a locked camera, turning alone only rotates the camera, so the swim
					// idle still plays when there is no forward input.
					if(forceAmount == 0f && rotateAmount == 0f || (cameraIsLocked && forceAmount == 0f)) {
						animationBody.CrossFade(swimIdleClipName, 0.5f);
					}
					else if(!isRunning) {
						animationBody.CrossFade(swimClipName, 0.5f);
					}
					else {
						animationBody.CrossFade(swimFastClipName, 0.5f);
					}
				}
				else {
					//else just moving
					if(isGrounded && canJump) {
						//if we're not moving
						if(forceAmount == 0f && rotateAmount == 0f) {
							if(isGrounded) {
								// Landing with no input stops the leftover mid-air loop so an idle
								// clip can start.
								if(animationBody.IsPlaying(jumpingLoopClipName)) {
									animationBody.Stop();
								}
							}
							if(isWalking || !animationBody.isPlaying) {
								int clipId = 0;
								// Random.Range on ints excludes 10, so this is a one-in-ten
								// chance; the random pick can itself be index 0.
								if(Random.Range(0, 10) == 0) {
									clipId = Random.Range(0, idleClipNames.Length);
								}
								animationBody.CrossFade(idleClipNames[clipId], 0.5f);
								// Coming to a stop schedules a fresh lie-down 5 seconds later.
								if(isWalking) {
									CancelInvoke("LayDown");
									Invoke("LayDown", 5f);
									
								}
								isWalking = false;
							}
							if(isRunning) {
								if(isInWater) {
									if(runWaterParticles.isPlaying) {
										runWaterParticles.Stop();
									}
								}
								else if(runDustParticles.isPlaying) {
									runDustParticles.Stop();
								}
							}
							if(audio.isPlaying)	{
								audio.Stop();
							}
						}
						else {
							if(!isRunning) {

								if(!audio.isPlaying) {
										
									// The footstep clip is only swapped while the source is
									// silent, so an already playing walk or creep clip runs to its
									// end first.
									if(isStealthed) {
										audio.clip = creepSoundClip;		
									}
									else if(audio.clip != walkSoundClip) {
										audio.clip = walkSoundClip;
									}	
								}
								
								if(forceAmount < 0f && cameraIsLocked) {
									animationBody.CrossFade(walkBackwardsClipName, 0.5f);			
								}
								else {
									if(!isStealthed) {
										animationBody.CrossFade(walkClipName, 0.5f);
									}
									else {
										animationBody.CrossFade(creepClipName, 0.5f);	
									}
								}
							}
							//else if were running
							else {
								//if were running and backwards
								if(cameraIsLocked && forceAmount < 0f) {
									animationBody.CrossFade(walkBackwardsClipName, 0.5f);
									if(audio.clip != walkSoundClip) {
										audio.clip = walkSoundClip;
									}
								}
								//just running
								else {
									if(audio.clip != runSoundClip || !audio.isPlaying) {
										audio.clip = runSoundClip;	
									}
									
									if(isInWater) {
										if(!runWaterParticles.isPlaying && !isSwimming) {
											runWaterParticles.Play();
										}
									}
									else if(!runDustParticles.isPlaying) {
										runDustParticles.Play();
									}
									
									animationBody.CrossFade(runClipName, 0.5f);
								}
							}
							if(!audio.isPlaying) {
								audio.Play();
								// Moving cancels any pending lie-down.
								CancelInvoke("LayDown");
							}
							isWalking = true;
						}
						if(isShootingCannon) {
							animationBody.Blend(attack3ClipName, 10f, 0.2f);	
						}
					}
					//if not on the ground
					else{
						if(runDustParticles.isPlaying) {
							runDustParticles.Stop();
						}
						
						// Airborne, vertical speed is kept between -20 and 0, removing any upward
						// speed; during a Jump canAct is false until CanJumpAgain, so this block
						// does not cut the jump's 7 units/s climb.
						myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, Mathf.Clamp(myRigidbody.velocity.y, -20f, 0f), myRigidbody.velocity.z);
						
						animationBody.CrossFade(jumpingLoopClipName, 0.5f);
						
					}
				}
			}
		}
	}
	
	// Fixed update is called 50x/second
	void FixedUpdate () {
		if(isAlive) {
			//handle locked on movement
			if(cameraIsLocked)	{
				if(canMove) {
					if(!lockedOnEnemy) {
						// Grounded velocity is only written when there is forward input; with none
						// the rigidbody keeps its current velocity.
						if(isGrounded) {
							//if stealthed, make sure he walks half speed
							float stepForce = forceAmount;
							if(isStealthed) {
								// A copy is halved, so the several physics steps of a slow frame
								// don't halve it again.
								stepForce *= 0.5f;
							}
							if(forceAmount != 0f) {
								// Worked numbers: forceAmount 2 with multiplier 1 gives a local
								// forward speed of 2, running (multiplier 5) gives 10, and stealth
								// halves the walking value to 1; vertical speed is carried
								// through.
								myRigidbody.velocity = myTransform.TransformDirection(new Vector3(0f, myRigidbody.velocity.y, stepForce * forceMultiplier));
							}
						}
						else {
							// In the air, steering still works but the forward speed is divided by
							// 1.5 and stealth halving is skipped.
							myRigidbody.velocity = myTransform.TransformDirection(new Vector3(0f, myRigidbody.velocity.y, forceAmount * forceMultiplier / 1.5f));
						}
						// In locked mode turning goes through the camera controller instead of
						// rotating the transform here.
						myCamController.ExternallyEditRotation(rotateAmount);
						if(!canJump && !isSwimming) {
							// While a jump is in progress on land, the body model pitches 0.6
							// degrees each physics step, dipping the nose along the arc.
							animationBody.transform.Rotate(0.6f, 0f, 0f);
						}
					}
					//if locked on an enemy
					else {
						Vector3 myPos = myTransform.position;
						// Locked on: the creature turns 20% of the way to the target each step,
						// and the yaw change is handed to the camera controller.
						Quaternion targetRotation = Quaternion.LookRotation(curTarget.position - myPos);  
						
						Quaternion rigidBodyRotation = Quaternion.Slerp(myTransform.rotation, targetRotation, 0.2f);
						Vector3 eulerBasedRot = rigidBodyRotation.eulerAngles - myTransform.rotation.eulerAngles;
						myCamController.ExternallyEditRotation(eulerBasedRot.y);
						// Strafe and approach speeds ignore forceMultiplier: rotateAmount 1.9
						// sidesteps at 3.8 and forceAmount 2 advances at 8.
						myRigidbody.velocity = myTransform.TransformDirection(rotateAmount * 2f, myRigidbody.velocity.y, forceAmount * 4f);
					}
					
					if(isSwimming) {
						if(isSwimmingUp) {
							// EnterWater switches gravity off, so each step adds 1 unit/s up or
							// down until the button is released.
							myRigidbody.AddForce(0f, 1f, 0f, ForceMode.VelocityChange);
							
							animationBody.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(animationBody.transform.localEulerAngles.x, -30f, 0.15f * Time.timeScale), animationBody.transform.localEulerAngles.y, animationBody.transform.localEulerAngles.z);
						}
						else if(isSwimmingDown) {
							myRigidbody.AddForce(0f, -1f, 0f, ForceMode.VelocityChange);
							
							animationBody.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(animationBody.transform.localEulerAngles.x, 30f, 0.15f * Time.timeScale), animationBody.transform.localEulerAngles.y, animationBody.transform.localEulerAngles.z);
						}
						else {
							if(myRigidbody.velocity.y != 0 || animationBody.transform.localEulerAngles.x != 0f) {
								// Without vertical input, vertical speed is divided by 1.2 each
								// step and the body pitch eases back to level.
								myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, myRigidbody.velocity.y / 1.2f, myRigidbody.velocity.z);
								
								animationBody.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(animationBody.transform.localEulerAngles.x, 0f, 0.15f * Time.timeScale), animationBody.transform.localEulerAngles.y, animationBody.transform.localEulerAngles.z);
							}
						}
					}
				}
			}
			//if camera is free
			else{
				//just make him move with the joystick
				if(forceAmount != 0f || rotateAmount != 0f) {
					if(canMove) {
						// Atan2(x, y) gives the joystick angle from straight ahead, e.g. full
						// right (1.9, 0) is 90 degrees, and the camera's yaw is added, so pushing
						// right always moves right on screen.
						float targetRot = Mathf.Atan2(rotateAmount, forceAmount) * Mathf.Rad2Deg + camTransform.eulerAngles.y;
						myTransform.eulerAngles = new Vector3(0f, targetRot, 0f);
						
						// Free-camera speed ignores stick magnitude: 1.4 × (1 + multiplier) is 2.8
						// walking at level 1 and 8.4 running.
						myRigidbody.velocity = myTransform.TransformDirection(new Vector3(0f, myRigidbody.velocity.y, 1.4f * (1f + forceMultiplier)));
					}
				}
				else {
					// Without input, horizontal speed is divided by 1.5 each step, so the creature
					// comes to a quick stop; its fall or jump is left to gravity.
					myRigidbody.velocity = new Vector3(myRigidbody.velocity.x / 1.5f, myRigidbody.velocity.y, myRigidbody.velocity.z / 1.5f);
				}
				
				Debug.Log(isSwimming);
				Debug.Log (canMove);
				//handle swimming movement
				if(isSwimming && canMove) {
					// Same vertical swim control as in locked mode, except the pitch only eases
					// back while vertical speed is nonzero.
					if(isSwimmingUp) {
						myRigidbody.AddForce(0f, 1f, 0f, ForceMode.VelocityChange);
						
						animationBody.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(animationBody.transform.localEulerAngles.x, -30f, 0.15f * Time.timeScale), animationBody.transform.localEulerAngles.y, animationBody.transform.localEulerAngles.z);
					}
					else if(isSwimmingDown) {
						myRigidbody.AddForce(0f, -1f, 0f, ForceMode.VelocityChange);
						
						animationBody.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(animationBody.transform.localEulerAngles.x, 30f, 0.15f * Time.timeScale), animationBody.transform.localEulerAngles.y, animationBody.transform.localEulerAngles.z);
					}
					else {
						if(myRigidbody.velocity.y != 0) {
							myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, myRigidbody.velocity.y / 1.2f, myRigidbody.velocity.z);
							
							animationBody.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(animationBody.transform.localEulerAngles.x, 0f, 0.15f * Time.timeScale), animationBody.transform.localEulerAngles.y, animationBody.transform.localEulerAngles.z);
						}
					}
				}
				
			}
		}
		//handle whether he's eating or not
		if(isEating){
			//stop running
			myRigidbody.velocity = Vector3.zero;
			
			// Runs whether or not the creature is alive: 0.01 per physics step fills the bar in
			// 100 steps, two seconds at 50 steps a second.
			eatCompletionAmount += 0.01f;
			eatSlider.sliderValue = eatCompletionAmount;
			if(eatCompletionAmount >= 1f) {
				EatingComplete ();	
			}
		}
		else if(!isEating && eatCompletionAmount > 0f) {
			// An abandoned bar drains ten times slower than it fills, so StartEating resumes from
			// the remaining progress.
			eatCompletionAmount -= 0.001f;
			eatSlider.sliderValue = eatCompletionAmount;
		}
		
	}
	void StartSwimUp() {
		// Starting one direction clears the other, so FixedUpdate never applies both.
		isSwimmingUp = true;
		isSwimmingDown = false;
	}
	
	void StopSwimUp() {
		isSwimmingUp = false;
	}

	void StartSwimDown() {
		isSwimmingDown = true;
		isSwimmingUp = false;
	}
	
	void StopSwimDown() {
		isSwimmingDown = false;
	}
	///move the camera around with touch input
	void FreeCamera() {
		cameraIsLocked = false;
	}
	void LockCamera() {
		cameraIsLocked = true;
	}
	/// <summary>
	/// Any carried prey is dropped even when the roar is refused; a roar blocks actions for 0.5
	/// seconds, can repeat after 2, and keeps the roar collider on for 0.2.
	/// </summary>
	void Roar() {
		if(carryingPrey) {
			ReleasePrey();	
		} 
		if(canAct && canRoar && isAlive && SimManager.instance.HasEnergy()) {
			canAct = false;
			canRoar = false;
			
			
			if(isWalking || isRunning) {
				// While moving, Blend layers the roar over the current locomotion clip; standing
				// still, a crossfade replaces the idle.
				animationBody.Blend(roarFastClipName, 20f, 0.5f);
			}
			else {
				animationBody.CrossFade(roarClipName, 0.3f);
			}
			
			AudioSource.PlayClipAtPoint(roarSoundClip, myTransform.position);
			
			roarCollider.enabled = true;
			Invoke ("DisableRoarCollider", 0.2f);
			
			SimManager.instance.MakeAllEnemiesReact(2f);
			
			Invoke("SetCanRoar", 2f);
			Invoke("AllowAct", 0.5f);
			
			if(isRunning) {
				Debug.Log ("called stop running");
				StopRunning();
			}
			
			RippleWater();
		}
	}
	
	void SetCanRoar() {
		canRoar = true;
	}
	
	void DisableRoarCollider() {
		roarCollider.enabled = false;
	}
	
	/// <summary>
	/// A bite needs ground or water under the creature and energy; the mouth collider is open 0.1
	/// seconds and canAttack returns after 0.5.
	/// </summary>
	void Attack() {
		if(canAct && canAttack && (isGrounded || isSwimming) && isAlive && SimManager.instance.HasEnergy()) {
			// Standing attacks pick from attackClipNames, moving or swimming ones from
			// runAtackClipNames, which Start limits to the upper body.
			string clipToPlay = attackClipNames[Random.Range(0, attackClipNames.Length)];
			
			if(isWalking || isRunning || isSwimming) {
				clipToPlay = runAtackClipNames[Random.Range(0, runAtackClipNames.Length)];
				animationBody.Blend(clipToPlay, 10f, 0.1f);
			}
			else {
				animationBody.Stop();
				animationBody.Play(clipToPlay);
				animationBody.PlayQueued(idleClipNames[0]);
			}
			
			mouthCollider.enabled = true;
			Invoke ("DisableMouthCollider", 0.1f);
			
			AudioSource.PlayClipAtPoint(attack2SoundClips[Random.Range(0, attack2SoundClips.Length)], myTransform.position);
			
			canAttack = false;
			// Cancelling before invoking keeps a single pending CanAttack even when attacks land
			// in quick succession.
			CancelInvoke("CanAttack");
			Invoke ("CanAttack", 0.5f);
			
			SimManager.instance.Attack2(0.5f);
			
			if(isInWater) {
				RippleWater();	
			}
			if(isRunning) {
				StopRunning();	
			}

			///if stealthed, make next attack a critical hit
			if(isStealthed) {
				forceCrit = true;
				ToggleStealthMode();
			}
			else {
				forceCrit = false;	
			}
		}
		else if(!canJump || !isGrounded) {
			// In the air or mid-jump this becomes a pounce that only checks it is not swimming,
			// reopening the mouth collider and delaying AllowAct by 0.25 seconds.
			if(!isSwimming) {
				CancelInvoke("AllowAct");
				Invoke("AllowAct", 0.25f);
				SimManager.instance.Attack2(0.25f);
				animationBody.Blend(pounceClipName, 10f, 0.2f);
				mouthCollider.enabled = true;
				Invoke("DisableMouthCollider", 0.1f);
			}
		}
		
		// Prey is released after any attack attempt, whether or not one of the branches fired.
		if(carryingPrey) {
			ReleasePrey();
		} 
	}
	
	void CanAttack() {
		canAttack = true;
	}
	
	void CanAttack2() {
		canAttack2 = true;
	}
	
	/// <summary>
	/// While carrying prey, this action only drops it; otherwise it mirrors Attack with the swipe
	/// collider, a 1 second cooldown and no random clip choice.
	/// </summary>
	void Attack2() {

		//if were carrying prey, he should drop it
		if(!carryingPrey)	{
			if(canAct && canAttack2 && (isGrounded || isSwimming) && isAlive && SimManager.instance.HasEnergy()) {
				//play the attack animation
				string clipToPlay = attack2ClipName;
				
				if(isWalking || isRunning || isSwimming) {
					clipToPlay = runAtack2ClipName;	
					animationBody.Blend(clipToPlay, 10f, 0.1f);
				}
				else {
					animationBody.Stop();
					animationBody.CrossFade(attack2ClipName, 0.1f);
				}
				
				// The swipe collider stays open 0.3 seconds; DisableSwipeCollider then also
				// empties the bite stack, so one swipe spends the whole stack.
				Invoke ("DisableSwipeCollider", 0.3f);
				canAttack2 = false;
				
				biteStackSprite.fillAmount = (float) stackCount / totalStackForInstakill;
				instaKillParticle.Stop();
				
				AudioSource.PlayClipAtPoint(attackSoundClip, myTransform.position);
				
				
				swipeCollider.enabled = true;
				
				CancelInvoke("CanAttack2");
				Invoke ("CanAttack2", 1f);
				
				SimManager.instance.Attack(1f);
				
				RippleWater();
				
				if(isRunning) {
					StopRunning();	
				}
				///if stealthed, make next attack a critical hit
				if(isStealthed) {
					forceCrit = true;
					ToggleStealthMode();
				}
				else {
					forceCrit = false;	
				}
			}
			//pounce
			else if(!canJump || !isGrounded) {
				
				if(!isSwimming) {
					CancelInvoke("AllowAct");
					Invoke("AllowAct", 0.25f);
					SimManager.instance.Attack(0.25f);
					animationBody.Blend(pounceClipName, 10f, 0.2f);
					mouthCollider.enabled = true;
					Invoke("DisableMouthCollider", 0.1f);
				}
				
			}
		}
		else {
			ReleasePrey();	
		}
		
		
		
	}
	
	void Attack3() {
		// The cannon needs both energy and water, and unlike the other attacks it leaves canAct
		// set; it lasts until StopAttack3 is called.
		if(canAct && isAlive && SimManager.instance.HasEnergy() && SimManager.instance.HasWater()) {
			isShootingCannon = true;
			animationBody.Blend(attack3ClipName, 10f, 0.2f);
			
			SimManager.instance.StartAttack3();
			
			RippleWater();
			
			if(isRunning) {
				StopRunning();	
			}
		}
	}
	
	public void StopAttack3() {
		isShootingCannon = false;
		
		PlayIdle ();
		
		SimManager.instance.StopAttack3();
	}
	
	void ToggleAttack3Collider() {
	}
	
	/// <summary>
	/// Restores both action and movement.
	/// </summary>
	void FinishAttack3() {
		AllowAct();
		AllowMove();
	}
	
	
	
	/// <summary>
	/// Jumps from the ground, or from water while the creature is above y = -1; any lock-on ends
	/// and actions are blocked until CanJumpAgain 0.7 seconds later.
	/// </summary>
	void Jump() {
		if(canAct && canAttack && isAlive && SimManager.instance.HasEnergy() && canJump) {
			if(isGrounded || (isSwimming && myTransform.position.y > -1f)) {
				UnlockFromEnemy(null, true);
				canAct = false;
				canJump = false;
				myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, 7f, myRigidbody.velocity.z);
				
				animationBody.CrossFade(jumpClipName, 0.1f);
				// Starting the jump clip 0.1 seconds in skips its first frames.
				animationBody[jumpClipName].time = 0.1f;
				
				
				audio.Stop();
				AudioSource.PlayClipAtPoint(jumpSoundClip, myTransform.position);
				
				//if looping water particles, stop
				if(runDustParticles.isPlaying || runWaterParticles.isPlaying) {
					runDustParticles.Stop();
					runWaterParticles.Stop();
				}
				
				// If still airborne at 0.4 seconds, CheckIfGrounded switches to the mid-air loop.
				Invoke ("CheckIfGrounded", 0.4f);
				Invoke ("CanJumpAgain", 0.7f);
				
				RippleWater();
				
				if(isSwimming) {
					splashParticles.Play();
				}
				
				//if stealthed, leave stealth
				if(isStealthed) {
					ToggleStealthMode();
				}
			}
		}
	}
	
	void CheckIfGrounded() {
		if(!isGrounded) {
			animationBody.CrossFade(jumpingLoopClipName, 0.2f);
		}
	}
	
	void CanJumpAgain() {
		canAct = true;
		canJump = true;
		
		// Run particles stopped by the jump are restarted to match where the creature landed.
		if(isRunning && !isSwimming) {
			if(isInWater) {
				runWaterParticles.Play();
			}
			else {
				runDustParticles.Play();
			}
		}
	}
	
	
	/// <summary>
	/// Entering stealth needs no lock-on, no swimming and an elapsed 5 second cooldown; leaving is
	/// always allowed and does not touch the cooldown.
	/// </summary>
	void ToggleStealthMode() {
		if(!isStealthed) {
			if(!lockedOnEnemy && canGoStealth && !isSwimming) {
				isStealthed = true;
				myMaterial.shader = stealthShader;
				// Alpha 0.2 with the transparent shader makes the creature see-through; leaving
				// restores the opaque shader and alpha 1.
				myMaterial.color = new Color(1f, 1f, 1f, 0.2f);
				
				StopRunning();
				
				canGoStealth = false;
				CancelInvoke("CanStealthAgain");
				Invoke("CanStealthAgain", 5f);
				
				SimManager.instance.Attack3(5f);
				
				AudioSource.PlayClipAtPoint(enterStealthSoundClip, Vector3.zero);
			}
		}
		else {
			isStealthed = false;
			myMaterial.shader = normalShader;
			myMaterial.color = new Color(1f, 1f, 1f, 1f);
		}
		
		// Carried prey is dropped on every call, even when entering stealth was refused.
		if(carryingPrey) {
			ReleasePrey();	
		}
	}
	
	void CanStealthAgain() {
		canGoStealth = true;
	}
	
	void DisableMouthCollider() {
		mouthCollider.enabled = false;
	}
	
	void DisableSwipeCollider() {
		swipeCollider.enabled = false;	
		ResetStackCount();
	}
	
	void AllowMove() {
		canMove = true;	
	}
	
	/// <summary>
	/// Only lies down when no action is running and there is no forward input; the rest clip is
	/// queued after the lie-down clip.
	/// </summary>
	void LayDown() {
		if(canAct && forceAmount == 0f) {
			animationBody.CrossFade(layDownClipName, 0.3f);
			animationBody.CrossFadeQueued(restClipName, 0.3f);
		}
	}
	
	/// <summary>
	/// Drinking blocks actions for one second and reports the same duration to SimManager.
	/// </summary>
	void Drink() {
		if(canAct && isAlive && SimManager.instance.HasEnergy()) {
			AudioSource.PlayClipAtPoint(drinkSoundClip, Vector3.zero);
			
			animationBody.Blend(drinkClipName, 10f, 0.1f);
			
			canAct = false;
			
			Invoke ("AllowAct", 1f);
			SimManager.instance.DrinkWater(1f);
		}
	}
	
	/// <summary>
	/// Acts as a toggle: the first call speeds up and widens the view, the next goes through
	/// StopRunning.
	/// </summary>
	void Run() {
		if(isAlive && SimManager.instance.HasEnergy()) {
			if(!isRunning) {
				// Multiplies the level-based value, so level 21's 1.2 becomes 6; StopRunning
				// recomputes instead of dividing.
				forceMultiplier *= 5f;
				
				
				isRunning = true;
				SimManager.instance.Run(3f);
				
				float fromFOV = playerCamera.fieldOfView;
				// iTween calls ChangeCameraFOV by name each update, moving the view from its
				// current FOV to 70 over one second.
				iTween.ValueTo(gameObject, iTween.Hash("from", fromFOV, "to", 70f, "time", 1f, "onupdate", "ChangeCameraFOV"));
				
				UnlockFromEnemy(null, true);
				
				if(isInWater) {
					if(!isSwimming) {
						runWaterParticles.Play();
					}
					else {
						enterWaterParticles.Play();	
					}
				}
				else {
					runDustParticles.Play();
				}
				///if stealthed, stop stealth
				if(isStealthed) {
					ToggleStealthMode();
				}
				
				if(isSwimming) {
					animationBody.CrossFade(swimFastClipName, 0.5f);	
				}
			}
			else {
				StopRunning();
			}	
		}
	}
	
	/// <summary>
	/// It does not check isRunning, so the callers that use it to halt (LockOnToEnemy, StartEating,
	/// PlayRoarAnimation and others) always reset the multiplier, tween the view back to 60 and
	/// stop particles.
	/// </summary>
	void StopRunning() {
		// Level-based multiplier: level 1 gives 1, level 21 gives 1.2, and level 101 or higher
		// reaches the cap of 2.
		forceMultiplier = 1f + Mathf.Clamp((curLevel - 1) / 100f, 0f, 1f);
		isRunning = false;
		
		audio.volume = 0.2f;
		
		float fromFOV = playerCamera.fieldOfView;
		iTween.ValueTo(gameObject, iTween.Hash("from", fromFOV, "to", 60f, "time", 0.3f, "onupdate", "ChangeCameraFOV"));
		
		runDustParticles.Stop();
		runWaterParticles.Stop();
		
		SimManager.instance.StopRunning();
		
		if(isSwimming) {
			animationBody.CrossFade(swimClipName, 0.5f);	
		}
	}
	
	//Function to change the camera FOV using itween
	void ChangeCameraFOV(float newValue)
	{
	  // Target of the iTween onupdate callbacks in Run and StopRunning, which find it by its name.
	  playerCamera.fieldOfView = newValue;
	}
	
	/// <summary>
	/// The hit flinch only plays when no action is running, but damage, the floating number,
	/// cancelling the meal and leaving stealth happen regardless.
	/// </summary>
	public void HurtPlayer(int dmgAmount) {
		if(isAlive) {
			if(canAct) {
				animationBody.Blend(hitClipName, 10f, 0.5f);
			}
			
			SimManager.instance.PlayerHit(dmgAmount);
			myHudText.Add(-dmgAmount, Color.red, 0.5f, true);
			
			CancelEating();
			
			if(isStealthed) {
				ToggleStealthMode();
			}
		}
	}
	
	///Called from simmanager when running out of energy. Just Stop running and cancel the invoke that will stop run.
	public void OutOfEnergy() {
		// Also used when energy runs out while not running, where it still resets the multiplier
		// and view.
		StopRunning();
		CancelInvoke ("StopRunning");
	}
	
	/// <summary>
	/// Restores action and movement together and schedules a fresh lie-down.
	/// </summary>
	void AllowAct() {
		canAct = true;
		canMove = true;
		
		CancelInvoke("LayDown");
		Invoke("LayDown", 5f);
	}
	
	/// <summary>
	/// The snack is parented to the mouth, its own behaviours are switched off and its physics
	/// frozen; velocity is zeroed before it turns kinematic.
	/// </summary>
	public void EatSnack(GameObject eatObject) {
		mouthCollider.enabled = false;
		swipeCollider.enabled = false;
		eatObject.transform.parent = mouthCollider.transform;
		eatObject.GetComponent<EnemyIdleBehavior>().Eaten();
		eatObject.GetComponent<EnemyEvasiveBehavior>().enabled = false;
		eatObject.transform.position = mouthTreatPosition.position;
		eatObject.transform.localEulerAngles = mouthTreatPosition.localEulerAngles;
		if(!eatObject.rigidbody.isKinematic) {
			eatObject.rigidbody.velocity = Vector3.zero;
		}
		eatObject.collider.enabled = false;
		eatObject.rigidbody.isKinematic = true;
		animationBody.CrossFade(swallowClipName, 0.5f);
		
		AudioSource.PlayClipAtPoint(chewSoundClip, myTransform.position);
		SimManager.instance.EatSnackAnimal(eatObject.GetComponent<EnemyAggressiveScript>().enemyName);
		
		mouthHitParticleEffect.Play();
	}
	
	/// <summary>
	/// Parents the fish to the mouth point, freezes it, and adds one to the stored DinosEaten
	/// count.
	/// </summary>
	public void EatFish(GameObject eatObject) {
		mouthCollider.enabled = false;
		swipeCollider.enabled = false;
		eatObject.transform.parent = mouthTreatPosition;
		eatObject.transform.position = mouthTreatPosition.position;
		eatObject.transform.localEulerAngles = mouthTreatPosition.localEulerAngles;
		eatObject.GetComponent<FishScript>().Eaten();
		Debug.Log (eatObject.rigidbody.isKinematic);
		if(!eatObject.rigidbody.isKinematic) {
			eatObject.rigidbody.velocity = Vector3.zero;
		}
		eatObject.collider.enabled = false;
		eatObject.rigidbody.isKinematic = true;
		
		AudioSource.PlayClipAtPoint(splashSoundClip, myTransform.position);
		AudioSource.PlayClipAtPoint(chewSoundClip, myTransform.position);
		SimManager.instance.EatTreat();
		
		// The counter persists across sessions; a missing key reads as 0.
		int dinosEaten = PlayerPrefs.GetInt ("DinosEaten");
		PlayerPrefs.SetInt ("DinosEaten", dinosEaten + 1);
		
		mouthHitParticleEffect.Play();
	}
	
	/// <summary>
	/// The egg is deactivated rather than carried, and the EggsEaten count rises by one.
	/// </summary>
	public void EatEgg(GameObject eatObject) {
		eatObject.SetActive(false);
		
		animationBody.CrossFade(swallowClipName, 0.5f);
		
		AudioSource.PlayClipAtPoint(eatEggClip, Vector3.zero);
		AudioSource.PlayClipAtPoint(chewSoundClip, myTransform.position);
		
		SimManager.instance.EatTreat();
		int eggsEaten = PlayerPrefs.GetInt ("EggsEaten");
		PlayerPrefs.SetInt ("EggsEaten", eggsEaten + 1);
		
		mouthHitParticleEffect.Play();
	}
	
	/// <summary>
	/// A newer object replaces the current target; HideEatAction only acts when asked about that
	/// same object.
	/// </summary>
	public void ShowEatAction(GameObject objectToEat) {
		curObjectToEat = objectToEat;
		NGUITools.SetActive(eatButton, true);
	}

	public void HideEatAction(GameObject objectToEat) {
		// Leaving an older object's range does not hide the button or cancel the meal for the
		// newer one.
		if(objectToEat == curObjectToEat) {
			eatCompletionAmount = 0f;
			eatSlider.sliderValue = eatCompletionAmount;
			
			isEating = false;
			
			curObjectToEat = null;
			
			canAct = true;
			canMove = true;
			
			NGUITools.SetActive(eatButton, false);
		}
	}

	/// <summary>
	/// Switching the eat collider off and back on 0.05 seconds later lets objects still inside it
	/// register as a fresh entry.
	/// </summary>
	public void ToggleEatCollider() {
		eatCollider.enabled = false;
		Invoke("EatColliderOn", 0.05f);
	}

	void EatColliderOn() {
		eatCollider.enabled = true;
	}

	/// <summary>
	/// Eating freezes the creature; FixedUpdate fills the bar and calls EatingComplete at 1.
	/// </summary>
	void StartEating() {
		isEating = true;
		canAct = false;
		canMove = false;
		StopRunning();
		
		animationBody.CrossFade(eatFromFloorClipName, 0.2f);
		myRigidbody.velocity = Vector3.zero;
		
		SimManager.instance.MakeFamilyEat(curObjectToEat);
		
		if(carryingPrey) {
			ReleasePrey();	
		}
	}
	
	/// <summary>
	/// Unlike CancelEating, the progress is kept, so it drains slowly and can be resumed.
	/// </summary>
	void StopEating() {
		isEating = false;
		canAct = true;
		canMove = true;
		
		PlayIdle ();
	}
	
	/// <summary>
	/// Clears the target and progress completely and re-enables acting.
	/// </summary>
	void CancelEating() {
		curObjectToEat = null;
		isEating = false;
		eatCompletionAmount = 0f;
		eatSlider.sliderValue = eatCompletionAmount;
		NGUITools.SetActive(eatButton, false);
		
		canAct = true;
		canMove = true;
	}
	
	/// <summary>
	/// Dispatches by the target's tag: Enemy, Egg or Grass; any other tag eats nothing, but the
	/// bar, button, lock-on and action flags are still reset.
	/// </summary>
	void EatingComplete() {
		isEating = false;
		eatCompletionAmount = 0f;
		eatSlider.sliderValue = eatCompletionAmount;
		
		AudioSource.PlayClipAtPoint(chewSoundClip, myTransform.position);
		
		if(curObjectToEat.tag == "Enemy") {
			SimManager.instance.EatEnemy(curObjectToEat);
		}
		else if(curObjectToEat.tag == "Egg") {
			EatEgg (curObjectToEat);
		}
		else if(curObjectToEat.tag == "Grass") {
			SimManager.instance.EatGrass();
		}
		
		PlayIdle ();
		
		NGUITools.SetActive(eatButton, false);
		
		ToggleEatCollider();
		
		UnlockFromEnemy(null, true);
		
		canAct = true;
		canMove = true;
	}
	
	void ResetStackCount() {
		stackCount = 0;

	
		// With stackCount 0 the bite stack icon shows empty.
		biteStackSprite.fillAmount = (float) stackCount / totalStackForInstakill;
		
		instaKillParticle.Stop();
	}
	
	/// <summary>
	/// Each successful bite adds one; at 10 the count is capped and the instant-kill effect starts,
	/// e.g. 4 of 10 fills the icon to 0.4.
	/// </summary>
	void AddToStackCount(int amountToAdd) {
		//stack not available as a bonus until level 5
		if(curLevel >= 5) {
			
			stackCount += amountToAdd;
			
			if(stackCount >= totalStackForInstakill) {
				stackCount = totalStackForInstakill;
					
				instaKillParticle.Play();
			}
			
			biteStackSprite.fillAmount = (float) stackCount / totalStackForInstakill;
		}
	}
	
	/// <summary>
	/// Ends the slow motion begun in BiteEnemy and drops a kinematic catch from the mouth, keeping
	/// only its yaw so it lands upright.
	/// </summary>
	void PounceFinish() {
		Time.timeScale = 1f;
		animationBody.CrossFade(eatFromFloorClipName, 0.3f);
		
		if(mouthTreatPosition.transform.childCount > 0) {
			Transform curTreat = mouthTreatPosition.transform.GetChild(0);
			if(curTreat.rigidbody.isKinematic) {
				curTreat.parent = null;
				curTreat.rigidbody.isKinematic = false;
				curTreat.eulerAngles = new Vector3(0f, curTreat.eulerAngles.y, 0f);
			}
		}
		ToggleEatCollider();
		// Actions return half a second after the drop.
		Invoke ("AllowAct", 0.5f);
		myRigidbody.velocity = Vector3.zero;
	}
	
	///Allows the player to grab again after being released. Exists for timers.
	void SetCanGrab() {
		canGrab = true;	
	}
	
	///Releases a prey object after grabbing it earlier.
	void ReleasePrey()	{
		// Unparents the prey and gives it physics again, then clears curPrey before calling
		// Released on it.
		if(curPrey) {
			EnemyBehaviorController enemyBehavior = curPrey.GetComponent<EnemyBehaviorController>();
			
			curPrey.rigidbody.isKinematic = false;
			curPrey.transform.parent = null;
			
			curPrey = null;
			
			enemyBehavior.Released();
			
			carryingPrey = false;
		}
	}
	
	/// <summary>
	/// Bites living enemies only; a running, forward-moving leap that hits an instant-kill-capable
	/// enemy becomes a perfect pounce that catches it outright.
	/// </summary>
	public void BiteEnemy(GameObject biteObject) {
		EnemyAggressiveScript enemyScript = biteObject.GetComponent<EnemyAggressiveScript>();
		///If the enemy isn't already dead and biting to eat
		if(!enemyScript.dead) {
		
			mouthCollider.enabled = false;
			
			bool gotInstaKill = false;
			
			///if he's jumping and in the air cannot do the double damage dive
			if(!isGrounded || !canJump) {
				///if he's running and pressing forward only
				///and enemy isn't one hit wonder, doesn't already have the critical hit debuff, doesn't already have full health
				if(isRunning && !isSwimming && forceAmount > 0f && enemyScript.canInstaKill) {
					// Slow motion at 0.3: Invoke runs on scaled time, so PounceFinish's 0.5
					// seconds last about 1.7 real seconds.
					Time.timeScale = 0.3f;
					gotInstaKill = true;
					
					StopRunning();
					canMove = false;
					canAct = false;
					biteObject.transform.parent = mouthTreatPosition.transform;
					if(!biteObject.rigidbody.isKinematic) {
						biteObject.rigidbody.velocity = Vector3.zero;
						biteObject.rigidbody.isKinematic = true;
						biteObject.transform.position = mouthTreatPosition.position;
					}

					SimManager.instance.PerfectPounce();
					Invoke ("PounceFinish", 0.5f);
				}
			}
			///Otherwise lock on unless were running (it's the little critter move)
			///Since most fish will be one-hit wonders, they won't lock on
			if(!gotInstaKill && !enemyScript.oneHitWonder) {
				LockOnToEnemy(biteObject);
			}
			
			///fire the SimManager's critical hit in the gui if forcecrit
			if(forceCrit) {
				SimManager.instance.SneakAttack();
			}
			
			// Bitten reports whether the bite landed; only then is the target display updated and
			// the stack raised, and each landed bite pushes the 3 second stack reset back.
			if(enemyScript.Bitten(attackDamage, forceCrit, gotInstaKill)) {
				SimManager.instance.UpdateTargetEnemy(biteObject, enemyScript.enemyName, enemyScript.GetCurHealthPercentage());
				AddToStackCount(1);
				
				CancelInvoke("ResetStackCount");
				Invoke("ResetStackCount", 3f);
			}
			
			mouthHitParticleEffect.Play();
		}
	}
	
	/// <summary>
	/// Deals triple damage and always counts as critical, without checking whether the enemy is
	/// dead.
	/// </summary>
	public void StingEnemy(GameObject biteObject) {
		EnemyAggressiveScript enemyScript = biteObject.GetComponent<EnemyAggressiveScript>();
		if(enemyScript.Bitten(attackDamage * 3, true, false)) {
			SimManager.instance.UpdateTargetEnemy(biteObject, enemyScript.enemyName, enemyScript.GetCurHealthPercentage());
		}
		mouthHitParticleEffect.Play();
	}
	
	/// <summary>
	/// A living enemy is swiped for damage; a dead enemy that allows instant kills is picked up and
	/// carried.
	/// </summary>
	public void SwipeEnemy(GameObject biteObject) {
		EnemyAggressiveScript enemyScript = biteObject.GetComponent<EnemyAggressiveScript>();
		///If the enemy isn't already dead and biting to eat
		if(!enemyScript.dead) {
		
			bool gotInstaKill = false;
			///If the bar is full, they get an instakill
			if(stackCount >= totalStackForInstakill && enemyScript.canInstaKill) {
				gotInstaKill = true;
				SimManager.instance.InstaKill();
				swipeCollider.enabled = false;
			}
			
			///Otherwise lock on unless were running (it's the little critter move)
			if(!enemyScript.dead && !enemyScript.oneHitWonder && !gotInstaKill) {
				LockOnToEnemy(biteObject);
			}
			
			///fire the SimManager's critical hit in the gui if forcecrit
			if(forceCrit) {
				SimManager.instance.SneakAttack();
			}
			// The multiplier is 2 + 3 × stack / 10 cut to an integer: stack 0 gives 2, stack 5
			// gives 3.5 cut to 3, stack 10 gives 5; with attackDamage 4 that is 8, 12 or 20.
			if(enemyScript.Bitten(attackDamage * (int) (2f + (3f * stackCount / totalStackForInstakill)), forceCrit, gotInstaKill)) {
				SimManager.instance.UpdateTargetEnemy(biteObject, enemyScript.enemyName, enemyScript.GetCurHealthPercentage());
			}	
		}
		else if (enemyScript.canInstaKill) {
			///ELSE -> If the enemy is dead, grab him
			swipeCollider.enabled = false;
			UnlockFromEnemy(null, true);
			carryingPrey = true;
			
			// Only the first prey is attached; while one is held another grab still sets
			// carryingPrey but leaves curPrey unchanged.
			if(curPrey == null) {
				curPrey = biteObject;
				
				Transform curPreyAttach = biteObject.GetComponent<EnemyBehaviorController>().Grabbed ();
				
				biteObject.transform.parent = mouthTreatPosition.transform;
				biteObject.rigidbody.isKinematic = false;
				biteObject.rigidbody.velocity = Vector3.zero;
				biteObject.rigidbody.isKinematic = true;
				
				// The prey hangs below the mouth by the distance to its attach point, divided by
				// the creature's scale because the offset is local: 1.8 at scale 1.2 gives -1.5.
				biteObject.transform.localPosition = new Vector3(0f, -Vector3.Distance(biteObject.transform.position, curPreyAttach.position) / myTransform.localScale.x, 0f); 
				
				
				biteObject.transform.localEulerAngles = new Vector3(0f, -90f, 0f); 
			}
		}
		
		// The tail effect plays on every swipe hit, including grabs.
		tailHitParticleEffect.Play();
	}
	
	/// <summary>
	/// Stunning is left entirely to the enemy's own script.
	/// </summary>
	public void StunEnemy(GameObject stunObject) {
		EnemyAggressiveScript enemyScript = stunObject.GetComponent<EnemyAggressiveScript>();
		enemyScript.StunEnemy();
	}
	
	/// <summary>
	/// Cancels every pending Invoke, so flags cleared by earlier actions stay cleared until
	/// ResetState.
	/// </summary>
	public void PlayerKilled() {
		if(isAlive) {
			CancelInvoke();
			isAlive = false;
			
			UnlockFromEnemy(null, true);
			
			mouthCollider.enabled = false;
			
			animationBody.CrossFade(deathClipName, 0.2f);
			
			audio.volume = 1f;
			audio.PlayOneShot(deathSoundClip);
		}
	}
	
	
	/// <summary>
	/// Restores the flags death, sleep or level-up left cleared, drops lock-on, prey and stealth,
	/// and returns the rigidbody and camera to their normal setup.
	/// </summary>
	public void ResetState() {
		//Stop and kill all active tweens
		iTween.Stop();
		
		isAlive = true;
		canAct = true;
		isWalking = false;
		canRoar = true;
		canMove = true;
		canAttack2 = true;
		canJump = true;
		
		isSwimming = false;
		isInWater = false;
		
		isSwimmingDown = false;
		isSwimmingUp = false;
		
		if(lockedOnEnemy) {
			UnlockFromEnemy(null, false);	
		}
		
		if(carryingPrey) {
			ReleasePrey();
		}
		
		// The cooldown is cleared first so stealth can be entered again right away.
		canGoStealth = true;
		if(isStealthed) {
			ToggleStealthMode();	
		}
		
		NGUITools.SetActive(waterControls, false);
		
		if(isRunning) {
			StopRunning();
		}
		
		CanAttack();
		
		// Recomputed after StopRunning so the multiplier matches the level even when the creature
		// was not running.
		forceMultiplier = 1f + Mathf.Clamp((curLevel - 1) / 100f, 0f, 1f);
		
		collider.enabled = true;
		mouthCollider.enabled = false;
		roarCollider.enabled = false;
		
		PlayIdle();
		
		myCamController.enabled = true;
		playerCamera.GetComponent<SmoothFollow>().enabled = false;
		
		// Only X and Z rotation are frozen, undoing the fully free tumble from the death trigger.
		myRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
	}
	
	/// <summary>
	/// Any idle clip may be chosen here, and a new 5 second lie-down timer starts.
	/// </summary>
	public void PlayIdle() {
		animationBody.CrossFade(idleClipNames[Random.Range(0, idleClipNames.Length)], 0.5f);
		CancelInvoke("LayDown");
		Invoke("LayDown", 5f);
	}
	
	public void LeveledUp() {
		levelUpParticleEffect.Play();
	}
	
	///Play roar animation when level up screen comes up
	public void PlayRoarAnimation() {
		// Clearing isAlive stops Update and FixedUpdate from reading input for the second until
		// DoneLevelingUp.
		isAlive = false;
		canAct = false;
		canMove = false;
		
		StopRunning();
		
		animationBody.CrossFade(roarClipName, 0.5f);
		
		audio.volume = 1f;
		audio.PlayOneShot(roarSoundClip);
		
		Invoke ("DoneLevelingUp", 1f);
	}
	
	public void PlayFamilyRoar() {
		// Only the animation and sound play; no flags change.
		animationBody.CrossFade(roarClipName, 0.5f);
		audio.volume = 1f;
		audio.PlayOneShot(roarFamilySoundClip);
	}
	
	///sleeping.
	public void Sleep() {
		// Clears isAlive and canAct with no timer; only WakeUp or ResetState sets them again, and
		// canMove is left as it was.
		canAct = false;
		isAlive = false;
		if(isRunning) {
			StopRunning();	
		}
		animationBody.CrossFade(sleepClipName, 0.5f);
	}
	
	///wake up after sleeping
	public void WakeUp() {
		// The long 3 second crossfade lets the creature rise slowly into an idle.
		canAct = true;
		isAlive = true;
		animationBody.CrossFade(idleClipNames[Random.Range(0, idleClipNames.Length)], 3f);
	}
	
	void DoneLevelingUp() {
		isAlive = true;
		canAct = true;
		canMove = true;
		
		PlayIdle();
	}
	
	///Called when biting enemy.. enables the lockedonenemy toggle, sets the current target, and cuts most of the player's momentum
	///Causes the camera controller to follow the enemy as well.
	void LockOnToEnemy(GameObject newEnemy) {
		// Lerping 90% of the way to zero keeps one tenth of the velocity, so 10 units/s drops to
		// 1.
		lockedOnEnemy = true;
		curTarget = newEnemy.transform;
		
		myRigidbody.velocity = Vector3.Lerp(myRigidbody.velocity, Vector3.zero, 0.9f);
		
		StopRunning();
		
		//set the camera controller lock on method
		myCamController.SetIsLockedOn(lockedOnEnemy);
	}
	
	///Called when killing enemy, turns off the locked on target
	public void UnlockFromEnemy(GameObject killedEnemy = null, bool forceUnlock = false) {
		///can unlock if the given enemy is the one currently locked on, or on a forceunlock
		if(curTarget && (killedEnemy == curTarget.gameObject )) {
			// Unlocks when the given object is the current target; every call shown here passes
			// null with forceUnlock, so the second branch does the work.
			lockedOnEnemy = false;
			curTarget = null;
			myCamController.SetIsLockedOn(lockedOnEnemy);
		}
		
		if(forceUnlock) {
			lockedOnEnemy = false;
			curTarget = null;
			myCamController.SetIsLockedOn(lockedOnEnemy);
		}
	}
	
	///Sets the attack damage each level.
	public void SetAttackDamage(int myLevel) {
		// Integer division: level 1 gives 2, levels 2 and 3 give 3, level 5 gives 4.
		attackDamage = 2 + (myLevel / 2);
	}
	
	void RippleWater() {
		if(isInWater) {
		}
	}
	
	/// <summary>
	/// Gravity and the constant force are switched off and vertical speed zeroed, so the creature
	/// floats; FixedUpdate's swim controls then move it up and down.
	/// </summary>
	public void EnterWater() {
		SimManager.instance.ShowDrinkButton(false);
		NGUITools.SetActive(waterControls, true);
	
		isSwimming = true;
		AudioSource.PlayClipAtPoint(splashSoundClip, myTransform.position);
		
		RippleWater();
		
		myRigidbody.useGravity = false;
		myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, 0f, myRigidbody.velocity.z);
		constantForce.enabled = false;
		animationBody.CrossFade(swimClipName, 0.5f);
		myCamController.SetSwimming(true);
		
		waterBubbleParticles.Play();
		splashParticles.Play();

		
		SimManager.instance.SetFamilyInWater();
		
		// Entering while running goes straight to fast swimming and stops the dust and splash
		// particles.
		if(isRunning) {
			animationBody.CrossFade(swimFastClipName, 0.5f);	

			runDustParticles.Stop();
			runWaterParticles.Stop();
			
		}
	}
	
	/// <summary>
	/// Restores gravity and the constant force, clears the swim directions, and shows the drink
	/// button again while the creature is still in a Water trigger.
	/// </summary>
	public void LeaveWater() {
		
		NGUITools.SetActive(waterControls, false);
	
		isSwimmingUp = false;
		isSwimmingDown = false;

		myRigidbody.useGravity = true;
		constantForce.enabled = true;
		
		RippleWater();
		isSwimming = false;
		myCamController.SetSwimming(false);
		
		waterBubbleParticles.Stop();
		
		SimManager.instance.SetFamilyOutOfWater();
		
		SimManager.instance.ShowDrinkButton(true);
	}
	
	public void SetSize(int myLevel) {
		curLevel = myLevel;
		// Scale rises by 1/80 per level: level 41 gives 1.5, and the cap of 1.8 is reached at
		// level 65.
		float myScale = Mathf.Clamp(1f + ((myLevel - 1) / 80f), 1f, 1.8f);
		
		// Overwrites the multiplier even while running, which drops the fivefold running speed
		// until Run or StopRunning is called again.
		forceMultiplier = 1f + Mathf.Clamp((myLevel - 1) / 100f, 0f, 1f);
		
		myTransform.localScale = new Vector3(myScale, myScale, myScale);
	}
}
