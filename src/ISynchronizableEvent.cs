using ExitGames.Client.Photon;

/// <summary>
/// An event that can be sent over Photon as a Hashtable of its parameters.
/// </summary>
public interface ISynchronizableEvent
{
    Hashtable ParametersToHashtable();
    /// <summary>
    /// Must read back the keys ParametersToHashtable writes, so the receiver rebuilds the same
    /// event.
    /// </summary>
    void HashtableToParameters(Hashtable hash);

    /// <summary>
    /// Sends the event through the network engine
    /// </summary>
    void RaiseNetworkEvent();

    bool IsNetworkedEvent();
    EEventCode GetEventCode();
}

/// <summary>
/// Game codes stay below 200; Photon keeps 200 and up for its own use, which the later entries
/// mirror.
/// </summary>
public enum EEventCode
{
    Initialize = 1,
    OnUnitClick = 2,
    OnTileClick = 3,
    OnActionSelected = 4,
    OnEndTurn = 5,
    OnGameEnd = 6,
    OnRightClick = 7,
    OnItemClick = 8,
    OnItemPicked = 9,
    OnGameFinished = 10,
    OnSendMessage = 11,
    WebRpc = 219, /// <summary>(219) Result from webhook call to 3rd-party service.</summary>
    GetRegions = 220, //! <summary>(220) Used in Op GetRegions, to find the regions for this Photon Cloud Application. Clients can choose one and connect to it.</summary>
    GetLobbyStats = 221, //!< <summary>(221) Used to get the statistics from the connected master server.</summary>
    FindFriends = 222, //!< <summary>(222) Friends List</summary>
    JoinRandomGame = 225,
    JoinGame = 226,
    CreateGame = 227,
    LeaveLobby = 228,
    JoinLobby = 229,
    Authenticate = 230,
    ChangeGroups = 248, //!< <summary>(248) PeerCombined event with list of changed groups with low level event id player.</summary>
    GetProperties = 251,
    SetProperties = 252,
    RaiseEvent = 253,
    PlayerLeaves = 254,
    PlayerJoin = 255,
}

public enum ECloudScript
{
    CreateAccount,
    DeleteAccount,
    OnGameEnd,
    AfterLogin,
    CheckActive,
    GetGameVersion
}
