/*
 * Spawns a pool of fish, animals or underwater creatures from SimManager around this object, plus
 * an optional boss, when a SpawnEnabler collider enters its trigger. Leaving the trigger starts a
 * staged teardown: BeginDeactivation and DeactivateSpawner keep rescheduling each other while any
 * spawned enemy reports itself active. Only when none are active is the pool returned, the list
 * cleared and the boss hidden. Re-entering cancels both pending stages, so the current creatures
 * stay.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProximityEnemySpawner : MonoBehaviour {

  /// <summary>
  /// Selects which SimManager pool is drawn from; spider uses GetUnderwaterAnimal and is returned
  /// through ReturnDinosaurs.
  /// </summary>
  public enum SpawnerType { fish, animal, spider }

  private Transform myTransform;

  public bool isActive = false;
  public List<GameObject> myDinos = new List<GameObject>();
  
  [SerializeField]
  private GameObject bossPrefab;
  /// <summary>
  /// Created from bossPrefab on the first activation, then reused by toggling it active.
  /// </summary>
  private GameObject myBoss = null;

  [SerializeField]
  private bool spawnBoss = false;

  [SerializeField]
  private SpawnerType mySpawnType = SpawnerType.animal;

  [SerializeField]
  private int maxFishToSpawn = 10;

  // Use this for initialization
  void Start() {
    myTransform = transform;
  }

  private void ActivateSpawner() {
    if (!isActive) {
      isActive = true;
      if (mySpawnType == SpawnerType.animal) {
        myDinos = SimManager.instance.GetDinosaurs();
      } else if (mySpawnType == SpawnerType.fish) {
        // The int overload of Random.Range excludes its upper bound, so with maxFishToSpawn 10
        // this requests 5 to 9 fish.
        myDinos = SimManager.instance.GetSnackFish(Random.Range(maxFishToSpawn/2, maxFishToSpawn));
      } else {
        myDinos = SimManager.instance.GetUnderwaterAnimal();
      }

      // Half-width of the scatter square, giving 6 by 6 units; animals also vary in height by up
      // to one unit.
      float spawnDist = 3;
      foreach (GameObject x in myDinos) {
        if (mySpawnType == SpawnerType.animal) {
          x.transform.position = new Vector3(Random.Range(myTransform.position.x - spawnDist, myTransform.position.x + spawnDist),
            Random.Range(myTransform.position.y - 1, myTransform.position.y + 1), 
            Random.Range(myTransform.position.z - spawnDist, myTransform.position.z + spawnDist));
          x.GetComponent<EnemyIdleBehavior>().initPosition = myTransform.position;
        } else if (mySpawnType == SpawnerType.fish) {
          x.transform.position = new Vector3(Random.Range(myTransform.position.x - spawnDist, myTransform.position.x + spawnDist),
            myTransform.position.y, 
            Random.Range(myTransform.position.z - spawnDist, myTransform.position.z + spawnDist));
        } else {
          // With equal bounds Random.Range returns that value, so these creatures sit exactly on
          // the spawner.
          x.transform.position = new Vector3(Random.Range(myTransform.position.x, myTransform.position.x),
            myTransform.position.y,
            Random.Range(myTransform.position.z, myTransform.position.z));
          x.GetComponent<EnemyIdleBehavior>().initPosition = myTransform.position;
        }
        x.transform.eulerAngles = new Vector3(0, Random.Range(0.0f, 360.0f), 0);
      }

      if (spawnBoss) {
        if (myBoss == null) {
          myBoss = (GameObject)Instantiate(bossPrefab, myTransform.position, Quaternion.identity);
          // Rescaled to the current player level on every activation, including reuse.
          myBoss.GetComponent<EnemyAggressiveScript>().UpdateStatsForLevel(SimManager.instance.GetPlayerLevel());
        } else {
          myBoss.SetActive(true);
          myBoss.transform.position = myTransform.position;
          myBoss.GetComponent<EnemyAggressiveScript>().UpdateStatsForLevel(SimManager.instance.GetPlayerLevel());
        }
      }
    } else {
      CancelInvoke("BeginDeactivation");
      CancelInvoke("DeactivateSpawner");
    }
  }

  private void DeactivateSpawner() {
    bool abort = false;
    foreach (GameObject x in myDinos) {
      // Enemies without an EnemyBehaviorController, such as fish lacking one, never block
      // teardown.
      if (x.GetComponent<EnemyBehaviorController>() != null && x.GetComponent<EnemyBehaviorController>().CheckIsActive()) {
        abort = true;
      } 
    }
    // If the spawner is already inactive or an enemy is still engaged, the else branch reschedules
    // BeginDeactivation one second later.
    if (isActive && !abort) {
      isActive = false;
      if (mySpawnType == SpawnerType.animal) {
        SimManager.instance.ReturnDinosaurs(myDinos);
      } else if (mySpawnType == SpawnerType.fish) {
        // Fish go back one at a time, unlike the list-based return of the other types.
        foreach (GameObject x in myDinos) {
          SimManager.instance.ReturnSnackFish(x);
        }
      } else {
        SimManager.instance.ReturnDinosaurs(myDinos);
      }
      myDinos.Clear();
      if (spawnBoss && myBoss != null) {
        // Reset to idle before hiding so the next activation starts it fresh.
        myBoss.GetComponent<EnemyAggressiveScript>().ReturnToIdle();
        myBoss.SetActive(false);
      }
    } else {
      CancelInvoke("BeginDeactivation");
      CancelInvoke("DeactivateSpawner");
      Invoke("BeginDeactivation", 1f);
    }
  }

  private void BeginDeactivation() {
    bool abort = false;
    foreach (GameObject x in myDinos) {
      if (x.GetComponent<EnemyBehaviorController>() != null && x.GetComponent<EnemyBehaviorController>().CheckIsActive()) {
        abort = true;
      } 
    }
    if (abort) {
      // While an enemy is engaged this polls every ten seconds; otherwise teardown runs ten
      // seconds later.
      Invoke("BeginDeactivation", 10.0f);
    } else {
      Invoke("DeactivateSpawner", 10.0f);
    }
  }

  void OnTriggerEnter(Collider colObj) {
    if (colObj.tag == "SpawnEnabler") {
      ActivateSpawner();
    }
  }

  void OnTriggerExit(Collider colObj) {
    if (colObj.tag == "SpawnEnabler") {
      BeginDeactivation();
    }
  }
}
