/*
 * Steers a fish along the waypoint array that SimManager provides. Each physics step it faces the
 * current waypoint and pushes forward, and within 6 units it moves on to the next waypoint,
 * holding at the last one. OnEnable restarts from the first waypoint once Start has loaded the
 * track. A JumpCollider trigger gives the fish an upward impulse, and an AutoPooler trigger or
 * Eaten (after half a second) hands it back through SimManager.
 */
using UnityEngine;

public class FishScript : MonoBehaviour {

	private enum Tilt {up, down, even};
	private enum Speed {still, slow, normal, fast};

	private Transform myTransform;
	private Rigidbody myRigidbody;
	public Vector3 initPosition;

	[SerializeField]
	private Animation myAnimation;

	/// <summary>
	/// Loaded once by GetTrack. curWaypointIndex indexes into it, and myTrack_Waypoint holds the
	/// current target.
	/// </summary>
	private Transform[] fullTrack;
	private Transform myTrack_Waypoint;
	private int curWaypointIndex;
	/// <summary>
	/// Cached array length, so the last valid index is this value minus one.
	/// </summary>
	private int totalRaceWaypoints;

	private float moveSpeed = 0.04f;
	private Tilt tiltState = Tilt.even;
	private Speed swimSpeed = Speed.normal;

	[SerializeField]
	private float normalSpeed = 1;
	
	private float minTiltTime = 2;
	private float maxTiltTime = 7;
	private float minTurnTime = 10;
	private float maxTurnTime = 15;
	private float dragFactor = 0.8f;

	// Use this for initialization
	void Start () {
		myTransform = transform;
		myRigidbody = rigidbody;

		// Skips the fetch if the track is already loaded.
		if(fullTrack == null){
			GetTrack ();
		}
	}

	void OnEnable(){
		// This is null on the first enable, before Start, so Start's GetTrack picks the first
		// waypoint instead. Later enables rely on fullTrack already being loaded.
		if(myTransform != null){
			swimSpeed = Speed.normal;
			myTransform.eulerAngles = Vector3.zero;
			curWaypointIndex = 0;
			myTrack_Waypoint = fullTrack[curWaypointIndex];
		}
	}

	void OnDisable(){
		swimSpeed = Speed.still;
		CancelInvoke ();
	}

	public void CancelAllInvokes(){
		swimSpeed = Speed.still;
		CancelInvoke();
	}

	public void Eaten(){
		CancelInvoke("TiltFish");
		Invoke("DestroySelf",0.5f);
	}

	void DestroySelf(){
		LeanTween.cancel (gameObject);
		SimManager.instance.ReturnSnackFish(gameObject);
	}
	
	void TiltFish(){
		if(Random.Range (0,2) == 0){
			// LeanTween rotates to the current yaw plus or minus 5 degrees over one second.
			LeanTween.rotateY(gameObject,myTransform.eulerAngles.y + 5,1);
		}else{
			LeanTween.rotateY(gameObject,myTransform.eulerAngles.y - 5,1);
		}
		
		Invoke ("TiltFish",Random.Range(minTiltTime,maxTiltTime));
	}
	
	void FlipFishTilt(){

	}

	void ResetMoveSpeed(){
		if (!myRigidbody.isKinematic) {
			// Pushes along the fish's local forward axis.
			myRigidbody.AddRelativeForce(new Vector3(0,0,moveSpeed));
		}
	}

	void StopMoving(){
		moveSpeed = 0;
		if (!myRigidbody.isKinematic) {
			myRigidbody.AddRelativeForce(new Vector3(0,0,moveSpeed));
		}
	}

	void SetMoveSpeed(){
		moveSpeed = normalSpeed;
		if (!myRigidbody.isKinematic) {
			myRigidbody.AddRelativeForce(new Vector3(0,0,moveSpeed));
		}
	}

	public void ResetState(){
		myTransform.position = initPosition;
	}

	void FixedUpdate(){
		if (myTrack_Waypoint != null) {
			float dist = Vector3.Distance(myTransform.position,myTrack_Waypoint.position);
			if(dist > 6) {
				// Snaps straight to the target direction every physics step, with no smoothing.
				Quaternion rot = Quaternion.LookRotation(myTrack_Waypoint.position-myTransform.position);
				myTransform.rotation = rot;
				// Uses the default continuous force, scaled by normalSpeed, so velocity keeps
				// building while the fish is far from the waypoint.
				myRigidbody.AddForce(transform.forward*normalSpeed);
			}else{
				// The index clamps at the end. With 5 waypoints it stops at 4, and near that last
				// one the fish only keeps reassigning it without pushing.
				if(curWaypointIndex < totalRaceWaypoints - 1){
					curWaypointIndex ++;
				}
				myTrack_Waypoint = fullTrack[curWaypointIndex];
			}
		}
	}

	void GetTrack() {
		curWaypointIndex = 0;
		fullTrack = SimManager.instance.GetTrack();
		// Requires the track to contain at least one waypoint.
		myTrack_Waypoint = fullTrack[curWaypointIndex];
		totalRaceWaypoints = fullTrack.Length;
	}

	public void SetNewWaypoint(Transform newWaypoint){
		// Leaves curWaypointIndex unchanged, so on arrival the fish resumes at the next waypoint
		// in fullTrack.
		myTrack_Waypoint = newWaypoint;
	}

	void Jump(){
		// An instant upward change of momentum, so heavier bodies rise less.
		myRigidbody.AddForce (0,5,0,ForceMode.Impulse);
	}

	void PoolMe(){
		SimManager.instance.ReturnSnackFish(gameObject);
	}

	void OnTriggerEnter(Collider colObject) {
		if(colObject.tag == "JumpCollider"){
			Jump();
		}else if (colObject.tag == "AutoPooler"){
			PoolMe();
		}
	}
}
