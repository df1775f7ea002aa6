// Stand-in for NGUI 2's UISlider: a HUD bar, of which the scripts set only the value.
using UnityEngine;

public class UISlider : MonoBehaviour {
	public float sliderValue = 1f;
}
