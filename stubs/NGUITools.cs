// Stand-in for NGUI's NGUITools: only SetActive, which shows or hides a HUD object.
using UnityEngine;

public static class NGUITools {
	public static void SetActive(GameObject go, bool state) {
		go.SetActive(state);
	}
}
