/*
 * Launches a projectile on a fixed world-space velocity in Start. When it enters a Ground trigger,
 * it spawns the explosion prefab at its position and destroys itself.
 */
using UnityEngine;

public class FireballScript : MonoBehaviour {

	private float projectileSpeed = 25f;
	public int projectileDamage = 10;
	[SerializeField]
	private GameObject explosionPrefab;

	// Use this for initialization
	void Start () {
		// Set in world axes, so the flight path does not depend on the object's rotation.
		rigidbody.velocity = new Vector3(-15,-4,0);
		int curLevel = SimManager.instance.GetPlayerLevel ();
		// Each player level adds 20%, then the value is truncated: 10 at level 5 gives 20.
		projectileDamage = (int) (projectileDamage * (1 + ((float)curLevel / 5)));
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.tag == "Ground"){
			Instantiate(explosionPrefab,transform.position,Quaternion.identity);
			Destroy (gameObject);
		}
	}

	void DestroySelf(){
		// Same spawn-then-destroy sequence as a ground hit.
		Instantiate(explosionPrefab,transform.position,Quaternion.identity);
		Destroy (gameObject);
	}
}
