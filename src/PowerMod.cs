/*
 * Adds effect.Value to the target's uncalculated damage on apply and subtracts it on unapply,
 * passing each result to SetDamage.
 */
using UnityEngine;

/// <summary>
/// Modifies power of the unit
/// </summary>
public class PowerMod : EffectType
{
    public void ApplyTo(Effect effect, UnitBe target)
    {
        target.SetDamage(target.UncalculedCurrentDamage + effect.Value);
    }

    public void UnApplyTo(Effect effect, UnitBe target)
    {
        target.SetDamage(target.UncalculedCurrentDamage - effect.Value);
    }
}
