/*
 * Keeps one instance alive as CanvasLayerController.obj and switches its Canvas between drawing
 * over everything and drawing through the main camera.
 */
using UnityEngine;

public class CanvasLayerController : MonoBehaviour {

	Canvas canvas;

    public static CanvasLayerController obj { get; private set; }

    void OnEnable()
    {
        Events.Instance.AddListener<OnSceneLoadedEvent>(HandleOnSceneLoaded);
    }

    void OnDisable()
    {
        Events.Instance.RemoveListener<OnSceneLoadedEvent>(HandleOnSceneLoaded);
    }

    void HandleOnSceneLoaded(OnSceneLoadedEvent e)
    {
        init();
    }

    void Awake()
    {
        // The first instance becomes obj; any later copy destroys its own GameObject.
        if (obj == null)
        {
            obj = this;
            init();
        }
        else if (obj != this)
        {
            Destroy(gameObject);
        }
    }


	// Use this for initialization
	void init (){
		// Runs again on each scene load so worldCamera follows the new main camera.
		canvas = GetComponent<Canvas>();
		canvas.worldCamera = Camera.main;
    }

	public void bringFront() {
		canvas.renderMode = RenderMode.ScreenSpaceOverlay;
	}

	public void sendBack() {
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		// Places the canvas one unit in front of worldCamera, so scene objects closer to the
		// camera can cover it.
		canvas.planeDistance = 1;
	}
}
