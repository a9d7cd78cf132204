using UnityEngine;

/// <summary>
/// Root of a player's in-match UI, telling which team it belongs to.
/// </summary>
public class RootPlayerUI : MonoBehaviour
{
    public ETeam TeamID;
}
