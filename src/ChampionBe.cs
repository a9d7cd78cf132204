/*
 * Champion unit that gains a unique Enrage resistance effect while its HP is at or below
 * Constants.WOUNDED_HP and loses it once its HP rises above that. The check runs after every
 * damage and every heal, once the base handling has updated CurrentHP.
 */
using System.Collections.Generic;

public class championBe : UnitBe
{
    public championBe()
    {
        UnitType = EUnit.Champion;
        AttackType = EAttackFXType.Physical;
    }

    void AddEnrage()
    {
        // The HasEffect guard stops Enrage from being added again while repeated hits keep the
        // unit wounded.
        if (!State.HasEffect((int)EEffectID.Enrage))
        {
            State.AddEffect(new Effect
            {
                AppliedBy = this,
                EffectColor = EEffectColor.Bonus,
                Description = "$EFFECT_ENRAGE_DESC$",
                Name = "$EFFECT_ENRAGE$",
                ID = (int)EEffectID.Enrage,
                MidTurns = -1,
                Type = EEffectType.ResistanceMod,
                Value = 1,
                Unique = true,
                IconID = 315,
                FXID = 19
            });

            return;
        }
    }
    void RemoveEnrage()
    {
        if (State.HasEffect((int)EEffectID.Enrage))
            State.RemoveEffects((int)EEffectID.Enrage);
    }

    public override void TakeDamage(int iDamages, UnitBe attacker, EAttackModifiers modifiers, int spellID)
    {
        base.TakeDamage(iDamages, attacker, modifiers, spellID);
        // The base call runs first, so this threshold test sees the HP left after the damage.
        if (CurrentHP <= Constants.WOUNDED_HP)
            AddEnrage();
        else
            RemoveEnrage();
    }

    public override void Heal(int iHeal, UnitBe appliedBy, List<Effect> effects, int spellID)
    {
        base.Heal(iHeal, appliedBy, effects, spellID);
        // A heal that lifts HP above the threshold removes Enrage, and a heal that leaves the unit
        // wounded keeps it.
        if (CurrentHP <= Constants.WOUNDED_HP)
            AddEnrage();
        else
            RemoveEnrage();
    }
}
