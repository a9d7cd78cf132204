/*
 * Starts a five-a-side match and ends both deployment turns, so each test opens in round 1 on
 * Blue's turn. The tests check moving, casting, death and souls, timed effects, movement and
 * casting reach, damage order and healing. They mix arena clicks, which go through selection,
 * aiming and the action panel, with direct calls. Place moves a unit through OrderMove with true,
 * Cast calls Action with a step, and EndTurn raises the call event.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Units in play on the arena, in round 1 on Blue's turn. Blue: knight (0,0), archer (0,1),
/// healer (0,2), mage (0,3), fairy (1,3). Red: champion (9,0), sentry (9,1), aquamancer (9,2),
/// lancer (8,3), knight (9,3).
/// </summary>
public class UnitTests
{
    const string Blue = "{\"name\":\"Blue\",\"units\":[{\"id\":0,\"specId\":0},{\"id\":1,\"specId\":0},{\"id\":4,\"specId\":0},{\"id\":5,\"specId\":0},{\"id\":3,\"specId\":0}],\"items\":[]}";
    const string Red = "{\"name\":\"Red\",\"units\":[{\"id\":2,\"specId\":0},{\"id\":6,\"specId\":0},{\"id\":7,\"specId\":0},{\"id\":8,\"specId\":0},{\"id\":0,\"specId\":0}],\"items\":[]}";

    public UnitTests()
    {
        TestWorld.Reset();
        ArenaScene.StartMatch(Blue, Red);
        EndTurn();
        EndTurn();
    }

    internal static UnitBe At(int x, int y) { return Singleton<Game>.Instance.GetUnit(new TilePosition(x, y)); }
    internal static void Place(UnitBe unit, int x, int y) { unit.OrderMove(MapCreator.TileMap[x, y], true); }
    /// <summary>
    /// Cast returns Action's result, so a test can assert that the cast was accepted.
    /// </summary>
    internal static bool Cast(UnitBe unit, AbilitySlot slot, int x, int y, int step = 1) { return unit.Action(new TilePosition(x, y), slot, step); }
    /// <summary>
    /// What the end-turn button raises, without its real-time cooldown.
    /// </summary>
    internal static void EndTurn() { Events.Instance.Raise(new OnEndTurnCallEvent()); }

    [Fact]
    public void Move_AimThenConfirm_UnitStandsOnTheTile_OnceATurn()
    {
        UnitBe knight = At(0, 0);
        int moved = 0;
        Events.Instance.AddListener<OnUnitHasMovedEvent>(e => moved++);

        // A right click drops the aimed move and hides the action panel.
        ArenaScene.Click(0, 0);
        Assert.NotNull(Object.FindObjectOfType<ActionPanel>());
        // A click on a free tile only aims, and the shadow shows the planned spot.
        ArenaScene.Click(3, 0);
        Assert.True(knight.Shadow.IsDisplayed);
        ArenaScene.RightClick();
        Assert.False(knight.Shadow.IsDisplayed);
        Assert.Null(Object.FindObjectOfType<ActionPanel>());

        ArenaScene.Click(0, 0);
        ArenaScene.Click(3, 0);
        // While aimed, the knight stays on (0,0); the shadow holds (3,0) until a second click on
        // the same tile confirms.
        Assert.Same(knight, At(0, 0));
        Assert.Equal(new TilePosition(3, 0), knight.Shadow.Position);
        ArenaScene.Click(3, 0);

        Assert.Same(knight, At(3, 0));
        // The move updates both tile states: the target becomes merc and the start becomes
        // unoccupied.
        Assert.Equal(TileBe.EState.merc, MapCreator.TileMap[3, 0].State);
        Assert.Equal(TileBe.EState.unoccupied, MapCreator.TileMap[0, 0].State);
        Assert.Equal(1, moved);
        // A second move in the same turn is ignored: after aiming and confirming at (2,0), the
        // knight is still on (3,0).
        ArenaScene.Click(3, 0);
        ArenaScene.Click(2, 0);
        ArenaScene.Click(2, 0);
        Assert.Same(knight, At(3, 0));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Cast_FromAnAimedTile_UnitMovesThenHitLandsAfterTheAnimation()
    {
        UnitBe knight = At(0, 0), champion = At(9, 0);
        // Placed two tiles from the champion at (9,0), the knight comes into reach once it aims
        // (8,0).
        Place(knight, 7, 0);

        ArenaScene.Click(7, 0);
        ArenaScene.Click(8, 0);
        ArenaScene.Action(AbilitySlot.Unit1);
        // A second press keeps the step in progress.
        ArenaScene.Action(AbilitySlot.Unit1);
        ArenaScene.Click(9, 0);
        // The move happens at once, but the champion's HP stays at 10 until the animation wait.
        Assert.Same(knight, At(8, 0));
        Assert.True(knight.HasActed && knight.HasMoved);
        Assert.Equal(10, champion.CurrentHP);
        ArenaScene.Wait(1f);

        Assert.Equal(8, champion.CurrentHP);
        Assert.False(knight.CanAct());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Death_AtZeroHP_UnitLeavesTheBoard_EnemyGainsASoul()
    {
        UnitBe knight = At(0, 0), champion = At(9, 0);
        List<string> seen = new List<string>();
        Events.Instance.AddListener<OnDeathEvent>(e => seen.Add("death"));
        Events.Instance.AddListener<OnUnitDestroyedEvent>(e => seen.Add("destroyed"));
        Place(knight, 8, 0);
        // 2 HP is exactly what the knight's first ability took off in the cast test, so this hit
        // kills.
        champion.CurrentHP = 2;

        Assert.True(Cast(knight, AbilitySlot.Unit1, 9, 0));
        ArenaScene.Wait(1f);

        // Death is announced before the object is destroyed. Afterwards Unity's == reports the
        // champion as null and the tile is freed.
        Assert.Equal(new[] { "death", "destroyed" }, seen);
        Assert.True(champion == null);
        Assert.Null(At(9, 0));
        Assert.Equal(TileBe.EState.unoccupied, MapCreator.TileMap[9, 0].State);
        Assert.Equal(1, Singleton<EndGameManager>.Instance.Souls[(int)ETeam.Blue]);
        Assert.Equal(0, Singleton<EndGameManager>.Instance.Souls[(int)ETeam.Red]);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Effects_HealerBonusOnAFullHPAlly_LastsTwoTeamTurns()
    {
        UnitBe healer = At(0, 2), knight = At(0, 0);

        Assert.True(Cast(healer, AbilitySlot.Unit1, 0, 0));
        ArenaScene.Wait(1f);
        // The test expects resistance 2 and HP still at 12 after the cast on the full-HP knight.
        Assert.Equal(2, knight.CurrentResistance);
        Assert.Equal(12, knight.CurrentHP);

        // The bonus is still 2 after Blue's own end. It drops back to 1, and the ResistanceMod
        // entry is gone, only after Red's end.
        EndTurn();
        Assert.Equal(2, knight.CurrentResistance);
        EndTurn();
        Assert.Equal(1, knight.CurrentResistance);
        Assert.Empty(knight.State.Effects.FindAll(e => e.Type == EEffectType.ResistanceMod));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MovingRadius_FreeTilesWithinSpeed_FlyPassesOver_SlowGoesOneTile()
    {
        // The archer below blocks the way, (2,1) is an obstacle and (4,0) a chest.
        List<TilePosition> radius = At(0, 0).GetMovingRadius();
        // Five tiles: (1,0) to (3,0) along the row, plus (1,1) and (1,2) around the archer at
        // (0,1).
        Assert.Equal(new HashSet<TilePosition> { new TilePosition(1, 0), new TilePosition(2, 0), new TilePosition(3, 0), new TilePosition(1, 1), new TilePosition(1, 2) },
            new HashSet<TilePosition>(radius));

        // Beyond the holes (4,2) and (5,2), which it can't land on.
        UnitBe fairy = At(1, 3);
        Place(fairy, 3, 2);
        // From (3,2) the fairy reaches (6,2) past the holes, while (4,2) is excluded as a landing
        // tile.
        Assert.Contains(new TilePosition(6, 2), fairy.GetMovingRadius());
        Assert.DoesNotContain(new TilePosition(4, 2), fairy.GetMovingRadius());
        fairy.State.RemoveEffects(5);
        Assert.DoesNotContain(new TilePosition(6, 2), fairy.GetMovingRadius());

        fairy.State.AddEffect(new Effect { Type = EEffectType.Slow, MidTurns = 1 });
        // Slow limits movement to neighbours: of the four around (3,2), the hole (4,2) is
        // excluded, leaving 3.
        Assert.Equal(3, fairy.GetMovingRadius().Count);
        Assert.All(fairy.GetMovingRadius(), p => Assert.Equal(1, p.Distance(fairy.Position)));
    }

    [Fact]
    public void ActingRadius_StepRangePlusRangeMod_SightBlocksTheCast()
    {
        UnitBe archer = At(0, 1), champion = At(9, 0);
        List<TilePosition> radius = archer.GetActingRadius(AbilitySlot.Unit1);
        // The archer's first ability reaches distances 2 to 4 inclusive, so (4,1), 4 tiles away,
        // is in.
        Assert.All(radius, p => Assert.InRange(p.Distance(archer.Position), 2, 4));
        Assert.Contains(new TilePosition(4, 1), radius);
        archer.State.AddEffect(new Effect { Type = EEffectType.RangeMod, Value = 1, MidTurns = 1 });
        // A RangeMod of 1 extends the upper bound to 5.
        Assert.Contains(new TilePosition(5, 1), archer.GetActingRadius(AbilitySlot.Unit1));

        // In range but behind the obstacle (2,1).
        Place(archer, 1, 1);
        Place(champion, 3, 1);
        ArenaScene.Click(1, 1);
        ArenaScene.Action(AbilitySlot.Unit1);
        ArenaScene.Click(3, 1);
        ArenaScene.Wait(1f);
        // The blocked cast is refused: the archer can still act and the champion keeps 10 HP.
        Assert.False(archer.HasActed);
        Assert.Equal(10, champion.CurrentHP);

        // Hovering a unit in the radius marks it when it is a valid target seen from the aimed
        // tile: from (2,3) the archer sees the champion; the healer's ally stays an ally.
        System.Action<UnitBe, int, int, int, int> aimAndHover = (unit, x, y, aimX, aimY) =>
        {
            ArenaScene.RightClick();
            ArenaScene.Click(x, y);
            ArenaScene.Click(aimX, aimY);
            ArenaScene.Action(AbilitySlot.Unit1);
            // Each pass right-clicks away the previous selection, selects the unit, aims, picks
            // the first ability, then sends OnMouseEnter to the radius tile under the target. With
            // RequireReceiver, Unity logs an error if nothing handles the message.
            System.Linq.Enumerable.First(Object.FindObjectsOfType<RadiusTile>(), t => t.Tile.Position.Equals(unit.Position)).SendMessage("OnMouseEnter", SendMessageOptions.RequireReceiver);
        };
        // The archer at (1,1) aims (2,3) and hovers the champion at (3,1).
        aimAndHover(champion, 1, 1, 2, 3);
        Assert.True(champion.universalAnimator.Bools.GetValueOrDefault("TargetedEnemy"));
        UnitBe knight = At(0, 0);
        // The healer at (0,2) aims (1,2) and hovers the knight at (0,0).
        aimAndHover(knight, 0, 2, 1, 2);
        Assert.True(knight.universalAnimator.Bools.GetValueOrDefault("TargetedAlly"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TakeDamage_ShieldFirst_ThenResistanceArmorWeaknessAndImmunity()
    {
        UnitBe knight = At(9, 3), archer = At(0, 1);
        List<string> seen = new List<string>();
        Events.Instance.AddListener<OnWillBeHurtEvent>(e => seen.Add("will"));
        Events.Instance.AddListener<OnShieldBreakEvent>(e => seen.Add("break"));
        Events.Instance.AddListener<OnIsHurtEvent>(e => seen.Add("hurt " + e.Damages));

        // The knight's shield takes the hit, and its magic shield goes with it.
        knight.TakeDamage(5, archer, UnitBe.EAttackModifiers.None);
        // The order is the will-be-hurt notice, the break, then a hurt report of 0 damage; HP
        // stays at 12.
        Assert.Equal(new[] { "will", "break", "hurt 0" }, seen);
        Assert.Equal(12, knight.CurrentHP);
        Assert.False(knight.State.HasEffect(8));

        // Past the shield, a 5-point hit costs 4 (12 to 8), and IgnoreArmor lets all 5 through (8
        // to 3).
        knight.TakeDamage(5, archer, UnitBe.EAttackModifiers.None);
        Assert.Equal(8, knight.CurrentHP);
        knight.TakeDamage(5, archer, UnitBe.EAttackModifiers.IgnoreArmor);
        Assert.Equal(3, knight.CurrentHP);
        knight.State.AddEffect(new Effect { Type = EEffectType.Weakness, Value = 1, MidTurns = -1 });
        knight.TakeDamage(1, archer, UnitBe.EAttackModifiers.None);
        // The test expects a Weakness of 1 to let a 1-point hit through in full, from 3 to 2.
        Assert.Equal(2, knight.CurrentHP);
        knight.State.AddEffect(new Effect { Type = EEffectType.DamageImmunity, MidTurns = -1 });
        knight.TakeDamage(5, archer, UnitBe.EAttackModifiers.None);
        // With DamageImmunity, the 5-point hit changes nothing.
        Assert.Equal(2, knight.CurrentHP);

        // Blue's turn end gives the shield its charge back.
        knight.State.RemoveEffects(EEffectType.DamageImmunity);
        EndTurn();
        knight.TakeDamage(5, archer, UnitBe.EAttackModifiers.None);
        // The recharged shield absorbs the 5-point hit, so HP stays at 2.
        Assert.Equal(2, knight.CurrentHP);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Heal_NeverAboveMaxHP_DeadUnitsTakeNothing()
    {
        UnitBe archer = At(0, 1);
        int healed = -1;
        Events.Instance.AddListener<OnIsHealedEvent>(e => healed = e.Heal);
        archer.CurrentHP = 6;
        archer.Heal(5, null, null);
        // Healing 5 on 6 HP stops at the maximum of 8, and OnIsHealedEvent reports the 2 actually
        // added.
        Assert.Equal(8, archer.CurrentHP);
        Assert.Equal(2, healed);

        // Once dead, it takes neither damage nor heal.
        archer.TakeDamage(20, null, UnitBe.EAttackModifiers.None);
        int hurt = 0;
        Events.Instance.AddListener<OnIsHurtEvent>(e => hurt++);
        archer.TakeDamage(20, null, UnitBe.EAttackModifiers.None);
        archer.Heal(5, null, null);
        // The second hit raises no OnIsHurtEvent, and the heal leaves HP at 0.
        Assert.Equal(0, hurt);
        Assert.Equal(0, archer.CurrentHP);
    }
}
