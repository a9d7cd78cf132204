/*
 * Sets the IgnoreArmor flag in the target's attack modifiers, which HPMod passes to TakeDamage
 * when this unit applies a damaging effect. Unapply clears the flag if set, however many applies
 * preceded it.
 */
using UnityEngine;

public class IgnoreArmorProperty : EffectType
{
    public void ApplyTo(Effect effect, UnitBe target)
    {
        UnitBe.EAttackModifiers attackModifier = target.attackModifiers;
        FlagsHelper.Set(ref attackModifier, UnitBe.EAttackModifiers.IgnoreArmor);
        target.attackModifiers = attackModifier;
    }

    public void UnApplyTo(Effect effect, UnitBe target)
    {
        if (FlagsHelper.IsSet(target.attackModifiers, UnitBe.EAttackModifiers.IgnoreArmor))
        {
            UnitBe.EAttackModifiers attackModifier = target.attackModifiers;
            FlagsHelper.Unset(ref attackModifier, UnitBe.EAttackModifiers.IgnoreArmor);
            target.attackModifiers = attackModifier;
        }
    }
}
