/*
 * Scatters fish around this object on a repeating timer. One to three seconds after Start, and
 * after each later batch, it takes fish from SimManager.instance.GetSnackFish and places them
 * within six units on x and z at the spawner's height. Each pass reschedules itself through
 * Invoke, so this code gives the loop no end condition.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConstantEnemySpawner : MonoBehaviour
{
    private Transform myTransform;

    [SerializeField]
    private SpawnerType mySpawnType;

    [SerializeField]
    private int maxFishToSpawn = 10;

    public enum SpawnerType
    {
        fish
    };

    // Use this for initialization
    void Start()
    {
        myTransform = transform;
        Invoke("SpawnAnimals", Random.Range(1f, 3f));

    }

    void SpawnAnimals()
    {
        List<GameObject> allSpawnedFish = new List<GameObject>();

        if(mySpawnType == SpawnerType.fish)
        {
            // The integer Random.Range excludes its maximum, so with the default of 10 this asks
            // for 5 to 9 fish.
            allSpawnedFish = SimManager.instance.GetSnackFish(Random.Range(maxFishToSpawn / 2, maxFishToSpawn));
        }

        //Want to determine the position to move it to first
        float radiusFromSpawner = 6.0f;

        foreach (GameObject item in allSpawnedFish)
        {
            if (mySpawnType == SpawnerType.fish)
            {
                item.transform.position = new Vector3(Random.Range(myTransform.position.x - radiusFromSpawner, myTransform.position.x + radiusFromSpawner), myTransform.position.y, Random.Range(myTransform.position.z - radiusFromSpawner, myTransform.position.z + radiusFromSpawner));
            }
            item.transform.eulerAngles = new Vector3(0, 0, 0);
        }

        Invoke("SpawnAnimals", Random.Range(1f, 3f));
    }
}
