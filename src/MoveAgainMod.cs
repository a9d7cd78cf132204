using UnityEngine;

/// <summary>
/// Gives another move action to target
/// </summary>
public class MoveAgainMod : EffectType
{
    public void ApplyTo(Effect effect, UnitBe target)
    {
        // Nothing is taken back on unapply; a charge that was given stays.
        target.AddMoveCharge(effect.Value);
    }

    public void UnApplyTo(Effect effect, UnitBe target)
    {
    }
}
