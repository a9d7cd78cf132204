/*
 * Player config for a remote opponent; GetEnemy treats it as the enemy.
 */
using UnityEngine;

public class MultiplayerPlayerConfig : PlayerConfig {

    public MultiplayerPlayerConfig() {
        Type = EPlayerConfigType.Online;
    }
}
