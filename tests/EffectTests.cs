/*
 * Applies effects to units, casts each class's abilities and ends turns, then reads HP,
 * resistance, damage, speed, property flags and tile states. The constructor builds a UnitTests
 * object only for the arena and units its constructor sets up. At, Place, Cast and EndTurn come
 * from UnitTests through the static import. A Cast result is checked where the test tests whether
 * a target is accepted. ArenaScene.Wait lets delayed actions resolve before values are read, and
 * most tests end by asserting that the engine host recorded no exceptions.
 */
using UnityEngine;
using Xunit;
using static UnitTests;

/// <summary>
/// The effect rules of UnitState and each class's own rule, on the arena of UnitTests.
/// </summary>
public class EffectTests
{
    public EffectTests()
    {
        // The object is discarded; only its constructor's setup is needed.
        new UnitTests();
    }

    /// <summary>
    /// Reads one flag from the unit's property-modifier bit field.
    /// </summary>
    static bool Has(UnitBe unit, UnitBe.EPropertyModifiers flag) { return FlagsHelper.IsSet(unit.propertyModifiers, flag); }

    [Fact]
    public void UnitState_UniqueUserUniqueImmunityTeamFilterChargesAndExpiry()
    {
        UnitBe healer = At(0, 2), knight = At(0, 0), archer = At(0, 1);
        healer.State.AddEffect(new Effect { ID = 20, Type = EEffectType.ResistanceMod, Value = 1, MidTurns = -1, Unique = true, AppliedBy = knight });
        healer.State.AddEffect(new Effect { ID = 20, Type = EEffectType.ResistanceMod, Value = 1, MidTurns = -1, Unique = true, AppliedBy = archer });
        // ID 20 is Unique, so the archer's copy is dropped even though it has a different applier.
        Assert.Single(healer.State.GetEffects(20));
        // ID 21 is UserUnique: the knight's second copy is dropped, which leaves one copy per
        // applier, two in all.
        foreach (UnitBe by in new[] { knight, archer, knight })
            healer.State.AddEffect(new Effect { ID = 21, Type = EEffectType.ResistanceMod, Value = 1, MidTurns = -1, UserUnique = true, AppliedBy = by });
        Assert.Equal(2, healer.State.GetEffects(21).Count);
        // 1 from ID 20 plus 2 from the two ID 21 copies gives 3.
        Assert.Equal(3, healer.CurrentResistance);

        // Removing by id and applier, or the first of two by count, takes off only those, and an
        // effect removed before its action delay ends is not applied.
        healer.State.RemoveEffect(21, archer);
        Assert.Single(healer.State.GetEffects(21));
        for (int i = 0; i < 2; i++)
            healer.State.AddEffect(new Effect { ID = 22, Type = EEffectType.ResistanceMod, Value = 1, MidTurns = -1 });
        // A count of 1 removes one of the two ID 22 copies.
        healer.State.RemoveEffects(22, 1);
        Assert.Single(healer.State.GetEffects(22));
        healer.CurrentHP = 4;
        // The +2 HP is tied to the action event raised next, and the effect is removed before that
        // action resolves. After the 1.5-second wait the HP is still 4.
        healer.State.AddEffect(new Effect { ID = 23, Type = EEffectType.HPMod, Value = 2, MidTurns = -1, ApplyType = EEffectApplyType.OnActing });
        Events.Instance.Raise(new OnActionEvent { Unit = healer, Time = 0f });
        healer.State.RemoveEffects(23);
        ArenaScene.Wait(1.5f);
        Assert.Equal(4, healer.CurrentHP);
        // ID 20, the knight's ID 21 and one ID 22 remain, one point each: 3.
        Assert.Equal(3, healer.CurrentResistance);

        // An ally's effect meant for enemies is dropped; an immunity also blocks by family.
        healer.State.AddEffect(new Effect { Type = EEffectType.ResistanceMod, Value = 5, Target = ETarget.Enemy, MidTurns = -1, AppliedBy = knight });
        healer.State.AddEffect(new Effect { Type = EEffectType.EffectImmunity, MidTurns = -1 });
        // The immunity blocks this Slow through its SlowAffliction family, so the Slow flag stays
        // unset.
        healer.State.AddEffect(new Effect { Type = EEffectType.Slow, FamilyType = EEffectType.SlowAffliction, MidTurns = 2 });
        Assert.Equal(3, healer.CurrentResistance);
        Assert.False(Has(healer, UnitBe.EPropertyModifiers.Slow));

        // One charge heals once; MidTurns counts team turns.
        healer.CurrentHP = 4;
        // One charge with a two-turn life: HP goes 4 → 6 once, the effect is still there after one
        // EndTurn and gone after the second. The immunity has MidTurns −1 and remains.
        healer.State.AddEffect(new Effect { Type = EEffectType.HPMod, Value = 2, Charges = 1, MidTurns = 2 });
        healer.State.UpdateEffects();
        EndTurn();
        Assert.Equal(6, healer.CurrentHP);
        Assert.True(healer.State.HasEffect(EEffectType.HPMod));
        EndTurn();
        Assert.False(healer.State.HasEffect(EEffectType.HPMod));
        Assert.True(healer.State.HasEffect(EEffectType.EffectImmunity));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Aura_GivesItsEffectsToUnitsOnItsSidesAndBack()
    {
        // The knight faces Up (+x): (1,0) is in front of it, (0,1) on its side.
        UnitBe knight = At(0, 0), archer = At(0, 1);
        GameObject fx = new GameObject("AuraFX");
        fx.AddComponent<Animator>();
        fx.SetActive(false);
        // The knight is deactivated before the aura is added, so the aura's Awake and OnEnable are
        // deferred until the reactivation below, when FXPrefab and Effects are already set.
        knight.gameObject.SetActive(false);
        UnitAura aura = knight.gameObject.AddComponent<UnitAura>();
        aura.FXPrefab = fx;
        aura.Effects.Add(new Effect { ID = 4, Type = EEffectType.ResistanceMod, Value = 1, MidTurns = -1 });
        knight.gameObject.SetActive(true);

        // The archer at (0,1) is at the knight's side and gets +1; at (1,0) it is in front and
        // loses it.
        aura.Display();
        Assert.Equal(1, archer.CurrentResistance);
        Place(archer, 1, 0);
        Assert.Equal(0, archer.CurrentResistance);

        // Still counting team turns after being switched off and on.
        knight.State.AddEffect(new Effect { Type = EEffectType.RangeMod, Value = 1, MidTurns = 1 });
        EndTurn();
        Assert.Equal(0, knight.RangeModifier);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Knight_ProtectionHoldsWithinDistanceTwo()
    {
        UnitBe knight = At(0, 0), archer = At(0, 1);
        // Unit1 is refused on the ally tile, while Unit2 is accepted.
        Assert.False(Cast(knight, AbilitySlot.Unit1, 0, 1));
        Assert.True(Cast(knight, AbilitySlot.Unit2, 0, 1));
        ArenaScene.Wait(1f);
        Assert.Equal(8, archer.CurrentHP);
        Assert.True(archer.State.HasEffect(10, knight));
        Assert.Equal(1, archer.CurrentResistance);

        // At (0,4) the archer is 4 tiles from the knight and loses the bonus; at (1,0), 1 tile
        // away, it gets it back after a short wait.
        Place(archer, 0, 4);
        Assert.Equal(0, archer.CurrentResistance);
        Place(archer, 1, 0);
        ArenaScene.Wait(0.1f);
        Assert.Equal(1, archer.CurrentResistance);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Archer_HuntMarksAddDamage_ChampionEnragesWhileWounded()
    {
        UnitBe archer = At(0, 1), champion = At(9, 0);
        Cast(archer, AbilitySlot.Unit1, 9, 0);
        ArenaScene.Wait(1f);
        Assert.Equal(7, champion.CurrentHP);
        // The first shot takes the champion to 7, and the second takes 4 more to reach 3.
        Cast(archer, AbilitySlot.Unit1, 9, 0);
        ArenaScene.Wait(1f);
        Assert.Equal(3, champion.CurrentHP);
        // One mark, holding both shots' stacks.
        Assert.Equal(2, Assert.Single(champion.State.GetEffects(7)).Value);

        // The wounded champion has 1 resistance; after a heal of 2 it has 0.
        Assert.Equal(1, champion.CurrentResistance);
        champion.Heal(2, null, null);
        Assert.Equal(0, champion.CurrentResistance);

        // The crippling shot's slow lasts through the target's next turn.
        UnitBe sentry = At(9, 1);
        Cast(archer, AbilitySlot.Unit2, 9, 1);
        ArenaScene.Wait(1f);
        // The slow is still set after the turn ends.
        EndTurn();
        Assert.True(Has(sentry, UnitBe.EPropertyModifiers.Slow));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Fairy_GrabsInTwoSteps_UnlessImmune_AndIgnoresArmor()
    {
        UnitBe fairy = At(1, 3), lancer = At(8, 3), knight = At(9, 3);
        // The last argument is the step: step 1 picks the lancer at (8,3), step 2 picks the tile
        // it is moved to.
        Assert.True(Cast(fairy, AbilitySlot.Unit2, 8, 3, 1));
        Assert.True(Cast(fairy, AbilitySlot.Unit2, 7, 4, 2));
        ArenaScene.Wait(1.5f);
        Assert.Same(lancer, At(7, 4));
        Assert.Equal(TileBe.EState.unoccupied, MapCreator.TileMap[8, 3].State);

        // The knight's magic shield makes it immune to grabs.
        Assert.True(Cast(fairy, AbilitySlot.Unit2, 9, 3, 1));
        // (7,4) is refused and (6,4) accepted, yet the knight is still at (9,3) after the wait.
        Assert.False(Cast(fairy, AbilitySlot.Unit2, 7, 4, 2));
        Assert.True(Cast(fairy, AbilitySlot.Unit2, 6, 4, 2));
        ArenaScene.Wait(1.5f);
        Assert.Same(knight, At(9, 3));

        // Once the knight's shield is down, the gust goes through its armor.
        knight.TakeDamage(1, null, UnitBe.EAttackModifiers.None);
        Assert.True(Cast(fairy, AbilitySlot.Unit1, 9, 3));
        ArenaScene.Wait(1.5f);
        Assert.Equal(10, knight.CurrentHP);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Healer_HealsAllies_HalfOnItself()
    {
        UnitBe healer = At(0, 2), archer = At(0, 1);
        archer.CurrentHP = 4;
        healer.CurrentHP = 4;
        // An enemy tile is refused.
        Assert.False(Cast(healer, AbilitySlot.Unit1, 9, 0));
        Cast(healer, AbilitySlot.Unit1, 0, 1);
        Cast(healer, AbilitySlot.Unit1, 0, 2);
        ArenaScene.Wait(1.5f);
        // The archer gains 3 and the healer, healing itself, gains 1.
        Assert.Equal(7, archer.CurrentHP);
        Assert.Equal(5, healer.CurrentHP);
        Assert.Equal(0, archer.CurrentResistance);
    }

    [Fact]
    public void Mage_FireballHitsTheEnemiesOfItsCross()
    {
        UnitBe mage = At(0, 3), archer = At(0, 1), champion = At(9, 0), sentry = At(9, 1);
        // A refused cast on an ally tile leaves the mage able to act.
        Assert.False(Cast(mage, AbilitySlot.Unit1, 0, 1));
        Assert.False(mage.HasActed);

        Place(champion, 3, 3);
        Place(sentry, 3, 2);
        Place(archer, 2, 3);
        // The champion is at the centre of the cross, the sentry and the allied archer on its
        // arms.
        Assert.True(Cast(mage, AbilitySlot.Unit1, 3, 3));
        ArenaScene.Wait(2f);
        Assert.Equal(7, champion.CurrentHP);
        Assert.Equal(5, sentry.CurrentHP);
        Assert.Equal(8, archer.CurrentHP);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Sentry_GainsPowerEachRoundItStays_LosesItOnHitsAndMoves()
    {
        UnitBe sentry = At(9, 1), archer = At(0, 1);
        EndTurn();
        EndTurn();
        // Each full round of two EndTurns adds 1 damage: 3 after one round, 4 after two.
        Assert.Equal(3, sentry.CurrentDamage);
        EndTurn();
        EndTurn();
        Assert.Equal(4, sentry.CurrentDamage);

        sentry.TakeDamage(1, archer, UnitBe.EAttackModifiers.None);
        // A hit takes off 1 and a move takes off 1 more.
        Assert.Equal(3, sentry.CurrentDamage);
        sentry.OrderMove(MapCreator.TileMap[8, 2], false);
        Assert.Equal(2, sentry.CurrentDamage);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Aquamancer_DropHealsSlowsAndGivesAMove_TwoWallsATurn()
    {
        UnitBe aquamancer = At(9, 2), lancer = At(8, 3);
        AquamancerBe aqua = (AquamancerBe)aquamancer;
        Assert.True(Cast(aqua, AbilitySlot.Unit1, 8, 2));
        ArenaScene.Wait(1.5f);
        // After the drop, Capacity2 cannot be cast in the same turn.
        Assert.False(aqua.CanCast(EActType.Capacity2));

        lancer.CurrentHP = 5;
        lancer.HasMoved = true;
        Place(lancer, 8, 2);
        // Placed onto the drop's tile, the lancer goes from 5 to 7 HP, is slowed and may move
        // again. Every tile it can reach is 1 away.
        Assert.Equal(7, lancer.CurrentHP);
        Assert.True(Has(lancer, UnitBe.EPropertyModifiers.Slow));
        Assert.True(lancer.CanMove());
        Assert.All(lancer.GetMovingRadius(), p => Assert.Equal(1, p.Distance(lancer.Position)));

        // A new round: a wall, then a second one, and no more.
        EndTurn();
        EndTurn();
        Assert.True(Cast(aqua, AbilitySlot.Unit2, 7, 2));
        // After one wall Capacity2 is still open and Capacity1 is closed; the second wall uses up
        // the turn.
        Assert.True(aqua.CanCast(EActType.Capacity2));
        Assert.False(aqua.CanCast(EActType.Capacity1));
        Assert.True(Cast(aqua, AbilitySlot.Unit2, 7, 1));
        Assert.False(aqua.CanAct());
        ArenaScene.Wait(1.5f);
        Assert.Equal(TileBe.EState.merc, MapCreator.TileMap[7, 1].State);
        Assert.IsType<WaterBlock>(At(7, 2));

        // A third wall takes the place of the oldest.
        EndTurn();
        EndTurn();
        Assert.True(Cast(aqua, AbilitySlot.Unit2, 6, 1));
        ArenaScene.Wait(1.5f);
        // The third wall frees (7,2), the tile of the oldest wall.
        Assert.Equal(TileBe.EState.unoccupied, MapCreator.TileMap[7, 2].State);
        Assert.IsType<WaterBlock>(At(6, 1));
        // Blue's soul count stays 0 through the replaced wall and the wall killed below.
        Assert.Equal(0, Singleton<EndGameManager>.Instance.Souls[(int)ETeam.Blue]);
        // A wall that dies leaves the queue.
        At(7, 1).Die();
        Assert.Same(At(6, 1), Assert.Single(aqua.WaterBlocks));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Lancer_LineHitsTwoTiles_ChargeAddsSpeedOrAnExtraMove()
    {
        UnitBe lancer = At(8, 3), archer = At(0, 1), mage = At(0, 3);
        Place(archer, 7, 3);
        Place(mage, 6, 3);
        Assert.True(Cast(lancer, AbilitySlot.Unit1, 6, 3));
        ArenaScene.Wait(1.5f);
        // The line from (8,3) to (6,3) hits the archer at (7,3) and the mage at (6,3).
        Assert.Equal(5, archer.CurrentHP);
        Assert.Equal(4, mage.CurrentHP);

        Assert.True(Cast(lancer, AbilitySlot.Unit2, 8, 3));
        ArenaScene.Wait(1f);
        // The charge gives speed 4, and one EndTurn later it is 3.
        Assert.Equal(4, lancer.CurrentSpeed);
        EndTurn();
        Assert.Equal(3, lancer.CurrentSpeed);

        // Cast after the lancer has moved, the charge gives another move and sets the Slow flag.
        lancer.HasMoved = true;
        Cast(lancer, AbilitySlot.Unit2, 8, 3);
        ArenaScene.Wait(1f);
        Assert.True(lancer.CanMove());
        Assert.True(Has(lancer, UnitBe.EPropertyModifiers.Slow));
        Assert.Empty(EngineHost.Exceptions);
    }
}
