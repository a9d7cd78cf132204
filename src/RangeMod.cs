using UnityEngine;

/// <summary>
/// Modifies range of the unit
/// </summary>
public class RangeMod : EffectType
{
    public void ApplyTo(Effect effect, UnitBe target)
    {
        // Adds to the modifier and leaves the unit's base range as it is.
        target.RangeModifier += effect.Value;
    }

    public void UnApplyTo(Effect effect, UnitBe target)
    {
        target.RangeModifier -= effect.Value;
    }
}
