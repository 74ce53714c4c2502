using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the game's scenes by name and remembers the current and the previous one.
/// </summary>
public static class UnitySceneManager
{
    public static readonly string MenuSceneName = "menu";

    public static readonly string GameSceneName = "game";

    public static event Action<string> LoadSceneStarted;

    public static event Action<string> LoadSceneFinished;

    private static string previousSceneName;

    static UnitySceneManager()
    {
        CurrentSceneName = SceneManager.GetActiveScene().name;
        SceneManager.sceneLoaded += HandleSceneLoaded;
    }

    public static string CurrentSceneName { get; private set; }

    public static bool CurrentSceneEquals(string sceneName)
    {
        return CurrentSceneName == sceneName;
    }

    public static bool PreviousSceneEquals(string sceneName)
    {
        return previousSceneName == sceneName;
    }

    /// <summary>
    /// LoadSceneStarted is raised while the old scene is still current; LoadSceneFinished once the
    /// new one is built.
    /// </summary>
    public static void LoadUnityScene(string sceneName)
    {
        if (LoadSceneStarted != null)
        {
            LoadSceneStarted(sceneName);
        }
        SceneManager.LoadScene(sceneName);
    }

    private static void HandleSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        previousSceneName = CurrentSceneName;
        CurrentSceneName = scene.name;
        if (LoadSceneFinished != null)
        {
            LoadSceneFinished(scene.name);
        }
    }
}
