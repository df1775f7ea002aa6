/*
 * Scrolls the main texture each frame by subtracting both offset speeds, so speed depends on frame
 * rate.
 */
using UnityEngine;

public class RunTexture : MonoBehaviour {

  void Start () {
  }

  public float offsetSpeed;
  public float offsetSpeedX;

  void Update() {
    renderer.material.mainTextureOffset -= new Vector2(offsetSpeedX, offsetSpeed);
  }
}
