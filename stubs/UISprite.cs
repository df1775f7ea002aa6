// Stand-in for NGUI's UISprite: a HUD sprite, of which the scripts set only the fill amount.
using UnityEngine;

public class UISprite : MonoBehaviour {
	public float fillAmount = 1f;
}
