/*
 * Spins the object around Y by rotationSpeed degrees every physics step, tied to the fixed
 * timestep.
 */
using UnityEngine;

public class RotateConstantly : MonoBehaviour {

  private Transform myTransform;

  [SerializeField]
  private float rotationSpeed;

  // Use this for initialization
  void Start() {
    myTransform = transform;
  }

  void FixedUpdate() {
    myTransform.Rotate(0, rotationSpeed, 0);
  }
}
