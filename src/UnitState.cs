/*
 * Holds a unit's active effects and decides when they apply, gain charges and expire. While the
 * component is enabled it listens for damage, action and team-turn-end events. Each handler
 * applies or charges the effects whose ApplyType or ChargeType matches, and most handlers first
 * call UpdateEffects. UpdateEffects rebuilds the modifiers: every effect is unapplied, and only
 * Passive ones with turns left are reapplied, so their modifiers do not stack. Init must be called
 * with the owning unit before any event arrives, since every handler reads it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UnitState : MonoBehaviour
{
    public enum EUpdateType
    {
        Turn,
        MidTurn,
        Update
    }

    /// <summary>
    /// The unit whose effects these are; set by Init.
    /// </summary>
    private UnitBe _Unit;

	public List<Effect> Effects = new List<Effect>();
    /// <summary>
    /// Effect types and family types that AddEffect refuses.
    /// </summary>
    public List<EEffectType> ImmuneEffects = new List<EEffectType>();

    public void Init(UnitBe unit)
    {
        _Unit = unit;
    }

    void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so a disabled state ignores these
        // events.
        Events.Instance.AddListener<OnIsHurtEvent>(HandleOnIsHurt);
        Events.Instance.AddListener<OnWillBeHurtEvent>(HandleOnWillBeHurt);
        Events.Instance.AddListener<OnActionEvent>(HandleOnUnitAction);
        Events.Instance.AddListener<OnTeamHasFinishedTurnEvent>(HandleOnTeamHasFinishedTurn);
    }

    void OnDisable()
    {
        Events.Instance.RemoveListener<OnIsHurtEvent>(HandleOnIsHurt);
        Events.Instance.RemoveListener<OnWillBeHurtEvent>(HandleOnWillBeHurt);
        Events.Instance.RemoveListener<OnActionEvent>(HandleOnUnitAction);
        Events.Instance.RemoveListener<OnTeamHasFinishedTurnEvent>(HandleOnTeamHasFinishedTurn);
    }

    /// <summary>
    /// OnActing effects are applied after the action's own time plus 1.1 seconds, so they land
    /// after the action has played out rather than at once; one removed by then is not applied.
    /// </summary>
    private void HandleOnUnitAction(OnActionEvent e)
    {
        if (e.Unit == _Unit) {
            for (int i = 0; i < Effects.Count; i++) {
                if (Effects[i].ChargeType == EChargeType.GainChargeOnAct)
                    Effects[i].GainCharge(_Unit);
                if (Effects[i].ApplyType == EEffectApplyType.OnActing)
                    StartCoroutine(ApplyEffectAfterDelay(e.Time + 1.1f, Effects[i]));
            }
        }
    }

    IEnumerator ApplyEffectAfterDelay(float delay, Effect effect)
    {
        yield return new WaitForSeconds(delay);
        if (Effects.Contains(effect))
            ApplyEffect(effect);
    }    

    private void HandleOnWillBeHurt(OnWillBeHurtEvent e)
    {
        // Runs for every unit's state on any such event, before the check that the event concerns
        // this unit.
        UpdateEffects();
        if (e.Unit == _Unit) {
            for (int i = 0; i < Effects.Count; i++) {
                if (Effects[i].ChargeType == EChargeType.GainChargeOnWillBeDamaged)
                    Effects[i].GainCharge(_Unit);
                if (Effects[i].ApplyType == EEffectApplyType.OnWillBeDamaged)
                    ApplyEffect(Effects[i]);
            }
        }
    }

    private void HandleOnTeamHasFinishedTurn(OnTeamHasFinishedTurnEvent e)
    {
        UpdateEffects();
        for (int i = 0; i < Effects.Count; i++) {
            // At the end of the unit's own team's turn, OnTeamTurn effects fire and
            // GainChargeOnTeamTurn effects gain a charge.
            if (e.TeamID == _Unit.TeamID && Effects[i].ChargeType == EChargeType.GainChargeOnTeamTurn)
                Effects[i].GainCharge(_Unit);
            if (e.TeamID == _Unit.TeamID && Effects[i].ApplyType == EEffectApplyType.OnTeamTurn)
                ApplyEffect(Effects[i]);

            // Other-team effects fire when the enemy team ends its turn; a Neutral unit treats
            // every team's turn end as another team's.
            if (_Unit.TeamID == ETeam.Neutral || e.TeamID == Team.GetEnemyTeam(_Unit.TeamID).TeamID) {
                if (Effects[i].ChargeType == EChargeType.GainChargeOnOtherTeamTurn)
                    Effects[i].GainCharge(_Unit);
            }
            if (_Unit.TeamID == ETeam.Neutral || e.TeamID == Team.GetEnemyTeam(_Unit.TeamID).TeamID) {
                if (Effects[i].ApplyType == EEffectApplyType.OnOtherTeamTurn)
                    ApplyEffect(Effects[i]);
            }
        }
    }

    public void AddEffects(List<Effect> effects)
    {
        for (int i = 0; i < effects.Count; i++) {
            // Each effect is cloned so the unit holds its own copy of charges and turns.
            AddEffect(effects[i].Clone());
        }
    }
	
	private void HandleOnIsHurt(OnIsHurtEvent e)
    {
        UpdateEffects();
        if (e.Unit == _Unit) {
            for (int i = 0; i < Effects.Count; i++) {
                if (Effects[i].ChargeType == EChargeType.GainChargeOnDamaged)
                    Effects[i].GainCharge(_Unit);
                if (Effects[i].ApplyType == EEffectApplyType.OnDamaged)
                    ApplyEffect(Effects[i]);
            }
        }
        // The same hurt event also reaches the attacker's state, for OnDamaging effects.
        if (e.AttackingUnit == _Unit) {
            for (int i = 0; i < Effects.Count; i++) {
                if (Effects[i].ChargeType == EChargeType.GainChargeOnDamage)
                    Effects[i].GainCharge(_Unit);
                if (Effects[i].ApplyType == EEffectApplyType.OnDamaging)
                    ApplyEffect(Effects[i]);
            }
        }
	}
	
	public void AddEffect(Effect effect)
	{
        // Effects without an applier skip the team filter.
        if (effect.AppliedBy != null) {
            bool sameTeam = effect.AppliedBy.TeamID == _Unit.TeamID;
            // An ally's Enemy or EnemyTeam effect, or an enemy's Team or Self effect, is dropped
            // without notice.
            if ((sameTeam && effect.Target == ETarget.Enemy) || (sameTeam && effect.Target == ETarget.EnemyTeam) || (!sameTeam && effect.Target == ETarget.Team) || (!sameTeam && effect.Target == ETarget.Self))
                return;
        }
        // A dead unit gets nothing, not even the immunity text.
        if (_Unit.Alive()) {
            if (!ImmuneEffects.Contains(effect.Type) && !ImmuneEffects.Contains(effect.FamilyType)) {
                // Unique replaces every effect with this ID; UserUnique replaces only those from
                // the same applier.
                if (effect.Unique)
                    RemoveEffects(effect.ID);
                else if (effect.UserUnique)
                    RemoveEffects(effect.ID, effect.AppliedBy);

                // A Passive effect is applied here once, and UpdateEffects below removes and
                // reapplies it, so its net state stays applied exactly once.
                if (effect.ApplyType == EEffectApplyType.Passive)
                    ApplyEffect(effect);

                Effects.Add(effect);
                Events.Instance.Raise(new OnEffectAddedEvent() { Unit = _Unit, Effect = effect });

                UpdateEffects();
            }
            else {
                // An immune unit gets a floating immunity text instead of the effect.
                Events.Instance.Raise(new SpawnFloatingTextEvent() { Unit = _Unit, Type = SpawnFloatingTextEvent.EType.Neutral, ShowableEffects = new List<EEffectType>(){ EEffectType.EffectImmunity }, Value = 0 });
            }
        }
	}

    /// <summary>
    /// Only unapplies and announces the effect; callers remove it from Effects themselves.
    /// </summary>
    private void RemoveEffect(Effect effect)
    {
        UnApplyEffect(effect);
        Events.Instance.Raise(new OnEffectRemovedEvent() { Unit = _Unit, Effect = effect });
    }

    /// <summary>
    /// Removes at most the first match.
    /// </summary>
    public void RemoveEffect(int id, UnitBe appliedBy)
    {
        for (int i = 0; i < Effects.Count; i++) {
            if (Effects[i].ID == id && Effects[i].AppliedBy == appliedBy) {
                RemoveEffect(Effects[i]);
                // The effect is removed by index right after the match and the loop then stops, so
                // the shifted list is not walked any further.
                Effects.RemoveAt(i);
                UpdateEffects();
                break;
            }
        }
    }

    public void RemoveEffects(EEffectType type)
    {
        // FindAll returns a copy, so Effects is not changed while it is walked; RemoveAll then
        // drops the same matches.
        foreach (var item in Effects.FindAll((effect) => { return effect.Type == type; })) {
            RemoveEffect(item);
        }
        if (Effects.RemoveAll((effect) => { return effect.Type == type; }) > 0)
            UpdateEffects();
    }

    public void RemoveEffects(int id)
    {
        foreach (var item in Effects.FindAll((effect) => { return effect.ID == id; })) {
            RemoveEffect(item);
        }
        if (Effects.RemoveAll((effect) => { return effect.ID == id; }) > 0)
            UpdateEffects();
    }

    /// <summary>
    /// Removes the first count matches; the others stay.
    /// </summary>
    public void RemoveEffects(int id, int count)
    {
        int removed = 0;
        // Matches are taken in list order, so the oldest ones go first; for example, three matches
        // with count 2 leave only the last.
        var matches = Effects.FindAll(effect => { return effect.ID == id; });
        for (int i = 0; i < matches.Count; i++) {
            if (removed < count) {
                RemoveEffect(matches[i]);
                Effects.Remove(matches[i]);
                ++removed;
            }
        }
        if (removed > 0)
            UpdateEffects();
    }

    public void RemoveEffects(int id, UnitBe appliedBy)
    {
        foreach (var item in Effects.FindAll((effect) => { return effect.ID == id && effect.AppliedBy == appliedBy; })) {
            RemoveEffect(item);
        }
        if (Effects.RemoveAll((effect) => { return effect.ID == id && effect.AppliedBy == appliedBy; }) > 0)
            UpdateEffects();
    }

    /// <summary>
    /// Every effect is unapplied, then Passive effects with turns left are reapplied, so their
    /// modifiers never stack. MidTurns goes down only for a MidTurn update, and a negative value
    /// never reaches zero, so it never expires. Example: MidTurns 1 becomes 0 on a MidTurn update
    /// and the effect is removed.
    /// </summary>
    public void UpdateEffects(EUpdateType type = EUpdateType.Update)
    {
        for (int i = 0; i < Effects.Count; i++) {
            UnApplyEffect(Effects[i]);
            if (Effects[i].MidTurns > 0 && type == EUpdateType.MidTurn)
                Effects[i].MidTurns--;
            // An effect whose turns have run out is announced as removed.
            if (Effects[i].MidTurns != 0 && Effects[i].ApplyType == EEffectApplyType.Passive)
                ApplyEffect(Effects[i]);
            else if (Effects[i].MidTurns == 0) {
                Events.Instance.Raise(new OnEffectRemovedEvent() { Unit = _Unit, Effect = Effects[i] });
            }
        }
        // Expired effects are removed after the loop, so indices stay valid while it runs.
        Effects.RemoveAll((effect) => { return effect.MidTurns == 0; });

        Events.Instance.Raise(new OnUpdateUIEvent() { Unit = _Unit });
    }

	private void UnApplyEffect(Effect effect)
    {
        effect.UnApplyTo(_Unit);
    }

    private void ApplyEffect(Effect effect)
    {
        // Charges 0 means spent, and the effect is skipped; a negative count is applied every time
        // and never decreases. Example: Charges 1 applies once and becomes 0, which blocks later
        // calls.
        if (effect.Charges != 0) {
            effect.ApplyTo(_Unit);
            Events.Instance.Raise(new OnEffectAppliedEvent() { Effect = effect, Unit = _Unit });
        }
        if (effect.Charges > 0)
            effect.Charges--;
    }

    public Effect GetEffect(int id, UnitBe appliedBy)
    {
        foreach (var item in Effects) {
            if (item.ID == id && item.AppliedBy == appliedBy) {
                return item;
            }
        }
        return null;
    }

    public Effect GetEffect(EEffectType type)
    {
        foreach (var item in Effects) {
            if (item.Type == type) {
                return item;
            }
        }
        return null;
    }

    public Effect GetEffect(int id)
    {
        foreach (var item in Effects) {
            if (item.ID == id) {
                return item;
            }
        }
        return null;
    }

    public List<Effect> GetEffects(int id)
    {
        List<Effect> ret = new List<Effect>();
        foreach (var item in Effects) {
            if (item.ID == id) {
                ret.Add(item);
            }
        }
        // Returns null rather than an empty list when nothing matches; EffectCount turns that null
        // into 0.
        return ret.Count == 0 ? null : ret;
    }

    public List<Effect> GetEffects(int id, UnitBe appliedBy)
    {
        List<Effect> ret = new List<Effect>();
        foreach (var item in Effects) {
            if (item.ID == id && item.AppliedBy == appliedBy) {
                ret.Add(item);
            }
        }
        return ret.Count == 0 ? null : ret;
    }

    public bool HasEffect(EEffectType type)
    {
        return (GetEffect(type) == null) ? false : true;
    }

    public bool HasEffect(int id)
    {
        return (GetEffect(id) == null) ? false : true;
    }

    public bool HasEffect(int id, UnitBe appliedBy)
    {
        return (GetEffect(id, appliedBy) == null) ? false : true;
    }

    public int EffectCount(int id, UnitBe appliedBy)
    {
        List<Effect> effects = GetEffects(id, appliedBy);
        if (effects == null) return 0;
        return effects.Count;
    }
}
