/*
 * Declares the shield-break unit event and the Shield handler, which sets the Shielded property
 * flag on apply and clears it on unapply when set. The flag is one bit, so overlapping shields are
 * not counted and one unapply clears it.
 */
using UnityEngine;

public class OnShieldBreakEvent : UnitEvent {
}


/// <summary>
/// Reduces damages taken up to the specified amount
/// </summary>
public class Shield : EffectType
{
    public void ApplyTo(Effect effect, UnitBe target)
    {
        UnitBe.EPropertyModifiers properties = target.propertyModifiers;
        FlagsHelper.Set(ref properties, UnitBe.EPropertyModifiers.Shielded);
        target.propertyModifiers = properties;
    }

    public void UnApplyTo(Effect effect, UnitBe target)
    {
        if (FlagsHelper.IsSet(target.propertyModifiers, UnitBe.EPropertyModifiers.Shielded))
        {
            UnitBe.EPropertyModifiers properties = target.propertyModifiers;
            FlagsHelper.Unset(ref properties, UnitBe.EPropertyModifiers.Shielded);
            target.propertyModifiers = properties;
        }
    }
}
