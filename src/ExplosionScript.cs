/*
 * Deals level-scaled damage to anything tagged Enemy or Player that enters this trigger.
 */
using UnityEngine;

public class ExplosionScript : MonoBehaviour {

	[SerializeField]
	private int projectileDamage = 5;

	// Use this for initialization
	void Start () {
		int curLevel = SimManager.instance.GetPlayerLevel ();
		// Each player level adds 20% to the damage, and the cast truncates: base 5 at level 5
		// gives 5 * 2 = 10.
		projectileDamage = (int) (projectileDamage * (1 + ((float)curLevel / 5)));
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.tag == "Enemy"){
			EnemyAggressiveScript enemyScript = col.GetComponent<EnemyAggressiveScript>();
			// Already-dead enemies are skipped so they take no further bites.
			if(!enemyScript.dead){
				enemyScript.Bitten(projectileDamage,false,false);
			}
		}else if (col.gameObject.tag == "Player"){
			col.GetComponent<PlayerController>().HurtPlayer(projectileDamage);
		}
	}
}
