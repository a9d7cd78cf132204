/*
 * Heals or damages by the sign of effect.Value: a positive value heals that much, otherwise the
 * negated value is dealt as damage with the applier's attack modifiers, or None without an
 * applier; e.g. -5 deals 5. Unapply does nothing.
 */
using UnityEngine;

/// <summary>
/// Heal or damage target
/// </summary>
public class HPMod : EffectType
{
    public void ApplyTo(Effect effect, UnitBe target)
    {
        if (effect.Value > 0) {

            target.Heal(effect.Value, effect.AppliedBy, effect.ParentEffectList);
        } else {
            UnitBe appliedBy = effect.AppliedBy;
            UnitBe.EAttackModifiers attackModifiers = UnitBe.EAttackModifiers.None;
            if(appliedBy != null) {
                attackModifiers = appliedBy.attackModifiers;

            }
            int damage = -effect.Value;
            target.TakeDamage(damage, appliedBy, attackModifiers);

        }
    }

    public void UnApplyTo(Effect effect, UnitBe target)
    {
    }
}
