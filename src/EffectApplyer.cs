/*
 * Dispatches effects to handler objects keyed by effect type, built once in the static constructor
 * and shared by every effect of that type. Apply and unapply both look up effect.Type, so an
 * effect must keep the same Type between the two calls for its change to be reversed.
 */
using System.Collections.Generic;
using UnityEngine;

public static class EffectApplyer
{
    private static readonly Dictionary<EEffectType, EffectType> _effectType;

    static EffectApplyer()
    {
        // DamageMod and PowerMod both map to the PowerMod handler and so act the same; effect
        // types without an entry, such as Poison, do nothing here.
        _effectType = new Dictionary<EEffectType, EffectType>
        {
            {EEffectType.FlyPropertyAdder, new FlyProperty()},
            {EEffectType.IgnoreArmorModifier, new IgnoreArmorProperty()},
            {EEffectType.CureAfflictions, new Cure()},
            {EEffectType.MaxHPMod, new MaxHPMod()},
            {EEffectType.HPMod, new HPMod()},
            {EEffectType.DamageMod, new PowerMod()},
            {EEffectType.PowerMod, new PowerMod()},
            {EEffectType.ResistanceMod, new ResistanceMod()},
            {EEffectType.MovementMod, new MovementMod()},
            {EEffectType.EffectImmunity, new EffectImmunity()},
            {EEffectType.DamageImmunity, new DamageImmunity()},
            {EEffectType.Shield, new Shield()},
            {EEffectType.MoveAgain, new MoveAgainMod()},
            {EEffectType.Slow, new SlowEffect()},
            {EEffectType.Weakness, new WeaknessEffect()},
            {EEffectType.RangeMod, new RangeMod()},
        };
    }

    public static void ApplyTo(Effect effect, UnitBe target)
    {
        if (_effectType.ContainsKey(effect.Type))
        {
            _effectType[effect.Type].ApplyTo(effect, target);
        }
    }

    public static void UnApplyTo(Effect effect, UnitBe target)
    {
        if (_effectType.ContainsKey(effect.Type))
        {
            _effectType[effect.Type].UnApplyTo(effect, target);
        }
    }
}
