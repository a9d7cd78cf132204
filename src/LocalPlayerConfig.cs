/*
 * Player config for the player on this device, filled from the PlayFab account when one is loaded.
 */
using UnityEngine;

public class LocalPlayerConfig : PlayerConfig {

    public LocalPlayerConfig() {
        Type = EPlayerConfigType.Local;

        // Without a manager or an account the defaults are level 1, the name "Player" and no team.
        // Only fields still at 0 or null are filled, so values set by the base constructor, which
        // runs first, are kept.
        bool HasPlayerAccount = MonoSingleton<PlayFabManager>.Instance != null && MonoSingleton<PlayFabManager>.Instance.PlayerAccount != null;
            
        if (Level == 0) {
            Level = HasPlayerAccount ? MonoSingleton<PlayFabManager>.Instance.PlayerAccount.Level : 1;
        }
        if (Name == null) {
            Name = HasPlayerAccount ? MonoSingleton<PlayFabManager>.Instance.PlayerAccount.DisplayName : "Player";
        }
        if (Team == null) {
            Team = HasPlayerAccount ? MonoSingleton<PlayFabManager>.Instance.PlayerAccount.CurrentTeam : null;
        }
    }
}
