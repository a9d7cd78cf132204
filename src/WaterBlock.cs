/*
 * A summoned obstacle unit that takes its team from its summoner and reports its birth and death
 * to it, so the summoner can track its blocks.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterBlock : UnitBe, ISummonned
{
    public WaterBlock()
    {

    }

    #region SummonnedImplementation

    TilePosition ISummonned.Position
    {
        get {
            return Position;
        }
    }

    public ISummonner Master
    {
        get; protected set;
    }

    public ESummonedType Type
    {
        get; protected set;
    }

    public void Init(ISummonner master, TilePosition pos, List<Effect> effects = null)
    {
        Master = master;
        TeamID = Master.GetUnit().TeamID;
        UnitType = EUnit.Obstacle;
        Type = ESummonedType.WaterBlock;
        Init(null);
        Game.Instance.Units.Add(this);
        move(Game.Instance.GetTile(pos), true);
        Master.OnBirth(this);
    }

    public override void Die()
    {
        // The master is told first, so it drops the block from its queue before the base death
        // runs.
        Master.OnDeath(this);
        base.Die();
    }

    #endregion
}
