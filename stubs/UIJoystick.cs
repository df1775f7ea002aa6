// Stand-in for NGUI's UIJoystick: the stick's offset from its centre, set by touch (here by the host).
using UnityEngine;

public class UIJoystick : MonoBehaviour {
	public Vector2 position;
}
