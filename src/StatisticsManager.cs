/*
 * Tracks two kinds of statistics: running integer totals in Stats, pushed to PlayFab while
 * connected, and per-match values in MatchStats, sent as a Unity Analytics "MatchEnd" event for
 * online games. A game-finished event raised on this side sends both, then starts a fresh
 * MatchStats. Stats is also pushed on quit, and PlayFab statistics are fetched after each
 * successful login.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class StatisticsManager : Singleton<StatisticsManager> {

    public const string MercenaryDeath = "Mercenary Death";
    public const string MercenaryKill = "Mercenary Kill";
    public const string WinByForfeit = "Win By Forfeit";
    public const string WinByKills = "Win By Kills";
    public const string MatchResult = "Match Result";
    public const string Forfeit = "Forfeit";
    public const string Loose = "Loose";

    public Dictionary<string, int> Stats = new Dictionary<string, int>();
    public Dictionary<string, object> MatchStats = new Dictionary<string, object>();



    public void Update() {
        // While not connected nothing is sent, and the totals stay in Stats for a later push.
        if (MonoSingleton<PlayFabManager>.Instance.Connected) {
            MonoSingleton<PlayFabManager>.Instance.UpdateStatistics(Stats);
        }
    }

    public void UpdateMatch() {
        if (Singleton<Game>.Instance.IsOnlineGame()) {
            Analytics.CustomEvent("MatchEnd", MatchStats);
        }

    }


    protected override void Init() {
        base.Init();
        Events.Instance.AddListener<OnGameFinishedEvent>(HandleOnGameFinished);
        Events.Instance.AddListener<OnLoginSuccessEvent>(HandleOnLoginSuccess);
    }

    /// <summary>
    /// Uses Add, so calling it twice for the same side in one match throws. The local side is
    /// stored under MercenaryKill and the other under MercenaryDeath, each with Souls at teamID.
    /// </summary>
    public void SetMatchTeam(bool isLocalPlayer, PlayerConfig playerConfig, ETeam teamID) {
        if(playerConfig.Team != null)
            MatchStats.Add(isLocalPlayer ? "Team composition" : "Enemy Team composition", playerConfig.Team.Serialize(false));

        MatchStats.Add(isLocalPlayer ? MercenaryKill : MercenaryDeath, EndGameManager.Instance.Souls[(int) teamID]);

    }


    private void OnDestroy() {
        Events.Instance.RemoveListener<OnGameFinishedEvent>(HandleOnGameFinished);
        Events.Instance.RemoveListener<OnLoginSuccessEvent>(HandleOnLoginSuccess);
    }

    void HandleOnLoginSuccess(OnLoginSuccessEvent e) {
        MonoSingleton<PlayFabManager>.Instance.GetStatistics();
    }

    private void HandleOnGameFinished(OnGameFinishedEvent e) {
        // Networked copies of the event are skipped; only a game end raised on this side sends
        // stats.
        if (!e.IsNetworkedEvent()) {
            Update();
            UpdateMatch();
            MatchStats = new Dictionary<string, object>();
        }
    }

    private void OnApplicationQuit() {
        Update();
    }

    /// <summary>
    /// Overwrites an existing value, unlike SetMatchTeam.
    /// </summary>
    public void AddMatchValue(string key, object value) {
        if (MatchStats.ContainsKey(key)) {
            MatchStats[key] = value;
        }else {
            MatchStats.Add(key, value);
        }
    }

    /// <summary>
    /// Adds to the running total: AddValue("Mercenary Kill", 2) twice gives 4.
    /// </summary>
    public void AddValue(string key, int value) {
        if(Stats.ContainsKey(key)) {
            Stats[key] += value;
        } else {
            Stats.Add(key, value);
        }
    }

}
