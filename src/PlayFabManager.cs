using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// The player's account and statistics on the back-end service.
/// </summary>
public class PlayFabManager : MonoSingleton<PlayFabManager>
{
    private const string CustomId = "Player";
    public PlayerAccount PlayerAccount;
    public bool Connected;

    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
        // StatisticsManager fetches the statistics on login, so it must be listening before.
        Singleton<StatisticsManager>.Instance.Call();
    }

    private void Start()
    {
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = CustomId, CreateAccount = true },
            result =>
            {
                Connected = true;
                PlayerAccount = new PlayerAccount { DisplayName = CustomId, Level = 1 };
                Events.Instance.Raise(new OnLoginSuccessEvent());
                LoadNews();
            }, LogError);
    }

    public void UpdateStatistics(Dictionary<string, int> statistics)
    {
        List<StatisticUpdate> updates = new List<StatisticUpdate>();
        foreach (KeyValuePair<string, int> stat in statistics)
            updates.Add(new StatisticUpdate { StatisticName = stat.Key, Value = stat.Value });
        PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest { Statistics = updates }, null, LogError);
    }

    /// <summary>
    /// The stored totals replace the local ones, which later matches add to.
    /// </summary>
    public void GetStatistics()
    {
        PlayFabClientAPI.GetPlayerStatistics(new GetPlayerStatisticsRequest(), result =>
        {
            foreach (StatisticValue stat in result.Statistics)
                Singleton<StatisticsManager>.Instance.Stats[stat.StatisticName] = stat.Value;
        }, LogError);
    }

    public void SendCloudScript<T>(ECloudScript script, CloudScriptArgument<T> args, Action<ExecuteCloudScriptResult> callback)
    {
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest { FunctionName = script.ToString(), FunctionParameter = args }, callback, LogError);
    }

    /// <summary>
    /// Hands the title news to the menu's carrousel; a body that is a JSON object gives the content
    /// and the background.
    /// </summary>
    private void LoadNews()
    {
        NewsCarrousel carrousel = FindObjectOfType<NewsCarrousel>();
        if (carrousel == null)
            return;
        PlayFabClientAPI.GetTitleNews(new GetTitleNewsRequest { Count = carrousel.Buttons.Count }, result =>
        {
            for (int i = 0; i < result.News.Count; i++)
            {
                JSONObject json = new JSONObject(result.News[i].Body);
                carrousel.Load(result.News[i], json.type == JSONObject.Type.OBJECT ? json : null, i);
            }
        }, LogError);
    }

    private void LogError(PlayFabError error)
    {
        Debug.LogError(error.ErrorMessage);
    }
}
