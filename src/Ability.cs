using System.Collections.Generic;

[System.Serializable]
public class Ability : ITooltipData
{
    /// <summary>
    /// Defaults to 0 when nothing has been chosen.
    /// </summary>
    public int SelectedID = 0;                        // Id of the Ability selected by the user for the match
    public List<int> AvailableIDs = new List<int>();  // Ids of the Abilities available to the user
}
