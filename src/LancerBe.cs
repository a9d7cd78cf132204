/*
 * Defines a melee unit whose first action hits enemies in an area and whose second action changes
 * its own movement. Both actions start from the shadow's tile when the shadow is displayed. A
 * target more than one tile away is pulled to the midpoint, the same rule GetAOEBasePos applies.
 * Targeting for the first action is limited to tiles in the same row or column, and targetable
 * units are flagged on their animators while the radius is computed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LancerBe : UnitBe
{
    public LancerBe() : base()
    {
        UnitType = EUnit.Lancer;
        AttackType = EAttackFXType.Physical;
    }

    public override void Init(CharacterInfo infos)
    {
        base.Init(infos);
    }

    public override bool FirstAction(TilePosition target, int step = 1)
    {
        Spell slash = SpellDatabase.Instance.Spells[Abilities[0].SelectedID];

        // When the shadow is displayed, its tile is the origin instead of the unit's own.
        TilePosition pos = Shadow.IsDisplayed ? Shadow.Position : Position;

        if (target.Distance(pos) > 1) {
            // Integer midpoint: from (2,2) aiming at (2,4), the target becomes (2,3), next to the
            // lancer.
            target = new TilePosition((target.x + pos.x) / 2, (target.y + pos.y) / 2);
        }

        HashSet<TilePosition> AOE = AOETiles.GetTiles(pos, target, slash.Steps[step - 1].AOEType, slash.Steps[step - 1].Size);
        List<UnitBe> touchedUnits = new List<UnitBe>();
        foreach (var tile in AOE) {
            UnitBe unit = Game.Instance.GetUnit(tile);
            if (unit != null) {
                touchedUnits.Add(unit);
            }
        }

        // The area can hold allies; AOEDamage filters them out.
        return AOEDamage(touchedUnits, target);
    }

    public bool AOEDamage(List<UnitBe> touchedUnits, TilePosition mainTarget)
    {
        this.touchedUnits.Clear();
        // Removes same-team units from the caller's list in place, stepping i only when nothing
        // was removed so no entry is skipped.
        for (int i = 0; i < touchedUnits.Count; ) {
            if (touchedUnits[i].TeamID == TeamID) {
                touchedUnits.RemoveAt(i);
            }
            else {
                ++i;
            }
        }
		if (touchedUnits.Count == 0) {
			// With no enemy in the area the action fails, and no animation, event or effect is
			// started.
			return false;
		}

        for (int i = 0; i < touchedUnits.Count; i++) {
            this.touchedUnits.Add(touchedUnits[i]);
        }

        Spell slash = SpellDatabase.Instance.Spells[Abilities[0].SelectedID];

        float totalDelay = slash.AnimationDelay;
        // Act returns the total time; subtracting the animation delay leaves the time spent
        // turning to face the target.
        float orientationDelay = Act(mainTarget, totalDelay) - totalDelay;
        StartCoroutine(FaceTarget(touchedUnits[0].Position, orientationDelay, totalDelay));
        totalDelay += orientationDelay;

        Events.Instance.Raise(new OnActiveUnitHasActedEvent() { Unit = this, type = EActType.Capacity1 });

        for (int i = 0; i < touchedUnits.Count; i++) {
            UnitBe unit = touchedUnits[i];
            // Hits are staggered 0.18 s apart, so the third enemy is hit 0.36 s after the first.
            float delay = i * 0.18f;
            StartCoroutine(ApplyEffect(totalDelay + delay, unit, slash));
        }
        anim.SetFloat("AttackIndex", 0);
        StartCoroutine(LaunchAnim(orientationDelay, "TAttack"));
        return true;
    }

    public override bool SecondAction(TilePosition target, int step = 1)
    {
        Spell spell = SpellDatabase.Instance.Spells[Abilities[1].SelectedID];

        float delay = spell.AnimationDelay;
        float orientationDelay = Act(target, delay) - delay;
        delay += orientationDelay;

        List<Effect> effects = new List<Effect>();
        if (CanMove()) {
            // Half of CurrentSpeed by integer division, at least 1: speed 5 gives 2, and speed 1
            // gives 0, which becomes 1.
            effects.Add(new Effect() { Type = EEffectType.MovementMod, Value = CurrentSpeed / 2 > 0 ? CurrentSpeed / 2 : 1, MidTurns = 1 });
        }
        else {
            // A unit that cannot move instead gets a Slow and one extra move.
            effects.Add(new Effect() { Type = EEffectType.Slow, MidTurns = 1});
            effects.Add(new Effect() { Type = EEffectType.MoveAgain, Charges = 1, Value = 1 });
        }

        spell.Effects.ForEach((effect) => {
            Effect clonedEffect = effect.Clone();
            // The spell's effects are cloned so the stored ones are not altered, and each clone is
            // linked to the list it joins.
            clonedEffect.ParentEffectList = effects;
            effects.Add(clonedEffect);
        });

        // All the effects land on the lancer itself after the animation and turning delay.
        StartCoroutine(ApplyEffect(delay, this, effects));

        Events.Instance.Raise(new OnActiveUnitHasActedEvent() { Unit = this, type = EActType.Capacity2 });
        return true;
    }

    public override List<TilePosition> GetActingRadius(AbilitySlot slot = AbilitySlot.Unit1, TilePosition position = null, int step = 1)
    {
        if (slot == AbilitySlot.Unit2) {
            return base.GetActingRadius(slot, position, step);
        }
        if (position == null)
            position = Position;
        List<TilePosition> ret = new List<TilePosition>();

        Spell spell = SpellDatabase.Instance.Spells[Abilities[(int)slot].SelectedID];
        if (spell != null) {
            Vector2 range = spell.Steps[step - 1].Range;
            if (spell.Steps[step - 1].AttackType == EAttackType.Projectile)
                range.y += RangeModifier;

            ETarget targetTypes = spell.Steps[step - 1].TargetType;
            for (int i = 0; i < MapCreator.TileMap.GetLength(0); i++) {
                for (int j = 0; j < MapCreator.TileMap.GetLength(1); j++) {
                    TilePosition tmpPos = new TilePosition(i, j);
                    TilePosition pos = Shadow.IsDisplayed ? Shadow.Position : Position;
                    // Only tiles sharing a row or column with the origin count, while the distance
                    // is measured from position.
                    if (IsValidAdjacentTile(tmpPos, false) && (tmpPos.x == pos.x || tmpPos.y == pos.y)) {
                        int distance = TilePosition.Distance(tmpPos, position);
                        if (distance >= range.x && distance <= range.y) {
                            ret.Add(tmpPos);
                            UnitBe unit = Game.Instance.GetUnit(tmpPos);
                            if (unit != null) {
                                if ((targetTypes == ETarget.Self || targetTypes == ETarget.Any || targetTypes == ETarget.AllCharacters) && unit.TeamID == TeamID) {
                                    unit.universalAnimator.SetBool("TargetableAlly", true);
                                }
                                if ((targetTypes == ETarget.Enemy || targetTypes == ETarget.Any || targetTypes == ETarget.AllCharacters || targetTypes == ETarget.EnemyOrEmptyTile) && unit.TeamID != TeamID) {
                                    unit.universalAnimator.SetBool("TargetableEnemy", true);
                                }
                            }
                        }
                    }
                }
            }

            if (NeedLineOfSight) {
                LineSightManager.Instance.FadeOutOfSight(Shadow.ShadowObject.activeSelf ? Shadow.Position : Position, targetTypes);
            }
        }

        return ret;
    }

    public override TilePosition GetAOEBasePos(TilePosition position)
    {
        TilePosition mainTarget = position;
        TilePosition pos = Shadow.IsDisplayed ? Shadow.Position : Position;

        if (mainTarget.Distance(pos) > 1) {
            mainTarget = new TilePosition((mainTarget.x + pos.x) / 2, (mainTarget.y + pos.y) / 2);
        }

        return mainTarget;
    }
}
