using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene behind a loading screen. Kept across scene loads.
/// </summary>
public class LoadingScreenManager : MonoSingleton<LoadingScreenManager>
{
    protected override void Init()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Raises OnSceneWillLoadEvent, loads the scene after the delay in game time (at once for no
    /// delay), then raises OnSceneLoadedEvent.
    /// </summary>
    public void LoadScene(string sceneName, ELoadAnim anim, float delay = 0f)
    {
        Events.Instance.Raise(new OnSceneWillLoadEvent());
        if (delay > 0f)
            StartCoroutine(LoadAfter(sceneName, delay));
        else
            Load(sceneName);
    }

    private IEnumerator LoadAfter(string sceneName, float delay)
    {
        yield return new WaitForSeconds(delay);
        Load(sceneName);
    }

    private void Load(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
        Events.Instance.Raise(new OnSceneLoadedEvent());
    }
}
