/*
 * Entry points that load the camp, town or main menu through LoadingScreenManager with a slide
 * transition, set whether the camp session is local, or quit the application.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour {


    void OnEnable() {
        Events.Instance.AddListener<OnSceneWillLoadEvent>(HandleOnSceneWillLoad);
    }

    void OnDisable() {
        Events.Instance.RemoveListener<OnSceneWillLoadEvent>(HandleOnSceneWillLoad);
    }

    void HandleOnSceneWillLoad(OnSceneWillLoadEvent e) {
  
    }

    public void LoadCamp() {
        Game.Instance.LocalGame = false;
        MonoSingleton<LoadingScreenManager>.Instance.LoadScene(Scenes.CAMP, ELoadAnim.Slide);
    }

    public void LoadTown() {
        MonoSingleton<LoadingScreenManager>.Instance.LoadScene(Scenes.TOWN, ELoadAnim.Slide);
    }

    public void LoadMainMenu() {
        MonoSingleton<LoadingScreenManager>.Instance.LoadScene(Scenes.MAIN_MENU, ELoadAnim.Slide);
    }

    /// <summary>
    /// The order matters: LoadCamp sets LocalGame to false, and then it is set to true. Swapping
    /// the two lines would leave local mode with LocalGame false.
    /// </summary>
    public void LocalMode() {
        LoadCamp();
        Game.Instance.LocalGame = true;
    }

    public void QuitGame() {
        Application.Quit();
    }
}
