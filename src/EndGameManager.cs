/*
 * Keeps a soul count per team and ends the match when a team reaches the configured soul shard
 * count. The counts are sized to the number of ETeam values and cleared on every scene load. When
 * a team hits the threshold inside a Photon room, match statistics are recorded first. EndGame
 * then stops play, reports online results to a PlayFab cloud script, and raises the game-finished
 * event, also sending it over the network in online games.
 */
using PlayFab;
using ExitGames.Client.Photon;
using PlayFab.ClientModels;
using UnityEngine;

public class EndGameManager : Singleton<EndGameManager>
{

    public int[] Souls;

    public bool GameEnded = false;

    protected override void Init()
    {
        base.Init();
        // One counter per ETeam value, indexed by the enum's integer value.
        Souls = new int[System.Enum.GetValues(typeof(ETeam)).Length];
        Events.Instance.AddListener<OnSceneLoadedEvent>(HandleOnSceneLoaded);
    }

    void HandleOnSceneLoaded(OnSceneLoadedEvent e)
    {
        Souls = new int[System.Enum.GetValues(typeof(ETeam)).Length];
    }

    public void SetSouls(ETeam teamID, int value)
    {
        Souls[(int)teamID] = value;
        // With a threshold of 5, any value of 5 or more calls FindWinner on every call; EndGame's
        // Playing check keeps the match from ending twice.
        if (Souls[(int)teamID] >= Singleton<GameConfiguration>.Instance.SoulShards)
        {
            FindWinner(teamID);
        }
    }

    public void AddSouls(ETeam teamID, int value)
    {

        Souls[(int)teamID] += value;
        if (Souls[(int)teamID] >= Singleton<GameConfiguration>.Instance.SoulShards)
        {
            FindWinner(teamID);
        }
    }

    void FindWinner(ETeam teamID)
    {
        bool local;
        // The win counts as local when the winning team is played on this machine; this picks win
        // or loss for the statistics.
        if (Singleton<Game>.Instance.PlayersConfig.Players[(int)teamID].Type == EPlayerConfigType.Local)
        {
            local = true;
        }
        else
        {
            local = false;
        }

        Debug.LogError("WINNER IS " + teamID);

        if (PhotonTurnbaseManager.Instance.GetCurrentRoom() != null)
        {
            // Both the blue and red team setups are recorded for the match before the result.
            var team = ETeam.Blue;
            Singleton<StatisticsManager>.Instance.SetMatchTeam(Singleton<Game>.Instance.PlayersConfig.Players[(int)team].Type == EPlayerConfigType.Local, Singleton<Game>.Instance.PlayersConfig.Players[(int)team], team);
            team = ETeam.Red;
            Singleton<StatisticsManager>.Instance.SetMatchTeam(Singleton<Game>.Instance.PlayersConfig.Players[(int)team].Type == EPlayerConfigType.Local, Singleton<Game>.Instance.PlayersConfig.Players[(int)team], team);
            Singleton<StatisticsManager>.Instance.AddMatchValue("Match Result", local ? "Win By Kills" : "Loose");
            Singleton<StatisticsManager>.Instance.AddMatchValue("Time", TurnTimeText.MatchTime());
            Singleton<StatisticsManager>.Instance.AddValue(local ? "Win By Kills" : "Loose", 1);
        }
        EndGame(teamID);
    }

    public void EndGame(ETeam teamID)
    {
        // Clearing Playing makes later calls do nothing once the game has ended.
        if (Singleton<Game>.Instance.Playing)
        {
            Singleton<Game>.Instance.Playing = false;
            if (Singleton<Game>.Instance.IsOnlineGame())

            {
                bool local;
                if (Singleton<Game>.Instance.PlayersConfig.Players[(int)teamID].Type == EPlayerConfigType.Local)
                {
                    local = true;
                }
                else
                {
                    local = false;
                }
                // The cloud script receives only whether the winning team is local; the result is
                // just logged.
                MonoSingleton<PlayFabManager>.Instance.SendCloudScript(ECloudScript.OnGameEnd, new CloudScriptArgument<bool>(local),
                    result =>
                    {
                        Debug.Log(PlayFab.SimpleJson.SerializeObject(result));
                        Debug.Log(PlayFab.SimpleJson.SerializeObject(result.FunctionResult));

                    }
                );
            }

            OnGameFinishedEvent e = new OnGameFinishedEvent();
            e.winningTeam = teamID;
            if (Singleton<Game>.Instance.IsOnlineGame())
            {
                // Online, the event is also sent to the other side before being raised locally.
                e.RaiseNetworkEvent();
            }
            Events.Instance.Raise(e);
            Events.Instance.Raise(new OnActionPanelOffEvent());
        }
    }
}
