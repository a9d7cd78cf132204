using ExitGames.Client.Photon;

/// <summary>
/// Local half of a synchronisable event: its code, whether it was rebuilt from the network, and
/// its Hashtable form.
/// </summary>
public class EventSynchronizer : GameEvent
{
    protected EEventCode _code;

    private bool _networked;

    public EEventCode GetEventCode()
    {
        return _code;
    }

    /// <summary>
    /// True for an event rebuilt from a Hashtable received from the network.
    /// </summary>
    public bool IsNetworkedEvent()
    {
        return _networked;
    }

    public virtual Hashtable ParametersToHashtable()
    {
        return new Hashtable();
    }

    public virtual void HashtableToParameters(Hashtable hash)
    {
        _networked = true;
    }

    /// <summary>
    /// Hands the event to the Photon manager, which sends it to the room; an event that came
    /// from the network is not sent back out.
    /// </summary>
    public void RaiseNetworkEvent()
    {
        if (!_networked && MonoSingleton<PhotonTurnbaseManager>.Instance != null)
            MonoSingleton<PhotonTurnbaseManager>.Instance.SendEvent((ISynchronizableEvent)this);
    }
}
