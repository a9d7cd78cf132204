/*
 * Lets one unit place two kinds of summons on empty tiles: drops, which carry effects, through the
 * first action, and blocks through the second. Each kind is kept in a queue in birth order and
 * capped at two. Placing one past the cap kills the oldest, and its death callback rebuilds the
 * queue without it. A per-turn block counter, reset when all units finish their turn, lets the
 * second action be cast twice in one turn; CanAct and CanCast both read that counter.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AquamancerBe : UnitBe, ISummonner
{
    const int MaxWaterDrop = 2;
    const int MaxWaterBlock = 2;
    /// <summary>
    /// Blocks allowed per turn; with 2, a second block may follow the first even after the unit has
    /// acted.
    /// </summary>
    const int MaxConsecutiveWaterBlocks = 2;

    public WaterDrop WaterDropPrefab;
    public WaterBlock WaterBlockPrefab;

    public Queue<WaterDrop> WaterDrops = new Queue<WaterDrop>();
    public Queue<WaterBlock> WaterBlocks = new Queue<WaterBlock>();

    /// <summary>
    /// Blocks placed since the last all-units turn end; read by CanAct and CanCast.
    /// </summary>
    int _waterBlocksThisTurn = 0;

    public AquamancerBe() : base()
    {
        UnitType = EUnit.Aquamancer;
        AttackType = EAttackFXType.Support;
    }

    public override bool CanAct()
    {
        // Example: after one block the counter is 1, which is above 0 and below 2, so the unit may
        // still act; at 2 it falls through to the base check.
        if (!HasActed || (_waterBlocksThisTurn > 0 && _waterBlocksThisTurn < MaxConsecutiveWaterBlocks))
            return true;
        return base.CanAct();
    }

    public override bool CanCast(EActType slot)
    {
        if (slot == EActType.Capacity2) {
            // The second action passes with no action and no block yet, or with exactly one block
            // already placed; any other case comes down to whether the unit has acted.
            if ((!HasActed && _waterBlocksThisTurn == 0) || (HasActed && _waterBlocksThisTurn == 1))
                return true;
        }
        return !HasActed;
    }

    protected override void AllUnitTurnFinished(AllUnitTurnFinishedEvent e)
    {
        base.AllUnitTurnFinished(e);
        _waterBlocksThisTurn = 0;
    }

    public override bool FirstAction(TilePosition target, int step = 1)
    {
        Spell Capacity = SpellDatabase.Instance.Spells[Abilities[0].SelectedID];
        TileBe tile = Game.Instance.GetTile(target);
        if (tile != null && tile.State == TileBe.EState.unoccupied) {
            // At the cap the oldest drop is dequeued and killed first; Die reports to OnDeath,
            // which takes it out of the queue, so the new drop keeps the count at two.
            if (WaterDrops.Count >= MaxWaterDrop) {
                WaterDrop toDie = WaterDrops.Dequeue();
                WaterDrop next = WaterDrops.Peek();
                if (toDie != null && next != null) {
                    toDie.Die();
                }
                else if (toDie != null && next == null) {
                    WaterDrops.Dequeue();
                    WaterDrops.Enqueue(toDie);
                }
            }

            FaceTarget(target, 0f);
            // The drop spawns and the acted event is raised one second later, inside the
            // coroutine, matching the one-second delay passed to Act.
            StartCoroutine(PopWaterDrop(1f, target));
            Act(target, 1f);
            return true;
        }
        return false;
    }

    IEnumerator PopWaterDrop(float delay, TilePosition target)
    {
        anim.SetFloat("AttackIndex", 0);
        StartCoroutine(LaunchAnim(0f, "TAttack"));
        yield return new WaitForSeconds(delay);
        WaterDrop Drop = Instantiate(WaterDropPrefab, target.transform.position, Quaternion.identity);
        // The drop carries an HPMod worth CurrentDamage with one charge, a Slow, and a MoveAgain
        // with one charge, each lasting one mid-turn.
        Drop.Init(this, target, new List<Effect>(){
            new Effect() {
                AppliedBy = this,
                MidTurns = 1,
                Target = ETarget.Ally,
                Type = EEffectType.HPMod,
                Value = CurrentDamage,
                FXID = 5,
                Charges = 1
            },
            new Effect() {
                AppliedBy = this,
                MidTurns = 1,
                Target = ETarget.Ally,
                Type = EEffectType.Slow
            },
            new Effect() {
                AppliedBy = this,
                MidTurns = 1,
                Target = ETarget.Ally,
                Type = EEffectType.MoveAgain,
                Value = 1,
                Charges = 1
            }
        });
        Events.Instance.Raise(new OnActiveUnitHasActedEvent() { Unit = this, type = EActType.Capacity1 });
    }

    public override bool SecondAction(TilePosition target, int step = 1)
    {
        Spell Capacity = SpellDatabase.Instance.Spells[Abilities[1].SelectedID];
        TileBe tile = Game.Instance.GetTile(target);
        if (tile != null && tile.State == TileBe.EState.unoccupied) {
            // Counted before the cap check and only for an unoccupied tile, so a rejected target
            // does not use up the turn's block allowance.
            _waterBlocksThisTurn++;
            if (WaterBlocks.Count >= MaxWaterBlock) {
                WaterBlock toDie = WaterBlocks.Dequeue();
                WaterBlock next = WaterBlocks.Peek();
                if (toDie != null && next != null) {
                    toDie.Die();
                }
                else if (toDie != null && next == null) {
                    WaterBlocks.Dequeue();
                    WaterBlocks.Enqueue(toDie);
                }
            }

            FaceTarget(target, 0f);
            StartCoroutine(PopWaterBlock(1f, target));
            Act(target, 1f);
            return true;
        }
        return false;
    }

    IEnumerator PopWaterBlock(float delay, TilePosition target)
    {
        anim.SetFloat("AttackIndex", 0);
        StartCoroutine(LaunchAnim(0f, "TAttack"));
        yield return new WaitForSeconds(delay);
        WaterBlock Block = Instantiate(WaterBlockPrefab, target.transform.position, Quaternion.identity);
        // Init adds the block to the game's units, moves it onto the tile and calls OnBirth, which
        // enqueues it.
        Block.Init(this, target);
        Events.Instance.Raise(new OnActiveUnitHasActedEvent() { Unit = this, type = EActType.Capacity2 });
    }

    #region SummonnerImplementation

    public UnitBe GetUnit()
    {
        return this;
    }

    /// <summary>
    /// Routes a new summon into the queue for its kind by its Type; other kinds are ignored.
    /// </summary>
    public void OnBirth(ISummonned s)
    {
        switch (s.Type) {
            case ESummonedType.WaterDrop: {
                WaterDrops.Enqueue((WaterDrop)s);
            } break;
            case ESummonedType.WaterBlock: {
                WaterBlocks.Enqueue((WaterBlock)s);
            } break;
        }
    }

    public void OnDeath(ISummonned s)
    {
        switch (s.Type) {
            case ESummonedType.WaterDrop: {
                // Rebuilds the queue without the dead summon, keeping the others in birth order so
                // the oldest is still dequeued first.
                WaterDrops = new Queue<WaterDrop>(WaterDrops.Where(d => d != (WaterDrop)s));
            } break;
            case ESummonedType.WaterBlock: {
                WaterBlocks = new Queue<WaterBlock>(WaterBlocks.Where(b => b != (WaterBlock)s));
            } break;
        }
    }

    #endregion
}
