using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manages the users progress.
/// Contains all player info via a list of PlayerInfo objects.
/// This class is a singleton so only one can exist.
/// </summary>
public class PlayerManager : MonoBehaviour {

    /// <summary>
    /// Holds the info about all users.
    /// </summary>
	public List<PlayerInfo> players {
        get; private set;
    }

    // A static reference to this class.  PlayerManager is a singleton, so only one exists at a time.
    public static PlayerManager obj {
        get; private set;
    }

    //True if the user's info has been loaded.  This game doesn't have saving available yet,
    //but this is still enforced to prevent initialized being called too many times.
    private bool initialized;

    /// <summary>
    /// The first instance survives scene loads. Later ones, for example from reloading a scene that
    /// holds one, destroy their whole GameObject.
    /// </summary>
    private void Awake() {
        if (obj == null) {
            obj = this;
            DontDestroyOnLoad(obj);
            // Only the surviving instance builds players; destroyed copies never do.
            init();
        } else if (obj != this)
            Destroy(gameObject);
    }

    // Initializes the class by creating the stored PlayerInfo instances.
    private void init() {
        if (!initialized) {
            players = new List<PlayerInfo>();
            players.Capacity = Constants.PLAYER_COUNT;
            // Display names are 1-based: index 0 is "PLAYER 1".
            for (int i = 0; i != Constants.PLAYER_COUNT; i++) {
                string name = "PLAYER " + (i+1);
                players.Add(new PlayerInfo(i, name));
            }
            initialized = true;
        }
    }

    public void validate() {
        foreach (PlayerInfo info in players) {
            info.validate();
        }
    }

    // Resets the player config.
    public void clear() {
        foreach (PlayerInfo info in players) {
            info.clear();
        }
    }
}
