using UnityEngine;

/// <summary>
/// Mods weakness of target's unit
/// </summary>
public class WeaknessEffect : EffectType
{
    public void ApplyTo(Effect effect, UnitBe target)
    {
        // Unapplying with a different Value leaves the weakness changed.
        target.CurrentWeakness += effect.Value;
    }

    public void UnApplyTo(Effect effect, UnitBe target)
    {
        target.CurrentWeakness -= effect.Value;
    }
}
