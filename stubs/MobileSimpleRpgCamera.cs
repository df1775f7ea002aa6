// Stand-in for the Mobile Simple RPG Camera asset: the camera controller turns its target (the player) and
// keeps the camera's mode.
using UnityEngine;

public class MobileSimpleRpgCamera : MonoBehaviour {
	public Transform target;
	public bool isLockedOn;
	public bool isSwimming;

	public void ExternallyEditRotation(float degrees) {
		target.Rotate(0f, degrees, 0f);
	}

	public void SetIsLockedOn(bool lockedOn) {
		isLockedOn = lockedOn;
	}

	public void SetSwimming(bool swimming) {
		isSwimming = swimming;
	}
}
