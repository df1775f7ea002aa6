using UnityEngine;
using System.Collections;

public class AsynchLoadLevelHandler : MonoBehaviour
{

    [SerializeField]
    private int levelToLoadIndex; //Index set so I don't have to deal with typos

    private bool levelCanBeLoaded;

    private float completionPercentage;

    // Use this for initialization
    IEnumerator Start()
    {
        // The index refers to the scene list in the build settings.
        AsyncOperation async = Application.LoadLevelAsync(levelToLoadIndex);
        // Start stays suspended here until the level finishes loading.
        yield return async;
    }
}
