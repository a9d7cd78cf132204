/*
 * While applied, the target's immune effect types include HPMod: apply adds that type and unapply
 * removes it again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Immune to damagess
/// </summary>
public class DamageImmunity : EffectType
{
    public void ApplyTo(Effect effect, UnitBe target)
    {
        target.State.ImmuneEffects.Add(EEffectType.HPMod);
    }

    public void UnApplyTo(Effect effect, UnitBe target)
    {
        target.State.ImmuneEffects.Remove(EEffectType.HPMod);
    }
}
