using UnityEngine;

/// <summary>
/// Container for storing local player info.
/// </summary>
public class PlayerInfo  {

    public PlayerInfo (int playerNumber, string teamName) {
        number = playerNumber;
        // number indexes Constants.PLAYER_COLORS, so it must be below that array's length.
        team = new TeamInfo(teamName, Constants.PLAYER_COLORS[number]);
    }

    //This player's team
    public TeamInfo team {
        get; private set; 
    }

    //Index of this player in a list of all players
    public int number {
        get; private set;
    }

    // Resets the stored info
    public void clear() {
        team.clear();
    }

    public void validate() {
        team.validate();
    }
}
