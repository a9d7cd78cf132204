using UnityEngine;

/// <summary>
/// Modidies the max HP of target's unit
/// </summary>
public class MaxHPMod : EffectType
{
    public void ApplyTo(Effect effect, UnitBe target)
    {
        // Current HP moves by the same amount as the max, so +10 takes a unit at 30/40 to 40/50;
        // undoing it can bring current HP down to 0 or below.
        target.MaxHP += effect.Value;
        target.CurrentHP += effect.Value;
    }

    public void UnApplyTo(Effect effect, UnitBe target)
    {
        target.MaxHP -= effect.Value;
        target.CurrentHP -= effect.Value;
    }
}
