/*
 * Sets the Slow property flag on apply and clears it on unapply, editing a local copy through
 * FlagsHelper and writing it back. As a single bit it is not counted, so one unapply undoes
 * several applies.
 */
using UnityEngine;

public class SlowEffect : EffectType
{
    public void ApplyTo(Effect effect, UnitBe target)
    {
        UnitBe.EPropertyModifiers properties = target.propertyModifiers;
        FlagsHelper.Set(ref properties, UnitBe.EPropertyModifiers.Slow);
        target.propertyModifiers = properties;
    }

    public void UnApplyTo(Effect effect, UnitBe target)
    {
        if (FlagsHelper.IsSet(target.propertyModifiers, UnitBe.EPropertyModifiers.Slow))
        {
            UnitBe.EPropertyModifiers properties = target.propertyModifiers;
            FlagsHelper.Unset(ref properties, UnitBe.EPropertyModifiers.Slow);
            target.propertyModifiers = properties;
        }
    }
}
