/*
 * Drives an idle wandering creature through timed Invoke loops. ChangeSpeed picks a speed state,
 * crossfades a matching animation and tweens moveSpeed through SetMoveSpeed with LeanTween.
 * TiltFish and TurnAround rotate it with iTween, but only while the state is not still. Update
 * translates the creature forward by moveSpeed every frame. Each loop schedules its own next call,
 * so the loops keep running until OnDisable or CancelAllInvokes cancels them, and Eaten stops them
 * before handing the object to SimManager half a second later.
 */
using UnityEngine;

public class EnemyIdleBehavior : MonoBehaviour {

	private enum Tilt {up, down, even};
	private enum Speed {still, slow, normal, fast};

	private Transform myTransform;
	private Rigidbody myRigidbody;
	/// <summary>
	/// ResetState moves the transform back to this point. Nothing in this file assigns it.
	/// </summary>
	public Vector3 initPosition;

	/// <summary>
	/// Forward travel in units per second, applied in Update. SetMoveSpeed tweens it and StopMoving
	/// sets it to zero.
	/// </summary>
	private float moveSpeed = 0.04f;
	private Tilt tiltState = Tilt.even;
	private Speed swimSpeed = Speed.normal;
	public Animation myAnimation;

	[SerializeField]
	private string[] idleAnimationNames;

	[SerializeField]
	private string walkAnimationName;

	[SerializeField]
	private string runAnimationName;

	/// <summary>
	/// Target speed for the normal state. The slow state tweens toward half of it, so a value of 1
	/// gives 0.5.
	/// </summary>
	[SerializeField]
	private float normalSpeed = 1;
	
	/// <summary>
	/// Seconds range for the tilt and speed-change delays. Turn delays use 10 to 15.
	/// </summary>
	private float minTiltTime = 2;
	private float maxTiltTime = 7;
	private float minTurnTime = 10;
	private float maxTurnTime = 15;
	
	// Use this for initialization
	void Start () {
		myTransform = transform;
		myRigidbody = rigidbody;

		Invoke("TiltFish",Random.Range(minTiltTime,maxTiltTime));
		Invoke("TurnAround",Random.Range(minTurnTime,maxTurnTime));
		// Runs at once, then keeps rescheduling itself.
		ChangeSpeed ();
		// Every half second this translates by moveSpeed * Time.deltaTime when the body is not
		// kinematic, adding to Update's own per-frame step.
		InvokeRepeating("ResetMoveSpeed",0.5f,0.5f);
	}

	void OnEnable(){
		// myTransform is still null on the first enable, which comes before Start, so scheduling
		// is left to Start. Later re-enables restart the loops that OnDisable cancelled.
		if(myTransform != null){
			// Clears the heading built up by earlier turns and tilts.
			myTransform.eulerAngles = Vector3.zero;
			
			Invoke("TiltFish",Random.Range(minTiltTime,maxTiltTime));
			Invoke("TurnAround",Random.Range(minTurnTime,maxTurnTime));
			
			ChangeSpeed ();
		}
	}

	void OnDisable(){
		swimSpeed = Speed.still;
		// Cancels pending speed tweens as well as every Invoke, so no loop survives the disable.
		LeanTween.cancel(gameObject);
		CancelInvoke ();
	}

	/// <summary>
	/// Unlike OnDisable, this leaves any running LeanTween speed tween alone.
	/// </summary>
	public void CancelAllInvokes(){
		swimSpeed = Speed.still;
		CancelInvoke();
	}

	/// <summary>
	/// The ResetMoveSpeed repeat keeps running until the object goes away.
	/// </summary>
	public void Eaten(){
		CancelInvoke("TiltFish");
		CancelInvoke("ChangeSpeed");
		CancelInvoke("TurnAround");
		Invoke("DestroySelf",0.5f);
	}

	void DestroySelf(){
		LeanTween.cancel (gameObject);
		SimManager.instance.ReturnDinosaur(gameObject);
	}

	public void TurnAround(){
		if(swimSpeed != Speed.still){
			// iTween RotateBy amounts are fractions of a full turn, so 0.5 gives a 180-degree turn
			// over one second.
			iTween.RotateBy(gameObject,iTween.Hash("y",0.5f,"islocal",true,"time",1f,"easetype","linear"));
		}
		Invoke("TurnAround",Random.Range(minTurnTime,maxTurnTime));
	}

	void ChangeSpeed(){
		// The integer Range excludes 10, so chance is 0 to 9: 0 to 1 gives normal (20%), 2 to 5
		// slow (40%), 6 to 9 still (40%).
		int chance = Random.Range (0,10);
		if(chance < 2){
			swimSpeed = Speed.normal;
		}else if (chance >= 2 && chance <= 5){
			swimSpeed = Speed.slow;
		}else{
			swimSpeed = Speed.still;
		}

		if(swimSpeed == Speed.still){
			StopMoving();
			myAnimation.CrossFade(idleAnimationNames[Random.Range(0,idleAnimationNames.Length)]);
		}else if(swimSpeed == Speed.slow){
			myAnimation.CrossFade(walkAnimationName);
			// Tweens from the current speed to half of normalSpeed over one second, calling
			// SetMoveSpeed on each step.
			LeanTween.value(gameObject,"SetMoveSpeed",moveSpeed,normalSpeed / 2,1);
		}else if (swimSpeed == Speed.normal){
			myAnimation.CrossFade(runAnimationName);
			LeanTween.value(gameObject,"SetMoveSpeed",moveSpeed,normalSpeed,1);
		}

		// A fast state would wait a third of the usual range, about 0.67 to 2.33 seconds.
		if(swimSpeed == Speed.fast){
			Invoke ("ChangeSpeed",Random.Range(minTiltTime / 3,maxTiltTime / 3));
		}else{
			Invoke ("ChangeSpeed",Random.Range(minTiltTime,maxTiltTime));
		}

	}

	void TiltFish(){
		if (swimSpeed != Speed.still) {
			if(Random.Range (0,2) == 0){
				// A tenth of a turn, 36 degrees, to the left or right at random.
				iTween.RotateBy(gameObject,iTween.Hash("y",0.1f,"islocal",true,"time",1f,"easetype","linear"));
			}else{
				iTween.RotateBy(gameObject,iTween.Hash("y",-0.1f,"islocal",true,"time",1f,"easetype","linear"));
			}
		}
		
		Invoke ("TiltFish",Random.Range(minTiltTime,maxTiltTime));
	}
	
	void FlipFishTilt(){
		iTween.RotateBy(gameObject,iTween.Hash("y",0.5f,"islocal",true,"time",1f,"easetype","linear"));
	}

	void ResetMoveSpeed(){
		if (!myRigidbody.isKinematic) {
			myTransform.Translate(0,0,moveSpeed * Time.deltaTime);
		}
	}

	void StopMoving(){
		moveSpeed = 0;
		swimSpeed = Speed.still;
		if (!myRigidbody.isKinematic) {
		}
	}

	void SetMoveSpeed(float newVal){
		moveSpeed = newVal;
		if (!myRigidbody.isKinematic) {
		}
	}

	void Update(){
		myTransform.Translate(0,0,moveSpeed * Time.deltaTime);
	}

	public void ResetState(){
		myTransform.position = initPosition;
	}
}
