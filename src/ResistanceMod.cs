using UnityEngine;

/// <summary>
/// Mods resistance of target's unit
/// </summary>
public class ResistanceMod : EffectType
{
    public void ApplyTo(Effect effect, UnitBe target)
    {
        // The same Value must be used to unapply, or the change does not fully reverse.
        target.CurrentResistance += effect.Value;
    }

    public void UnApplyTo(Effect effect, UnitBe target)
    {
        target.CurrentResistance -= effect.Value;
    }
}
