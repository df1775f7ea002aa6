// Stand-in for the standard assets' SmoothLookAt script: turns its object toward the target each frame.
using UnityEngine;

public class SmoothLookAt : MonoBehaviour {
	public Transform target;
	public float damping = 6f;

	void Update() {
		if (target && target.position != transform.position) {
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(target.position - transform.position), damping * Time.deltaTime);
		}
	}
}
