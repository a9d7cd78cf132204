/*
 * Mage unit whose first ability casts an area fireball. It gathers the units inside the spell
 * step's area around the target, measured from the shadow's position when the shadow is shown, and
 * drops allies. If any enemy is left, it faces the first one, plays the attack, and schedules a
 * fire-fall effect and the spell on each enemy in turn. The shared touchedUnits list ends up
 * holding the enemies hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class mageBe : UnitBe
{
    public Transform teamTile;
    public Transform FX_FireFall;

    //FIREBALL
    public mageBe()
    {
        UnitType = EUnit.Mage;
        AttackType = EAttackFXType.Magical;
    }

    public override void Init(CharacterInfo infos)
    {
        base.Init(infos);
    }

    public override bool FirstAction(TilePosition target, int step = 1)
    {
        Spell spell = Singleton<SpellDatabase>.Instance.Spells[Abilities[0].SelectedID];
        // step counts from 1, so step 1 reads Steps[0].
        HashSet<TilePosition> tiles = AOETiles.GetTiles(Shadow.IsDisplayed ? Shadow.Position : Position, target, spell.Steps[step - 1].AOEType, spell.Steps[step - 1].Size);
        List<UnitBe> touchedUnits = new List<UnitBe>();

        foreach (TilePosition pos in tiles)
        {
			UnitBe unit = Singleton<Game>.Instance.GetUnit(pos);
			
			if(unit != null)
				touchedUnits.Add(unit);
        }

        return (AOEFireball(touchedUnits, target));
    }

    public bool AOEFireball(List<UnitBe> thisTouchedUnits, TilePosition mainTarget)
    {
        touchedUnits.Clear();

        // i advances only when nothing was removed, so the unit that shifts into slot i after a
        // RemoveAt is still checked.
        for (int i = 0; i < thisTouchedUnits.Count; )
        {
            if (thisTouchedUnits[i].TeamID == TeamID)
                thisTouchedUnits.RemoveAt(i);
            else
                ++i;
        }

        // An area containing only allies, or no units at all, fails and nothing is cast.
        if (thisTouchedUnits.Count == 0)
            return false;

        for (int i = 0; i < thisTouchedUnits.Count; ++i)
            touchedUnits.Add(thisTouchedUnits[i]);

        Spell spell = Singleton<SpellDatabase>.Instance.Spells[Abilities[0].SelectedID];
        float Delay = spell.AnimationDelay;

        float FaceDelay = Act(mainTarget, Delay) - Delay;

        // The facing turns toward the first enemy in the list, which need not be the tile that was
        // clicked.
        StartCoroutine(FaceTarget(thisTouchedUnits[0].Position, FaceDelay, Delay));

        Delay += FaceDelay;

        Events.Instance.Raise(new OnActiveUnitHasActedEvent() { Unit = this, type = EActType.Capacity1 });
        for (int i = 0; i < thisTouchedUnits.Count; ++i)
        {
            UnitBe target = thisTouchedUnits[i];
            // Hits are staggered by 0.25 s. With three enemies, the fire falls at 1, 1.25 and 1.5
            // s, and each spell lands 0.25 s after its fire. These times are fixed and ignore
            // Delay.
            float offset = i * 0.25f;
            StartCoroutine(delayInstantiate(1f + offset, FX_FireFall, target));
            StartCoroutine(ApplyEffect(1.25f + offset, target, spell));
        }
        anim.SetFloat("AttackIndex", 0);
        StartCoroutine(LaunchAnim(FaceDelay, "TAttack"));

        return true;
    }

    IEnumerator delayInstantiate(float delay, Transform prefab, UnitBe target)
    {
        yield return new WaitForSeconds(delay);

        // A fixed offset from the unit's display position places the fire-fall effect.
        Vector3 offset = new Vector3(0.217f, 0.698f, 0);

        Vector3 pos = target.transform.position;

        if (target != null)
            pos = target.display.transform.position;

        Instantiate(prefab, pos + offset, Quaternion.identity);
    }
}
