/*
 * Places animals fetched from SimManager around this object when a collider tagged SpawnEnabler
 * enters its trigger. On exit each animal is sent back toward the spawner, and five seconds later
 * the list goes back to SimManager and is cleared. Re-entering before then cancels that pending
 * return.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProximityBarnSpawner : MonoBehaviour {

  private Transform myTransform;

  public bool isActive = false;
  public List<GameObject> myDinos = new List<GameObject>();

  // Use this for initialization
  void Start() {
    myTransform = transform;
  }

  private void ActivateSpawner() {
    if (!isActive) {
      isActive = true;
      myDinos = SimManager.instance.GetBarnAnimals();
      foreach (GameObject x in myDinos) {
        // Scatters each animal in an 8-by-8 square centred on the spawner, keeping the spawner's
        // height.
        x.transform.position = new Vector3(Random.Range(myTransform.position.x - 4, myTransform.position.x + 4),
          myTransform.position.y, Random.Range(myTransform.position.z - 4, myTransform.position.z + 4));
        x.transform.eulerAngles = new Vector3(0, Random.Range(0.0f, 360.0f), 0);
        // The idle anchor is the spawner's centre, not the animal's scattered spot.
        x.GetComponent<EnemyIdleBehavior>().initPosition = myTransform.position;
      }
    } else {
      CancelInvoke("DeactivateSpawner");
    }
  }

  private void DeactivateSpawner() {
    isActive = false;
    SimManager.instance.ReturnDinosaurs(myDinos);
    myDinos.Clear();
  }

  private void BeginDeactivation() {
    foreach (GameObject x in myDinos) {
      x.GetComponent<EnemyBehaviorController>().ReturnToBase(myTransform);
    }
    Invoke("DeactivateSpawner", 5.0f);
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
