/// <summary>
/// A call to end the current team's turn; it carries no parameters.
/// </summary>
public class OnEndTurnCallEvent : EventSynchronizer, ISynchronizableEvent {

    public OnEndTurnCallEvent() {
        _code = EEventCode.OnEndTurn;
    }

    public OnEndTurnCallEvent(ExitGames.Client.Photon.Hashtable hash) {
        _code = EEventCode.OnEndTurn;
        this.HashtableToParameters(hash);
    }
}
