/*
 * While applied, the target's immune effect types include HexAffliction, Grab and SlowAffliction:
 * apply adds all three and unapply removes all three again.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectImmunity : EffectType
{
    public void ApplyTo(Effect effect, UnitBe target)
    {
        target.State.ImmuneEffects.Add(EEffectType.HexAffliction);
        target.State.ImmuneEffects.Add(EEffectType.Grab);
        target.State.ImmuneEffects.Add(EEffectType.SlowAffliction);
    }

    public void UnApplyTo(Effect effect, UnitBe target)
    {
        target.State.ImmuneEffects.Remove(EEffectType.HexAffliction);
        target.State.ImmuneEffects.Remove(EEffectType.Grab);
        target.State.ImmuneEffects.Remove(EEffectType.SlowAffliction);
    }
}
