/*
 * On Awake, moves an assigned particle system's renderer to the Foreground sorting layer and
 * applies sortingOrder; an assigned plain renderer only gets the order.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour {

  public int sortingOrder;

  [SerializeField]
  private ParticleSystem _particleSystem;
  [SerializeField]
  private Renderer _myRenderer;

  void Awake() {
    if (_particleSystem != null) {
      _particleSystem.renderer.sortingLayerName = "Foreground";
      _particleSystem.renderer.sortingOrder = sortingOrder;
    }
    if (_myRenderer != null) {
      _myRenderer.sortingOrder = sortingOrder;
    }
  }

}
