using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A class to handle the UI Team List and show the availables teams
/// </summary>
public class UITeamList : MonoBehaviour
{

    public List<UITeam> UITeams;
    public Vector2 MercRange = new Vector2(3,Constants.MAX_TEAM_SIZE);
    public int SameMercs = Constants.MAX_REPEATED_MERCENARIES;

    void Awake()
    {
        // Slot i of UITeams shows team i of TeamManager, in hierarchy order.
        UITeams = new List<UITeam>(GetComponentsInChildren<UITeam>());
        RefreshTeamList();
    }

    private void OnEnable()
    {
        Events.Instance.AddListener<OnTeamListChangedEvent>(HandleOnTeamListChanged);
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnTeamListChangedEvent>(HandleOnTeamListChanged);
    }

    /// <summary>
    /// Handles the on team list changed event.
    /// </summary>
    /// <param name="e"></param>
    private void HandleOnTeamListChanged(OnTeamListChangedEvent e)
    {
        RefreshTeamList();
    }

    /// <summary>
    /// Refreshes the team list.
    /// </summary>
    private void RefreshTeamList()
    {
        // Fixed at 50 slots, so both Teams and UITeams need at least 50 entries.
        for (var i = 0; i < 50; i++)
        {
            var settings = TeamManager.Instance.Teams[i];
            // A team shows only with x to y units inclusive and at most SameMercs repeated
            // mercenaries; null teams stay hidden.
            var show = settings != null && MercRange.x <= settings.Units.Count &&
                       MercRange.y >= settings.Units.Count &&
                       !(settings.SameMercenaries > SameMercs);
            if (show)
                UITeams[i].Settings = new TeamSettings(TeamManager.Instance.Teams[i].Serialize(false));
            UITeams[i].gameObject.SetActive(show);
        }
    }
}
