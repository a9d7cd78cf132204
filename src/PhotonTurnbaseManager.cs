using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// The online room of a networked match: sends the local synchronisable events and raises the
/// other player's ones, rebuilt and marked networked (in a match, on the online player's turn only).
/// </summary>
public class PhotonTurnbaseManager : MonoSingleton<PhotonTurnbaseManager>
{
    private Room _room;

    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
        // The statistics record the time of online matches.
        Events.Instance.AddListener<OnInitializeGameEvent>(TurnTimeText.HandleOnInitializeGame);
    }

    private void OnDestroy()
    {
        Events.Instance.RemoveListener<OnInitializeGameEvent>(TurnTimeText.HandleOnInitializeGame);
        LeaveRoom();
    }

    /// <summary>
    /// Queues for an online match in that room; the camp then leaves the match set up to it.
    /// </summary>
    public void JoinRoom(string name)
    {
        LeaveRoom();
        _room = Room.Join(name);
        _room.EventReceived += HandleOnEventReceived;
        GameModeManager.LookingForGame = true;
    }

    /// <summary>
    /// Leaves the room and the queue, so the camp sets a local match up again.
    /// </summary>
    public void LeaveRoom()
    {
        if (_room == null)
            return;
        _room.EventReceived -= HandleOnEventReceived;
        Room.Leave();
        _room = null;
        GameModeManager.LookingForGame = false;
        Events.Instance.Raise(new OnQueueLeftEvent());
    }

    /// <summary>
    /// The current room, or null when not in a room.
    /// </summary>
    public object GetCurrentRoom()
    {
        return _room;
    }

    /// <summary>
    /// Sends the event to the room.
    /// </summary>
    public void SendEvent(ISynchronizableEvent e)
    {
        if (_room != null)
            _room.RaiseEvent((byte)e.GetEventCode(), e.ParametersToHashtable());
    }

    private void HandleOnEventReceived(byte code, Hashtable content)
    {
        // In a match the other player acts only on its own turn.
        if (Singleton<Game>.Instance.Playing && Singleton<Game>.Instance.PlayersConfig.GetCurrentPlayer().Type != EPlayerConfigType.Online)
            return;
        GameEvent e;
        switch ((EEventCode)code)
        {
            case EEventCode.OnUnitClick: e = new OnUnitClickedEvent(content); break;
            case EEventCode.OnTileClick: e = new OnTileClickedEvent(content); break;
            case EEventCode.OnActionSelected: e = new OnActionSelectedEvent(content); break;
            case EEventCode.OnEndTurn: e = new OnEndTurnCallEvent(content); break;
            case EEventCode.OnRightClick: e = new OnRightClickEvent(content); break;
            case EEventCode.OnItemClick: e = new OnItemClickedEvent(content); break;
            case EEventCode.OnItemPicked: e = new OnItemPickedEvent(content); break;
            case EEventCode.OnGameFinished: e = new OnGameFinishedEvent(content); break;
            default: Debug.LogError("Unknown event code " + code); return;
        }
        Events.Instance.Raise(e);
    }
}
