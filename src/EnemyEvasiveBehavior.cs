using UnityEngine;

public class EnemyEvasiveBehavior : MonoBehaviour {
	
	public Animation myAnimation;
	private Transform myTransform;
	[SerializeField]
	private string runClipName;
	[SerializeField]
	private float moveSpeed = 5f;
	
	void OnEnable ()
	{
		myTransform = transform;
		// With the player ahead, within 90 degrees of its facing, it turns around; else it keeps on.
		if (Vector3.Angle(myTransform.forward, SimManager.instance.curPlayer.transform.position - myTransform.position) < 90f)
		{
			// Turns around, 160 to 210 degrees, before running for 10 s.
			myTransform.Rotate(new Vector3(0f, Random.Range(160f, 210f), 0f));
		}
		else
		{
			myTransform.Rotate(new Vector3(0f, Random.Range(-30f, 30f), 0f));
		}
		myAnimation.CrossFade(runClipName, 0.5f);
		Invoke("ReturnToIdle", 10f);
	}
	
	public void Spooked ()
	{
		if (!enabled)
		{
			enabled = true;
		}
		myTransform.Rotate(new Vector3(0f, Random.Range(-90f, 90f), 0f));
		myAnimation.CrossFade(runClipName, 0.5f);
		CancelInvoke("ReturnToIdle");
		Invoke("ReturnToIdle", 10f);
	}
	
	void Update () {
		myTransform.Translate(0f, 0f, moveSpeed * Time.deltaTime);
	}
	
	void ReturnToIdle ()
	{
		GetComponent<EnemyIdleBehavior>().enabled = true;
		GetComponent<EnemyEvasiveBehavior>().enabled = false;
	}
	
	void OnDisable ()
	{
		// Stops the pending ReturnToIdle so it cannot re-enable idle after another behaviour has
		// taken over.
		CancelInvoke();
	}
}
