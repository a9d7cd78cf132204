/*
 * Healer unit whose first ability targets an ally, itself included. It turns and plays its
 * animation, then after the delay heals with CurrentDamage and adds the spell's effects. Healing
 * itself gives half the amount, and a target already at full HP first receives a two-turn
 * resistance bonus.
 */
using UnityEngine;
using System.Collections;

public class healerBe : UnitBe
{
    public Transform teamTile;

    public healerBe()
    {
        UnitType = EUnit.Healer;
        AttackType = EAttackFXType.Support;
    }

    public override bool FirstAction(TilePosition target, int step = 1)
    {
        UnitBe TargetUnit = Singleton<Game>.Instance.GetUnit(target);

        // Empty tiles and enemy units are refused.
        if (TargetUnit == null || TargetUnit.TeamID != TeamID)
            return false;

        Spell spell = Singleton<SpellDatabase>.Instance.Spells[Abilities[0].SelectedID];
        float Delay = spell.AnimationDelay;

        float FaceDelay = Act(target, Delay) - Delay;

        StartCoroutine(FaceTarget(target, FaceDelay, Delay));
        Delay += FaceDelay;

        StartCoroutine(ApplyEffect(Delay, TargetUnit, spell));

        StartCoroutine(LaunchAnim(FaceDelay, "TAttack"));

        Events.Instance.Raise(new OnActiveUnitHasActedEvent() { Unit = this, type = EActType.Capacity1 });
        return true;
    }

    protected override IEnumerator ApplyEffect(float delay, UnitBe target, Spell spell)
    {
        yield return new WaitForSeconds(delay);

        int iDamage = CurrentDamage;

        // Integer division rounds down, so a damage of 5 heals only 2 on the healer itself.
        if (target == this)
            iDamage /= 2;

        // The full-HP check runs before the heal, so only a target that starts at full HP gets the
        // resistance bonus.
        if (target.CurrentHP == target.MaxHP)
        {
            target.State.AddEffect(new Effect
            {
                AppliedBy = this,
                IconID = 310,
                MidTurns = 2,
                Type = EEffectType.ResistanceMod,
                Value = 1,
                Target = ETarget.Ally,
                FXID = 13
            });
        }

        target.Heal(iDamage, this, spell.Effects, spell.ID);

        for (int i = 0; i < spell.Effects.Count; i++)
            target.State.AddEffect(spell.Effects[i].Clone(this));
    }
}
