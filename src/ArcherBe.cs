/*
 * Archer unit whose first ability shoots an enemy unit. It turns to face the target, plays the
 * attack animation and, once the spell's animation delay has passed, applies the spell's effects
 * and deals damage. The damage grows with the Hunted stacks this archer already has on the target,
 * and each shot renews that mark with one more stack, capped at Effect.MaxStacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class archerBe : UnitBe
{
    public archerBe()
    {
        UnitType = EUnit.Archer;
        AttackType = EAttackFXType.Physical;
    }

    public override void Init(CharacterInfo infos)
    {
        base.Init(infos);
    }

    //ARROW
    public override bool FirstAction(TilePosition target, int step = 1)
    {
        UnitBe TargetUnit = Singleton<Game>.Instance.GetUnit(target);

        // Empty tiles and allied units are refused, and returning false means no action is taken.
        if (TargetUnit == null || TargetUnit.TeamID == TeamID)
            return false;

        Spell Firstattack = Singleton<SpellDatabase>.Instance.Spells[Abilities[0].SelectedID];

        float Delay = Firstattack.AnimationDelay;

        // Act's result minus the animation delay is used as the time spent turning, and the hit is
        // pushed back by that much. For example, a delay of 0.5 and an Act result of 0.8 give a
        // FaceDelay of 0.3 and a hit at 0.8.
        float FaceDelay = Act(target, Delay) - Delay;
        Delay += FaceDelay;

        StartCoroutine(FaceTarget(target, FaceDelay, Delay));
        StartCoroutine(InflictFirstAttackEffects(Delay, TargetUnit, CurrentDamage, Firstattack.Effects));

        touchedUnit = TargetUnit;

        anim.SetFloat("AttackIndex", 0);
        StartCoroutine(LaunchAnim(FaceDelay, "TAttack"));

        Events.Instance.Raise(new OnActiveUnitHasActedEvent() { Unit = this, type = EActType.Capacity1 });
        return true;
    }

    IEnumerator InflictFirstAttackEffects(float delay, UnitBe target, int iDamage, List<Effect> effects)
    {
        yield return new WaitForSeconds(delay);

        // Stacks are counted before the new mark is applied, so the bonus uses the old count. With
        // 2 stacks from this archer, the mark becomes 3 and the damage is CurrentDamage + 2.
        int iHuntedEffects = 0;
        List<Effect> targetEffects = target.State.GetEffects((int)EEffectID.Hunted);
        if (targetEffects != null)
        {
            foreach (Effect effect in targetEffects)
                if (effect.AppliedBy == this)
                    iHuntedEffects += effect.Value;
        }

        foreach (Effect effect in effects)
        {
            Effect tmp = effect.Clone();
            tmp.AppliedBy = this;

            if (tmp.ID == (int)EEffectID.Hunted)
            {
                // The new mark holds this archer's earlier stacks plus one.
                tmp.Value = iHuntedEffects + 1;

                if (tmp.Value > Effect.MaxStacks)
                    tmp.Value = Effect.MaxStacks;

                // The earlier mark is removed before the merged one is added, so the target does
                // not keep both.
                target.State.RemoveEffects(tmp.ID, this);
            }
            
            target.State.AddEffect(tmp);
        }

        target.TakeDamage(iDamage + iHuntedEffects, this, attackModifiers, Abilities[0].SelectedID);
    }
}
