using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saved teams.
/// </summary>
public class TeamManager : Singleton<TeamManager>
{
    public List<TeamSettings> Teams = new List<TeamSettings>();

    public bool SaveTeam(TeamSettings team)
    {
        throw new System.NotImplementedException();
    }
}
