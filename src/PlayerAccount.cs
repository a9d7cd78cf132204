using UnityEngine;

/// <summary>
/// The signed-in player's account.
/// </summary>
public class PlayerAccount
{
    public string DisplayName;
    public int Level;
    public TeamSettings CurrentTeam;
}
