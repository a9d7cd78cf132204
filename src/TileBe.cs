using UnityEngine;

/// <summary>
/// One tile of the board.
/// </summary>
public class TileBe : MonoBehaviour
{
    public enum EState
    {
        unoccupied,
        merc,
        empty,
        chest,
        obstacle
    }

    [System.Flags]
    public enum ESpecialState
    {
        None = 0,
        Loot = 1 << 0
    }

    public static float XOffset;
    public static float YOffset;

    public TilePosition Position;
    public EState State;
    public ESpecialState SpecialState;
    public Chest AttachedChest;
    public GameObject AttackMouseHoverFeedBack;
    public GameObject MoveMouseHoverFeedBack;

    public bool IsInSight(TilePosition target)
    {
        throw new System.NotImplementedException();
    }
}
