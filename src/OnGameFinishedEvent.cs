/// <summary>
/// The end of the match with its winner; crosses the network as the winning team's number.
/// </summary>
public class OnGameFinishedEvent : EventSynchronizer, ISynchronizableEvent {

    public ETeam winningTeam;

    public OnGameFinishedEvent() {
        _code = EEventCode.OnGameFinished;
    }

    public OnGameFinishedEvent(ExitGames.Client.Photon.Hashtable hash) {
        _code = EEventCode.OnGameFinished;
        this.HashtableToParameters(hash);
    }

    public override void HashtableToParameters(ExitGames.Client.Photon.Hashtable hash) {
        base.HashtableToParameters(hash);
        winningTeam = (ETeam) (int) hash["Team"];
    }

    public override ExitGames.Client.Photon.Hashtable ParametersToHashtable() {
        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
        hash["Team"] = (int) winningTeam;
        return hash;
    }
}
