/*
 * Loads the scene named AISceneName additively on Start, skipping the load when that scene is
 * already loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{

    public string AISceneName;

    // Use this for initialization
    void Start()
    {
        if (!SceneManager.GetSceneByName(AISceneName).isLoaded)
            SceneManager.LoadScene(AISceneName, LoadSceneMode.Additive);
    }
}
