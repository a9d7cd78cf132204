using UnityEngine;

/// <summary>
/// The online room of a networked match.
/// </summary>
public class PhotonTurnbaseManager : MonoSingleton<PhotonTurnbaseManager>
{
    /// <summary>
    /// The current room, or null when not in a room.
    /// </summary>
    public object GetCurrentRoom()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Sends the event to the room.
    /// </summary>
    public void SendEvent(ISynchronizableEvent e)
    {
        throw new System.NotImplementedException();
    }
}
