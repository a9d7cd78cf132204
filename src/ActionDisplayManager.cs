/*
 * Plays back queued tiles of interest after a team finishes its turn. After a delay it zooms the
 * camera in and takes the tiles in queue order, locking the UI, moving the camera, raising an
 * action event and activating each one. It then zooms out and recenters on the team whose turn it
 * is. Each action event it receives dims the map light through its animator and schedules the
 * light to return after the event's time plus half a second, so a run of events keeps it dimmed
 * until the last one expires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActionDisplayManager : MonoSingleton<ActionDisplayManager>
{

    public Queue<ATileOfInterest> TileQueue = new Queue<ATileOfInterest>();

    private Animator _blackCacheAnimator;
    private Animator _lightAnimator;

    bool _dequeueing = false;

    protected override void Init()
    {
        base.Init();
        _blackCacheAnimator = GetComponentInChildren<Animator>();
    }

    #region Events

    void OnEnable()
    {
        Events.Instance.AddListener<OnActionEvent>(HandleOnUnitAction);
        Events.Instance.AddListener<OnTeamHasFinishedTurnEvent>(HandleOnTeamHasFinishedTurn);
        Events.Instance.AddListener<OnMapVisualReadyEvent>(HandleOnMapVisualReady);
    }

    void OnDisable()
    {
        Events.Instance.RemoveListener<OnActionEvent>(HandleOnUnitAction);
        Events.Instance.RemoveListener<OnTeamHasFinishedTurnEvent>(HandleOnTeamHasFinishedTurn);
        Events.Instance.RemoveListener<OnMapVisualReadyEvent>(HandleOnMapVisualReady);
    }

    void HandleOnTeamHasFinishedTurn(OnTeamHasFinishedTurnEvent e)
    {
        // Playback waits for the UI end-turn cooldown plus one second, then tiles are spaced half
        // a second apart.
        StartCoroutine(DequeueTiles(UIManager.Instance.EndTurnCooldown + 1.0f, 0.5f));
    }

    void HandleOnMapVisualReady(OnMapVisualReadyEvent e)
    {
        // This is the only place _lightAnimator is assigned, so Show and Hide need this event to
        // have arrived before any action event.
        _lightAnimator = e.MapVisual.Light.GetComponent<Animator>();
    }

    IEnumerator DequeueTiles(float delay = 0, float spacing = 0)
    {
        UIManager.Instance.Lock(delay);
        yield return new WaitForSeconds(delay);

        if (TileQueue.Count > 0)
        {
            CameraController.Instance.ZoomIn(1.0f); // Zoomer la camera si elle n'est pas déjà zoomé

            while (TileQueue.Count > 0)
            {
                ATileOfInterest tile = TileQueue.Dequeue();

                UIManager.Instance.Lock(tile.Time + spacing);
                CameraController.Instance.Move(tile.Position, tile.Time, 0.0f, true);
                // The last tile adds no spacing to the event time, so the light's hide timer ends
                // with that tile.
                Events.Instance.Raise(new OnActionEvent()
                {
                    Time = tile.Time + (TileQueue.Count == 0 ? 0 : spacing)
                });
                tile.Activate();
                // Example with spacing 0.5: a tile with Time 2 waits 2.5 seconds whether other
                // tiles remain or it is the last, since the last one adds a fixed 0.5.
                yield return new WaitForSeconds(tile.Time + (TileQueue.Count == 0 ? 0.5f : spacing));
            }

            UIManager.Instance.Lock(spacing);
            CameraController.Instance.ZoomOut(1.0f); // Dezoomer la camera
            CameraController.Instance.CenterCameraOnTeam(Singleton<TurnbaseGameLogic>.Instance.TeamTurn, 0.0f, true);
        }
    }
    #endregion

    void HandleOnUnitAction(OnActionEvent e)
    {
        Show();

        // Cancelling first restarts the hide timer when events overlap instead of stacking hides;
        // for example, an event with Time 1 hides the light 1.5 seconds later.
        CancelInvoke("Hide");
        Invoke("Hide", e.Time + 0.5f);
    }

    public void SetBlackCache(bool active)
    {
        // The animator flag is the inverse of the argument: passing true sets Faded to false.
        _blackCacheAnimator.SetBool("Faded", !active);
    }

    void Show()
    {
        _lightAnimator.SetBool("Faded", true);
    }

    void Hide()
    {
        _lightAnimator.SetBool("Faded", false);
    }

}
