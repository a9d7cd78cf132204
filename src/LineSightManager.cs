using UnityEngine;

/// <summary>
/// Line-of-sight checks between tiles.
/// </summary>
public class LineSightManager : Singleton<LineSightManager>
{
    /// <summary>
    /// Units that the unit standing at position can't validly target lose their targetable mark.
    /// </summary>
    public void FadeOutOfSight(TilePosition position, ETarget targetType)
    {
        foreach (UnitBe unit in Singleton<Game>.Instance.Units)
        {
            if (unit.Alive() && !IsValidTarget(position, unit.Position, targetType))
            {
                unit.universalAnimator.SetBool("TargetableAlly", false);
                unit.universalAnimator.SetBool("TargetableEnemy", false);
            }
        }
    }

    /// <summary>
    /// The target is in sight of the origin and what stands there is of the target kind, seen from
    /// the unit at the origin, or from the unit whose aimed move (its shadow) is there.
    /// </summary>
    public bool IsValidTarget(TilePosition origin, TilePosition target, ETarget targetType)
    {
        if (!Singleton<Game>.Instance.GetTile(origin).IsInSight(target))
            return false;

        UnitBe source = Singleton<Game>.Instance.GetUnit(origin);
        if (source == null)
            source = Singleton<Game>.Instance.Units.Find(u => u.Shadow.IsDisplayed && u.Shadow.Position.Equals(origin));
        UnitBe unit = Singleton<Game>.Instance.GetUnit(target);
        bool ally = unit != null && source != null && unit.TeamID == source.TeamID;
        bool enemy = unit != null && !ally;

        switch (targetType)
        {
            case ETarget.Ally:
            case ETarget.Team:
                return ally;
            case ETarget.Enemy:
            case ETarget.EnemyTeam:
                return enemy;
            case ETarget.Any:
            case ETarget.AllCharacters:
                return unit != null;
            case ETarget.EmptyTile:
                return unit == null;
            case ETarget.EnemyOrEmptyTile:
                return unit == null || enemy;
            case ETarget.Self:
                return origin.Equals(target);
        }
        return false;
    }
}
