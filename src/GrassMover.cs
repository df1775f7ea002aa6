/*
 * Asks SimManager to place this grass once at Start, and again each time a FaunaMover collider
 * leaves its trigger.
 */
using UnityEngine;

public class GrassMover : MonoBehaviour {

	[SerializeField]
	private Renderer myRenderer;

	// Use this for initialization
	void Start () {
		SimManager.instance.InitialRepositionGrass(gameObject);
	}
	
	void OnTriggerExit(Collider colObj) {
		if (colObj.tag == "FaunaMover") {
			// Passes the renderer along with the object.
			SimManager.instance.RepositionGrass(gameObject,myRenderer);
		}
	}
}
