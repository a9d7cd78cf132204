using UnityEngine;

/// <summary>
/// Modidies the movement range of target's unit
/// </summary>
public class MovementMod : EffectType
{
    public void ApplyTo(Effect effect, UnitBe target)
    {
        // Apply and unapply have to be called in pairs with the same Value, or the speed drifts.
        target.CurrentSpeed += effect.Value;
    }

    public void UnApplyTo(Effect effect, UnitBe target)
    {
        target.CurrentSpeed -= effect.Value;
    }
}
