// Stand-in for NGUI's UIFollowTarget: keeps its HUD object on the target while it is on.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour {
	public Transform target;

	void Update() {
		if (target) {
			transform.position = target.position;
		}
	}
}
