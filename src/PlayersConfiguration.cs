/*
 * Holds the current match's player configs, with each slot index equal to that player's ETeam
 * value. It finds the local player, the opponent or the player whose turn it is. Players is null
 * until CreateMatch or BackToMenu is called.
 */
using System;

public class PlayersConfiguration {


    public PlayersConfiguration() {
    }

    public PlayerConfig[] Players {
        get; private set;
    }

    public void CreateMatch(PlayerConfig[] players) {
        Players = players;
    }

    public ETeam GetLocalPlayerTeam() {
        for (int i = 0; i < Players.Length; i++)  {
            if (Players[i].Type == EPlayerConfigType.Local) {
                // The slot index is the team: a local player at index 1 gives (ETeam)1. With no
                // local player the result is Neutral.
                return (ETeam) i;
            }        
        }
        return ETeam.Neutral;
    }

    public void BackToMenu() {
        // Replaces the match with three bot slots.
        Players = new PlayerConfig[3] { new BotConfig(), new BotConfig(), new BotConfig() };
    }

   
    public PlayerConfig GetLocalPlayer() {
        for (int i = 0; i < Players.Length; i++) {
            if (Players[i].Type == EPlayerConfigType.Local) {
                return Players[i];
            }
        }
        return null; 
    }

    /// <summary>
    /// Returns the first Online or Bot config in slot order, or null if there is none.
    /// </summary>
    public PlayerConfig GetEnemy() {
        for (int i = 0; i < Players.Length; i++) {
            if (Players[i].Type == EPlayerConfigType.Online || Players[i].Type == EPlayerConfigType.Bot) {
                return Players[i];
            }
        }
        return null;
    }

    public PlayerConfig GetCurrentPlayer() {
        // TeamTurn must be a valid index into Players.
        return Players[(int)TurnbaseGameLogic.Instance.TeamTurn];
    }
}
