// Stand-in for the standard assets' SmoothFollow script: its object follows behind the target, looking at it.
using UnityEngine;

public class SmoothFollow : MonoBehaviour {
	public Transform target;
	public float distance = 10f;
	public float height = 5f;

	void Update() {
		if (target) {
			transform.position = target.position - target.forward * distance + Vector3.up * height;
			transform.rotation = Quaternion.LookRotation(target.position - transform.position);
		}
	}
}
