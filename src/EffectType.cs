/// <summary>
/// Contract for applying an effect to a unit and removing it again, followed by enumerations that
/// name effect kinds, the moments an effect can trigger, effect colour categories, effect
/// identifiers and the ways charges are gained. The ApplyTo and UnApplyTo methods both receive the
/// effect and the target unit. Effect identifiers start at 1, so the default value 0 matches no
/// named member.
/// </summary>
public interface EffectType
{
    void ApplyTo(Effect effect, UnitBe target);
    void UnApplyTo(Effect effect, UnitBe target);
}

public enum EEffectType
{
    HPMod,
    MaxHPMod,
    MovementMod,
    ResistanceMod,
    DamageMod,
    PowerMod,
    IgnoreArmorModifier,
    FlyPropertyAdder,
    CureAfflictions,
    SlowAffliction,
    HexAffliction,
    Grab,
    Custom,
    EffectImmunity,
    DamageImmunity,
    Shield,
    MoveAgain,
    Slow,
    Weakness,
    RangeMod,
    Poison
}

public enum EEffectApplyType
{
    Passive,
    OnDamaging,
    OnActing,
    OnDamaged,
    OnWillBeDamaged,
    OnTeamTurn,
    OnOtherTeamTurn
}

public enum EEffectColor
{
    Bonus,
    Malus,
    Affliction
}

public enum EEffectID
{
    HexAffliction = 1,
    SlowAffliction,
    Lone,
    KnightAura,
    FlyProperty,
    IgnoreArmorAttack,
    Hunted,
    MagicShield,
    TurretStay,
    VertuousProtection,
    RuneOfPower,
    Enrage
}

public enum EChargeType
{
    None,
    GainChargeOnOtherTeamTurn,
    GainChargeOnTeamTurn,
    GainChargeOnWillBeDamaged,
    GainChargeOnDamaged,
    GainChargeOnKill,
    GainChargeOnDamage,
    GainChargeOnAct
}

public enum EUnitFXType
{
    Bonus
}
