using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One persistent instance survives scene loads.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    private const string LoadSceneName = "level_scene";
    public bool levelloading = false;
    /// <summary>
    /// Singleton
    /// </summary>
    public static SceneLoader Instance { get; private set; }

    private void Awake()
    {
        // A second copy stays alive but does not replace Instance.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Loads the level scene.
    /// </summary>
    public void LoadScene()
    {
        levelloading = true;
        // LoadScene finishes loading on the next frame, so LevelSelect only waits until the new
        // scene is active and loaded.
        SceneManager.LoadScene(LoadSceneName);

        StartCoroutine(LevelSelect());
    }

    IEnumerator LoadNewScene()
    {

        // Start an asynchronous operation to load the scene that was passed to the LoadNewScene coroutine.
        AsyncOperation async = SceneManager.LoadSceneAsync("scene");

        // While the asynchronous operation to load the new scene is not yet complete, continue waiting until it's done.
        while (!async.isDone)
        {
            yield return null;
        }
    }

    IEnumerator LevelSelect()
    {
        // Keeps waiting until the active scene is the level scene and fully loaded.
        while ((SceneManager.GetActiveScene().name != LoadSceneName) || (!SceneManager.GetActiveScene().isLoaded))
        {
            yield return new WaitForEndOfFrame();
        }
        levelloading = false;
    }

}
