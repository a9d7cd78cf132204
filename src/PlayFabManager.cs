using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// The player's account and statistics on the back-end service.
/// </summary>
public class PlayFabManager : MonoSingleton<PlayFabManager>
{
    public PlayerAccount PlayerAccount;
    public bool Connected;

    public void UpdateStatistics(Dictionary<string, int> statistics)
    {
        throw new NotImplementedException();
    }

    public void GetStatistics()
    {
        throw new NotImplementedException();
    }

    public void SendCloudScript<T>(ECloudScript script, kw<T> args, Action<ExecuteCloudScriptResult> callback)
    {
        throw new NotImplementedException();
    }
}
