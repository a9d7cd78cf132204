/*
 * Sets the Fly property flag on apply and clears it on unapply, editing a local copy through
 * FlagsHelper and writing it back. The flag is one bit, so two applies followed by one unapply
 * leave it cleared.
 */
using UnityEngine;

public class FlyProperty : EffectType
{
    public void ApplyTo(Effect effect, UnitBe target)
    {
        UnitBe.EPropertyModifiers properties = target.propertyModifiers;
        FlagsHelper.Set(ref properties, UnitBe.EPropertyModifiers.Fly);
        target.propertyModifiers = properties;
    }

    public void UnApplyTo(Effect effect, UnitBe target)
    {
        if (FlagsHelper.IsSet(target.propertyModifiers, UnitBe.EPropertyModifiers.Fly))
        {
            UnitBe.EPropertyModifiers properties = target.propertyModifiers;
            FlagsHelper.Unset(ref properties, UnitBe.EPropertyModifiers.Fly);
            target.propertyModifiers = properties;
        }
    }
}
