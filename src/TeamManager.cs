using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saved teams, kept in PlayerPrefs as TeamSettings JSON under one key per entry. Teams always
/// holds MAX_TEAMS entries, null where no team is saved, so the team list can read any index.
/// </summary>
public class TeamManager : Singleton<TeamManager>
{
    private const int MAX_TEAMS = 50;
    private const string _prefsKey = "Team";

    public List<TeamSettings> Teams = new List<TeamSettings>();

    protected override void Init()
    {
        base.Init();
        for (int i = 0; i < MAX_TEAMS; i++)
        {
            string json = PlayerPrefs.GetString(_prefsKey + i, string.Empty);
            Teams.Add(json == string.Empty ? null : new TeamSettings(json));
        }
        Events.Instance.AddListener<OnDeleteTeamEvent>(HandleOnDeleteTeam);
    }

    /// <summary>
    /// Refuses a team without a name or units. A saved team of the same name is replaced; a new
    /// name takes the first free entry, and fails when every entry is taken.
    /// </summary>
    public bool SaveTeam(TeamSettings team)
    {
        if (string.IsNullOrEmpty(team.Name) || team.Units.Count == 0)
            return false;

        int index = Teams.FindIndex(t => t != null && t.Name == team.Name);
        if (index == -1)
            index = Teams.IndexOf(null);
        if (index == -1)
            return false;

        Teams[index] = team;
        Store(index);
        Events.Instance.Raise(new OnTeamListChangedEvent());
        return true;
    }

    /// <summary>
    /// The event carries a copy of the saved team, so the team is found by its name.
    /// </summary>
    private void HandleOnDeleteTeam(OnDeleteTeamEvent e)
    {
        int index = Teams.FindIndex(t => t != null && t.Name == e.Team.Name);
        if (index == -1)
            return;

        Teams[index] = null;
        Store(index);
        Events.Instance.Raise(new OnTeamListChangedEvent());
    }

    private void Store(int index)
    {
        if (Teams[index] == null)
            PlayerPrefs.DeleteKey(_prefsKey + index);
        else
            PlayerPrefs.SetString(_prefsKey + index, Teams[index].Serialize(false));
        PlayerPrefs.Save();
    }
}
