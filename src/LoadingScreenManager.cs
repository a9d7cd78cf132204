using UnityEngine;

/// <summary>
/// Loads a scene behind a loading screen.
/// </summary>
public class LoadingScreenManager : MonoSingleton<LoadingScreenManager>
{
    public void LoadScene(string sceneName, ELoadAnim anim, float delay = 0f)
    {
        throw new System.NotImplementedException();
    }
}
