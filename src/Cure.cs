using UnityEngine;

/// <summary>
/// Removes all negative effects
/// </summary>
public class Cure : EffectType
{
    public void ApplyTo(Effect effect, UnitBe target)
    {
        // Removes these three affliction types and nothing else.
        target.State.RemoveEffects(EEffectType.HexAffliction);
        target.State.RemoveEffects(EEffectType.Poison);
        target.State.RemoveEffects(EEffectType.SlowAffliction);
    }

    public void UnApplyTo(Effect effect, UnitBe target)
    {
        // Nothing to unapplied, the effect is removed
    }
}
