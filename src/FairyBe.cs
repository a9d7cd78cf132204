/*
 * Fairy support unit. On Init it gives itself two lasting ally-targeted effects, a fly property
 * and armor-ignoring attacks. Its ApplyEffect override sets HP-changing effects to the negated
 * damage. Its second ability takes two steps: step 1 picks a unit, and step 2 picks an empty tile
 * to which that unit is blown with a wind effect, unless the unit is a grab-immune enemy. The
 * picked unit is kept in firstTarget between the two calls, so step 1 must run before step 2.
 */
using UnityEngine;
using System.Collections;

public class fairyBe : UnitBe
{
    public GameObject WindFX;
    UnitBe firstTarget;

    public fairyBe()
    {
        UnitType = EUnit.Fairy;
        AttackType = EAttackFXType.Support;
    }

    public override void Init(CharacterInfo infos)
    {
        base.Init(infos);

        State.AddEffect(new Effect
        {
            ID = (int)EEffectID.FlyProperty,
            Type = EEffectType.FlyPropertyAdder,
            MidTurns = -1,
            AppliedBy = this,
            Target = ETarget.Ally
        });

        State.AddEffect(new Effect
        {
            ID = (int)EEffectID.IgnoreArmorAttack,
            Type = EEffectType.IgnoreArmorModifier,
            MidTurns = -1,
            AppliedBy = this,
            Target = ETarget.Ally,
        });
    }

    protected override IEnumerator ApplyEffect(float delay, UnitBe target, Spell spell)
    {
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < spell.Effects.Count; i++)
        {
            Effect effect = spell.Effects[i].Clone(this);

            // HPMod effects take the negated current damage, so damage 4 gives value -4.
            if (effect.Type == EEffectType.HPMod)
                effect.Value = -CurrentDamage;

            target.State.AddEffect(effect);
        }

    }

    bool SetTarget(TilePosition target)
    {
        UnitBe TargetUnit = Singleton<Game>.Instance.GetUnit(target);

        // Step 1 fails when the position is null or when the fairy picks itself.
        if (target == null || TargetUnit == this)
            return false;

        firstTarget = TargetUnit;
        return true;
    }

    bool LaunchSpell(TilePosition target)
    {
        // Step 2 needs an empty destination and a unit stored by step 1.
        if (Singleton<Game>.Instance.GetUnit(target) != null || firstTarget == null)
            return false;

        // The attack trigger fires even when the move below is skipped for a grab-immune enemy.
        anim.SetTrigger("TAttack");

        Spell spell = Singleton<SpellDatabase>.Instance.Spells[Abilities[0].SelectedID];

        float Delay = spell.AnimationDelay;
        float FaceDelay = Act(target, Delay) - Delay;

		// Allies are always moved, and enemies are moved only when they are not immune to Grab.
		if (!firstTarget.State.ImmuneEffects.Contains(EEffectType.Grab) || firstTarget.TeamID == TeamID) 
		{
			StartCoroutine(MoveUnit(1f, firstTarget, target));
			StartCoroutine(FaceTarget(target, FaceDelay, Delay));
		}

        Delay += FaceDelay;

        Events.Instance.Raise(new OnActiveUnitHasActedEvent() { Unit = this, type = EActType.Capacity2 });

        return true;
    }

    public override bool SecondAction(TilePosition target, int step = 1)
    {
        if (step == 1)
            return SetTarget(target);
        if (step == 2)
            return LaunchSpell(target);
        return false;
    }

    IEnumerator MoveUnit(float delay, UnitBe targetUnit, TilePosition destination)
    {
        // The destination tile is set to the merc state at once, before either wait.
        Singleton<Game>.Instance.GetTile(destination).State = TileBe.EState.merc;
        // The total wait equals delay, split into delay − 0.3 before the wind effect and 0.3
        // before the move. With the delay of 1 passed above, that is 0.7 then 0.3.
        yield return new WaitForSeconds(delay - 0.3f);

        float rot_z = 0;

        // The wind effect's rotation follows the direction from the unit to the destination; any
        // other direction leaves it at 0.
        switch (targetUnit.Position.GetDirection(destination))
        {
            case EDirection.Up:
                rot_z = 0;
                break;
            case EDirection.Left:
                rot_z = 110;
                break;
            case EDirection.Down:
                rot_z = 180;
                break;
            case EDirection.Right:
                rot_z = 290;
                break;
        }
        Instantiate(WindFX, targetUnit.transform.position, Quaternion.Euler(0, 0, rot_z));

        yield return new WaitForSeconds(0.3f);
        targetUnit.OrderMove(Singleton<Game>.Instance.GetTile(destination), true);
    }
}
