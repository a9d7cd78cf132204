/*
 * Turns mouse input into game actions and keeps the hardware cursor skin in step with the button
 * state. Each frame, Update zooms the camera on scroll. On a left press it raycasts the 2D world:
 * a unit, or a tile holding a unit, raises OnUnitClickedEvent, an empty tile raises
 * OnTileClickedEvent, and a press on nothing clickable calls BackButton when the local side may
 * act. Right clicks also end in BackButton, and editor middle clicks go to the map editor.
 * FreezeGameClicks blocks left-click handling, either for a timed delay run by a coroutine or for
 * good once the match ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class cursor : MonoSingleton<cursor> {

    /// <summary>
    /// Indexed by the int value of ECursor, so it needs an entry at every index a used cursor state
    /// maps to, or SetCursor's argument lookup throws.
    /// </summary>
    public List<Texture2D> CursorSkins = new List<Texture2D>();
    private ECursor _cursorState;
    private ECursor _cursorClickState;
    /// <summary>
    /// Maps each idle skin to its pressed skin; SWORD maps to itself, so that skin stays the same
    /// while the button is held. A state missing from this map makes CursorClick(true) throw
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<ECursor, ECursor> CursorCorrespondance = new Dictionary<ECursor, ECursor>() {
        {ECursor.NORMAL, ECursor.CLICK},
        {ECursor.ITEM, ECursor.ITEMCLICK },
        {ECursor.SWORD, ECursor.SWORD }
    };

    private bool itemMode = false;
    public bool ItemMode {
        get {
            return itemMode;
        }
        set {
            itemMode = value;
        }
    }
    /// <summary>
    /// While true, Update skips all left-button handling, including the skin reset on release;
    /// right and middle clicks still run.
    /// </summary>
    public bool FreezeGameClicks {
        get; set;
    }

    public float ResetTime = 0.1f;
    /// <summary>
    /// Found in Start, so IsOnUIElement must not run before Start.
    /// </summary>
    private GraphicRaycaster raycaster;


    /// <summary>
    /// Set to the hit collider's object on a press and cleared on release.
    /// </summary>
    private GameObject _target = null;
    /// <summary>
    /// The running freeze coroutine, kept so a new freeze or the end of the match can stop it.
    /// </summary>
    private Coroutine _coroutine;

    /// <summary>
    /// Listeners live from OnEnable to OnDisable, so a disabled cursor ignores game end, turn end
    /// and right-click events.
    /// </summary>
    private void OnEnable() {
        Events.Instance.AddListener<OnGameFinishedEvent>(HandlePartyEndEvent);
        Events.Instance.AddListener<OnTeamHasFinishedTurnEvent>(HandleOnTeamHasFinishedTurnEvent);
        Events.Instance.AddListener<OnRightClickEvent>(HandleOnRightClickEvent);
    }

    private void OnDisable() {
        Events.Instance.RemoveListener<OnGameFinishedEvent>(HandlePartyEndEvent);
        Events.Instance.RemoveListener<OnTeamHasFinishedTurnEvent>(HandleOnTeamHasFinishedTurnEvent);
        Events.Instance.RemoveListener<OnRightClickEvent>(HandleOnRightClickEvent);
    }

    /// <summary>
    /// Runs the same back action as a local right click.
    /// </summary>
    void HandleOnRightClickEvent(OnRightClickEvent e) {
        RightClick();
    }

    void HandlePartyEndEvent(OnGameFinishedEvent e) {
        // After the match ends, no further left clicks reach the game, and a timed freeze still
        // running does not lift it.
        if (_coroutine != null) {
            StopCoroutine(_coroutine);
        }
        this.FreezeGameClicks = true;
    }

    /// <summary>
    /// Drops any item or sword skin when a team ends its turn.
    /// </summary>
    void HandleOnTeamHasFinishedTurnEvent(OnTeamHasFinishedTurnEvent e) {
        this.ChangeCursor(ECursor.NORMAL);
    }

    // Use this for initialization
    void Start() {
        ChangeCursor(ECursor.NORMAL);
        raycaster = GetComponentInParent<GraphicRaycaster>();
    }

    /// <summary>
    /// Picks the pressed skin through CursorCorrespondance on press and the idle skin of
    /// _cursorState on release; for example, state ITEM shows the ITEMCLICK skin while pressed and
    /// ITEM again on release.
    /// </summary>
    private void CursorClick(bool buttonDown) {
        Cursor.SetCursor(CursorSkins[buttonDown ? (int) CursorCorrespondance[_cursorState] : (int) _cursorState], Vector2.zero, CursorMode.Auto);
    }
    /// <summary>
    /// Records id as the state that later presses and releases start from; the hotspot is the
    /// image's top-left corner.
    /// </summary>
    public void ChangeCursor(ECursor id, bool permanent = false) {
        _cursorState = id;
        Cursor.SetCursor(CursorSkins[(int) id], Vector2.zero, CursorMode.Auto);
    }

    /// <summary>
    /// Stopping the running freeze makes the new delay count from now. For example, FreezeCursor(2)
    /// and then FreezeCursor(0.5) one second later unblock clicks at 1.5 s, not 2 s.
    /// </summary>
    public void FreezeCursor(float delay) {
        if(_coroutine != null) {
            StopCoroutine(_coroutine);
        }
        _coroutine = StartCoroutine(FreezeCursorForDuration(delay));
    }

    /// <summary>
    /// WaitForSeconds counts scaled game time, so the freeze lasts longer while time is slowed.
    /// </summary>
    private IEnumerator FreezeCursorForDuration(float delay) {
        FreezeGameClicks = true;
        yield return new WaitForSeconds(delay);
        FreezeGameClicks = false;
    }

    /// <summary>
    /// Raycasts only through this canvas's GraphicRaycaster and returns true if any hit object has
    /// a Button on itself or a parent.
    /// </summary>
    public bool IsOnUIElement() {

        PointerEventData pointerData = new PointerEventData(null);
        pointerData.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        raycaster.Raycast(pointerData, results);

        foreach(RaycastResult res in results) {
            if(res.gameObject.GetComponentInParent<Button>() != null) {
                return true;
            }
        }

        return false;
    }

    void Update() {

        // Each frame with vertical scroll calls ZoomIn with half the delta; one notch of +1 zooms
        // by 0.5. The null check skips zoom in scenes without a CameraController.
        Vector2 value = Input.mouseScrollDelta;

        if(value.y != 0) {
            if(MonoSingleton<CameraController>.Instance != null) {
                MonoSingleton<CameraController>.Instance.ZoomIn(Input.mouseScrollDelta.y / 2f, 0);
            }
        }

        // Press and release share one block, so a freeze blocks both.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0)) {

            if (!FreezeGameClicks) {

                // A zero direction makes the ray report the collider under the mouse point.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                // The release path runs before the UI check, so releasing over a button still
                // restores the idle skin.
                if(Input.GetMouseButtonUp(0)) {
                    CursorClick(false);
                    _target = null;
                }


                if (Input.GetMouseButtonDown(0)) {

                    // A press over a Button does nothing here, not even the pressed skin.
                    if (IsOnUIElement())
                        return;

                    CursorClick(true);

                    if (hit.collider != null) {
                        // The unit may sit on the collider or any ancestor, and a unit hit wins
                        // over any tile under it.
                        UnitBe target = hit.collider.GetComponentInParent<UnitBe>();
                        _target = hit.collider.gameObject;

                        if (target != null) {
                            Events.Instance.Raise(new OnUnitClickedEvent() { unit = target });
                        } else {
                            // The tile comes from the collider itself or, for radius overlays,
                            // from the RadiusTile's Tile reference.
                            TileBe tile = hit.collider.GetComponent<TileBe>();
                            if(tile == null) {
                                RadiusTile t = hit.collider.GetComponent<RadiusTile>();
                                if(t != null) {
                                    tile = t.Tile;
                                }
                            }
                            if (tile != null) {
                                // A tile with a unit on it raises a unit click instead of a tile
                                // click.
                                target = Singleton<Game>.Instance.GetUnit(tile.Position);
                                if (target != null) {
                                    Events.Instance.Raise(new OnUnitClickedEvent() { unit = target });
                                } else {
                                    Events.Instance.Raise(new OnTileClickedEvent() { tile = tile });
                                }
                            } else if (!Singleton<Game>.Instance.IsOnlineGame() || Singleton<Game>.Instance.PlayersConfig.GetLocalPlayerTeam() == Singleton<TurnbaseGameLogic>.Instance.TeamTurn) {
                                Singleton<TurnbaseGameLogic>.Instance.BackButton();
                            }
                        }
                    } else {
                        // Nothing in the world was hit: all UI raycasters are checked, and a hit
                        // tagged ClickableUI suppresses the back action.
                        PointerEventData eventData = new PointerEventData(EventSystem.current);
                        eventData.position = Input.mousePosition;
                        List<RaycastResult> raycastResults = new List<RaycastResult>();
                        EventSystem.current.RaycastAll(eventData, raycastResults);
                        bool overClickableUI = false;
                        foreach(RaycastResult result in raycastResults) {
                            if(result.gameObject.tag == "ClickableUI") {
                                overClickableUI = true;
                            }
                        }
                        if(!overClickableUI)
                            if (!Singleton<Game>.Instance.IsOnlineGame() || Singleton<Game>.Instance.PlayersConfig.GetLocalPlayerTeam() == Singleton<TurnbaseGameLogic>.Instance.TeamTurn) {
                                Singleton<TurnbaseGameLogic>.Instance.BackButton();
                            }
                    }
                }
            }
        }

        // Acts only when the player config at the TeamTurn index is Local; the event is raised on
        // the network, then the back action runs here.
        if (Input.GetMouseButtonDown(1) && Singleton<Game>.Instance.PlayersConfig.Players[(int) Singleton<TurnbaseGameLogic>.Instance.TeamTurn].Type == EPlayerConfigType.Local) {
            OnRightClickEvent ev = new OnRightClickEvent();
            ev.RaiseNetworkEvent();
            RightClick();
        }

        // Editor-only: the tile lookup mirrors the left-click one, but the cast with as leaves a
        // non-editor tile as null, and then nothing happens.
        if (Input.GetMouseButtonDown(2) && Application.isEditor) {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

            EditorTile editorTile = hit.collider != null ? hit.collider.GetComponent<EditorTile>() : null;
            if (editorTile == null && hit.collider != null) {
                RadiusTile t = hit.collider.GetComponent<RadiusTile>();
                if (t != null) {
                    editorTile = t.Tile as EditorTile;
                }
            }
            if(editorTile != null) {
                MonoSingleton<MapEditor>.Instance.Click(editorTile);
            }
        }
    }


    /// <summary>
    /// Every right-click path, local or received, ends in this one back action.
    /// </summary>
    private void RightClick() {
        Singleton<TurnbaseGameLogic>.Instance.BackButton();
    }


}
