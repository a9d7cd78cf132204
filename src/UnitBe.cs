using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PROTOTYPE;

public class OnSpeedChangedEvent : UnitEvent { }

public class OnMoveChargeGainEvent : UnitEvent { }

public class OnUnitDestroyedEvent : UnitEvent { }
public class OnUpdateUIEvent : UnitEvent { }

public class OnDeathEvent : UnitEvent { }

public class OnMoveChargeChangeEvent : UnitEvent { }

public class OnActionChargeChangeEvent : UnitEvent { }

public class OnRefreshOrientationEvent : UnitEvent { }

/// <summary>
/// Base type for events that carry the effect that was added or removed.
/// </summary>
public class EffectEvent : UnitEvent
{
    public Effect Effect;
}

public class OnEffectAddedEvent : EffectEvent { }

public class OnEffectRemovedEvent : EffectEvent { }

public class OnActionEvent : UnitEvent
{
    public float Time { get; set; }
}

public class OnIsHealedEvent : UnitEvent
{
    public int Heal;
    public UnitBe Launcher;
    public int SpellID;
}

public class OnIsHurtEvent : UnitEvent
{
    public UnitBe AttackingUnit;
    public UnitBe.EAttackFXType AttackType;
    public int Damages;
    public int SpellID;
}

/// <summary>
/// Carries the same fields as OnIsHurtEvent so listeners can see the damage before it is applied.
/// </summary>
public class OnWillBeHurtEvent : OnIsHurtEvent { }

/// <summary>
/// Base of every unit on the board: its stats, its place, its abilities and the actions it takes.
/// </summary>
public class UnitBe : MonoBehaviour
{
    public enum EAttackFXType
    {
        Physical,
        Magical,
        Support
    }

    public enum EDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    [System.Flags]
    public enum EAttackModifiers
    {
        None = 0,
        IgnoreArmor = 1 << 0
    }

    [System.Flags]
    public enum EPropertyModifiers
    {
        None = 0,
        Fly = 1 << 0,
        Shielded = 1 << 1,
        Slow = 1 << 2
    }

    /// <summary>
    /// Time a unit takes to turn towards its target before acting.
    /// </summary>
    const float TurnTime = 0.3f;

    public EUnit UnitType;
    public EAttackFXType AttackType;
    public ETeam TeamID;
    public int UID;

    public TilePosition Position;
    public TilePosition AimedPosition;
    public EDirection Direction;

    public UnitState State;
    public List<Ability> Abilities = new List<Ability>();
    public List<Gameplay.Item> Equipments = new List<Gameplay.Item>();

    public int CurrentHP;
    public int MaxHP;
    public int CurrentDamage;
    public int UncalculedCurrentDamage;
    public int CurrentSpeed;
    public int CurrentResistance;
    public int CurrentWeakness;
    public int RangeModifier;

    public bool HasActed;
    public bool HasMoved;
    public bool NeedLineOfSight;

    public EAttackModifiers attackModifiers;
    public EPropertyModifiers propertyModifiers;

    public MultiAnimators anim;
    public Animator universalAnimator;
    public GameObject display;
    public UnitShadow Shadow = new UnitShadow();

    protected bool _orientationLock;
    protected UnitBe touchedUnit;
    protected List<UnitBe> touchedUnits = new List<UnitBe>();

    /// <summary>
    /// Extra moves given by effects. Once the unit has moved, a charge clears HasMoved (the turn
    /// logic takes no move from a unit that has moved) and makes the next move a free one.
    /// </summary>
    int _moveCharges;
    bool _freeMove;

    /// <summary>
    /// An open chest on a tile next to the unit, or null.
    /// </summary>
    public Chest NearChest
    {
        get
        {
            foreach (TilePosition pos in Neighbours(Position))
            {
                TileBe tile = Singleton<Game>.Instance.GetTile(pos);
                if (tile != null && tile.AttachedChest != null && tile.AttachedChest.Active)
                    return tile.AttachedChest;
            }
            return null;
        }
    }

    /// <summary>
    /// Stats and abilities come from the character; null (mechanisms, summons) keeps the values set
    /// on the component, with at least 1 HP.
    /// </summary>
    public virtual void Init(CharacterInfo infos)
    {
        // A summon is a clone of an inactive prefab.
        gameObject.SetActive(true);
        State = GetComponent<UnitState>();
        if (State == null)
            State = gameObject.AddComponent<UnitState>();
        State.Init(this);

        if (infos != null)
        {
            MaxHP = infos.stats.life;
            UncalculedCurrentDamage = infos.stats.power;
            CurrentSpeed = infos.stats.speed;
            CurrentResistance = infos.stats.resistance;
            Abilities = new List<Ability>(infos.abilities);
        }
        MaxHP = Mathf.Max(1, MaxHP);
        CurrentHP = MaxHP;
        SetDamage(UncalculedCurrentDamage);

        // Units spawned without a skin still get the animators and display their scripts drive.
        if (universalAnimator == null)
            universalAnimator = GetComponentInChildren<Animator>();
        if (universalAnimator == null)
            universalAnimator = gameObject.AddComponent<Animator>();
        if (anim == null)
            anim = GetComponentInChildren<MultiAnimators>();
        if (anim == null)
            anim = gameObject.AddComponent<MultiAnimators>();
        if (display == null)
            display = gameObject;

        // A fresh shadow: clones of a prefab would otherwise share one.
        Shadow = new UnitShadow { ShadowObject = new GameObject(name + " shadow") };
        Shadow.ShadowObject.transform.SetParent(transform);
        Shadow.ShadowObject.SetActive(false);

        Listen();
    }

    /// <summary>
    /// Registered once State exists (after UnitState's own listeners), and paired with OnDisable
    /// rather than OnDestroy, which knightBe and SentryBe declare for themselves.
    /// </summary>
    void OnEnable()
    {
        if (State != null)
            Listen();
    }

    void Listen()
    {
        Events.Instance.AddListener<AllUnitTurnFinishedEvent>(AllUnitTurnFinished);
        Events.Instance.AddListener<OnTeamHasFinishedTurnEvent>(HandleOnTeamHasFinishedTurn);
    }

    void OnDisable()
    {
        Events.Instance.RemoveListener<AllUnitTurnFinishedEvent>(AllUnitTurnFinished);
        Events.Instance.RemoveListener<OnTeamHasFinishedTurnEvent>(HandleOnTeamHasFinishedTurn);
    }

    public virtual bool CanAct()
    {
        return Alive() && !HasActed;
    }

    public virtual bool CanCast(EActType slot)
    {
        return CanAct();
    }

    public bool CanMove()
    {
        return Alive() && !HasMoved;
    }

    public bool Alive()
    {
        return CurrentHP > 0;
    }

    /// <summary>
    /// Without an override, the first ability hits or supports the unit on the target tile.
    /// </summary>
    public virtual bool FirstAction(TilePosition target, int step = 1)
    {
        return Cast(target, 0, step, EActType.Capacity1);
    }

    public virtual bool SecondAction(TilePosition target, int step = 1)
    {
        return Cast(target, 1, step, EActType.Capacity2);
    }

    /// <summary>
    /// The spell of slot goes to the unit on target when it is of the step's target type: an enemy
    /// takes CurrentDamage and the effects, an ally the effects.
    /// </summary>
    bool Cast(TilePosition target, int slot, int step, EActType type)
    {
        Spell spell = Singleton<SpellDatabase>.Instance.Spells[Abilities[slot].SelectedID];
        UnitBe TargetUnit = Singleton<Game>.Instance.GetUnit(target);
        if (TargetUnit == null || !IsOfTargetType(TargetUnit, spell.Steps[step - 1].TargetType))
            return false;

        float Delay = spell.AnimationDelay;
        float FaceDelay = Act(target, Delay) - Delay;
        Delay += FaceDelay;

        StartCoroutine(FaceTarget(target, FaceDelay, Delay));
        StartCoroutine(ApplyEffect(Delay, TargetUnit, spell));
        touchedUnit = TargetUnit;

        anim.SetFloat("AttackIndex", slot);
        StartCoroutine(LaunchAnim(FaceDelay, "TAttack"));

        Events.Instance.Raise(new OnActiveUnitHasActedEvent() { Unit = this, type = type });
        return true;
    }

    bool IsOfTargetType(UnitBe unit, ETarget target)
    {
        switch (target)
        {
            case ETarget.Ally:
            case ETarget.Team:
                return unit.TeamID == TeamID;
            case ETarget.Enemy:
            case ETarget.EnemyTeam:
            case ETarget.EnemyOrEmptyTile:
                return unit.TeamID != TeamID;
            case ETarget.Self:
                return unit == this;
            case ETarget.Any:
            case ETarget.AllCharacters:
                return true;
        }
        return false;
    }

    public bool Action(TilePosition target, AbilitySlot slot, int step)
    {
        switch (slot)
        {
            case AbilitySlot.Unit1:
                return FirstAction(target, step);
            case AbilitySlot.Unit2:
                return SecondAction(target, step);
        }
        return false;
    }

    /// <summary>
    /// Drops the aimed move and the targeting marks.
    /// </summary>
    public void BackAction()
    {
        if (!Alive())
            return;
        DropAim();
        InRange();
    }

    void DropAim()
    {
        Shadow.Hide();
        AimedPosition = null;
    }

    /// <summary>
    /// Commits an aimed move, marks the action taken and turns the unit. Returns the total delay,
    /// the given delay included.
    /// </summary>
    public float Act(TilePosition target, float delay)
    {
        if (Shadow.IsDisplayed)
            OrderMove(Singleton<Game>.Instance.GetTile(Shadow.Position), false);

        HasActed = true;
        EDirection former = Direction;
        FaceTarget(target, delay);
        float faceDelay = Direction != former ? TurnTime : 0f;

        Events.Instance.Raise(new OnActionEvent() { Unit = this, Time = delay + faceDelay });
        return delay + faceDelay;
    }

    /// <summary>
    /// Turns the unit towards the target once faceDelay has passed.
    /// </summary>
    public IEnumerator FaceTarget(TilePosition target, float faceDelay, float delay)
    {
        yield return new WaitForSeconds(faceDelay);
        FaceTarget(target, delay);
    }

    /// <summary>
    /// Turns the unit towards the target at once.
    /// </summary>
    public void FaceTarget(TilePosition target, float delay)
    {
        if (_orientationLock || target.Equals(Position))
            return;
        Direction = Position.GetDirection(target);
        anim.SetInteger("Direction", (int)Direction);
        Events.Instance.Raise(new OnRefreshOrientationEvent() { Unit = this });
    }

    public IEnumerator LaunchAnim(float delay, string trigger)
    {
        yield return new WaitForSeconds(delay);
        anim.SetTrigger(trigger);
    }

    /// <summary>
    /// After delay, an enemy target takes CurrentDamage; then it gets the spell's effects.
    /// </summary>
    protected virtual IEnumerator ApplyEffect(float delay, UnitBe target, Spell spell)
    {
        yield return new WaitForSeconds(delay);
        int speed = target.CurrentSpeed;

        if (target.TeamID != TeamID)
            target.TakeDamage(CurrentDamage, this, attackModifiers, spell.ID);

        for (int i = 0; i < spell.Effects.Count; i++)
            target.State.AddEffect(spell.Effects[i].Clone(this));

        target.SpeedChanged(speed);
    }

    protected IEnumerator ApplyEffect(float delay, UnitBe target, List<Effect> effects)
    {
        yield return new WaitForSeconds(delay);
        int speed = target.CurrentSpeed;
        target.State.AddEffects(effects);
        target.SpeedChanged(speed);
    }

    void SpeedChanged(int formerSpeed)
    {
        if (CurrentSpeed != formerSpeed)
            Events.Instance.Raise(new OnSpeedChangedEvent() { Unit = this });
    }

    /// <summary>
    /// Listeners first see the hit (shields rise then); resistance (unless the attack ignores
    /// armor) and weakness change it, a shield absorbs it and breaks, HPMod immunity cancels it.
    /// </summary>
    public virtual void TakeDamage(int iDamages, UnitBe attacker, EAttackModifiers modifiers, int spellID = -1)
    {
        if (!Alive())
            return;
        EAttackFXType type = attacker != null ? attacker.AttackType : EAttackFXType.Physical;
        Events.Instance.Raise(new OnWillBeHurtEvent() { Unit = this, AttackingUnit = attacker, AttackType = type, Damages = iDamages, SpellID = spellID });

        int damage = iDamages;
        if (!FlagsHelper.IsSet(modifiers, EAttackModifiers.IgnoreArmor))
            damage -= CurrentResistance;
        damage = Mathf.Max(0, damage + CurrentWeakness);

        if (damage > 0 && FlagsHelper.IsSet(propertyModifiers, EPropertyModifiers.Shielded))
        {
            damage = 0;
            FlagsHelper.Unset(ref propertyModifiers, EPropertyModifiers.Shielded);
            Events.Instance.Raise(new OnShieldBreakEvent() { Unit = this });
        }
        if (State.ImmuneEffects.Contains(EEffectType.HPMod))
            damage = 0;

        CurrentHP = Mathf.Max(0, CurrentHP - damage);
        Events.Instance.Raise(new OnIsHurtEvent() { Unit = this, AttackingUnit = attacker, AttackType = type, Damages = damage, SpellID = spellID });
        Events.Instance.Raise(new SpawnFloatingTextEvent() { Unit = this, Type = SpawnFloatingTextEvent.EType.Damage, ShowableEffects = new List<EEffectType>(), Value = damage });

        if (CurrentHP <= 0)
            Die();
    }

    /// <summary>
    /// Never above MaxHP; the effects that came with the heal are shown with it.
    /// </summary>
    public virtual void Heal(int iHeal, UnitBe appliedBy, List<Effect> effects, int spellID = -1)
    {
        if (!Alive())
            return;
        int heal = Mathf.Max(0, Mathf.Min(iHeal, MaxHP - CurrentHP));
        CurrentHP += heal;

        Events.Instance.Raise(new OnIsHealedEvent() { Unit = this, Heal = heal, Launcher = appliedBy, SpellID = spellID });
        Events.Instance.Raise(new SpawnFloatingTextEvent() { Unit = this, Type = SpawnFloatingTextEvent.EType.Heal, ShowableEffects = effects != null ? effects.ConvertAll(e => e.Type) : new List<EEffectType>(), Value = heal });
    }

    /// <summary>
    /// Leaves the board; a mercenary's death gives the other team a soul while the match is on.
    /// </summary>
    public virtual void Die()
    {
        CurrentHP = 0;
        Shadow.Hide();
        Events.Instance.Raise(new OnDeathEvent() { Unit = this });
        LeaveTile();
        Events.Instance.Raise(new OnUnitDestroyedEvent() { Unit = this });

        if (UnitType <= EUnit.Lancer && TeamID != ETeam.Neutral && Singleton<Game>.Instance.Playing)
            Singleton<EndGameManager>.Instance.AddSouls(Team.GetEnemyTeam(TeamID).TeamID, 1);

        Destroy(gameObject);
    }

    /// <summary>
    /// An ordered move (not immediate) spends the unit's move; a move charge left gives it back.
    /// </summary>
    public void OrderMove(TileBe tile, bool immediate)
    {
        if (!immediate)
        {
            bool freeMove = _freeMove;
            HasMoved = true;
            _freeMove = false;
            UseMoveCharge();
            Events.Instance.Raise(new OnActiveUnitMovingEvent() { Unit = this, FreeMove = freeMove });
        }
        move(tile, immediate);
    }

    /// <summary>
    /// Puts the unit on the tile; a unit stopping on a loot tile picks it up.
    /// </summary>
    public void move(TileBe tile, bool immediate)
    {
        LeaveTile();
        Position = tile.Position;
        tile.State = TileBe.EState.merc;
        transform.position = new Vector3(tile.transform.position.x, tile.transform.position.y, transform.position.z);
        DropAim();

        Events.Instance.Raise(new OnUnitHasMovedEvent() { Unit = this });
        if (UnitType != EUnit.Obstacle && FlagsHelper.IsSet(tile.SpecialState, TileBe.ESpecialState.Loot))
            Events.Instance.Raise(new OnLootPickupEvent() { Position = Position });
    }

    /// <summary>
    /// Frees the unit's tile unless another living unit stands there (a swap in progress).
    /// </summary>
    void LeaveTile()
    {
        TileBe tile = Position != null ? Singleton<Game>.Instance.GetTile(Position) : null;
        if (tile == null || tile.State != TileBe.EState.merc)
            return;
        foreach (UnitBe unit in Singleton<Game>.Instance.Units)
            if (unit != this && unit.Alive() && unit.Position.Equals(Position))
                return;
        tile.State = TileBe.EState.unoccupied;
    }

    /// <summary>
    /// Stacks the damage before clamping it, so modifiers add up before the floor of 0 applies.
    /// </summary>
    public void SetDamage(int damage)
    {
        UncalculedCurrentDamage = damage;
        CurrentDamage = Mathf.Max(0, damage);
    }

    public void AddMoveCharge(int charges)
    {
        _moveCharges += charges;
        UseMoveCharge();
        Events.Instance.Raise(new OnMoveChargeGainEvent() { Unit = this });
    }

    void UseMoveCharge()
    {
        if (HasMoved && _moveCharges > 0)
        {
            _moveCharges--;
            HasMoved = false;
            _freeMove = true;
        }
    }

    /// <summary>
    /// The item goes to the unit's team; taking it is the unit's action and closes the chest. The
    /// pick comes from the chest panel, not a click, so the game state follows the action here: a
    /// unit whose turn it ended leaves the game Playing.
    /// </summary>
    public void GetItemFromChest(Gameplay.Item item)
    {
        Chest chest = NearChest;
        Team.GetTeam(TeamID).AddItem(item);
        if (chest != null)
            chest.Close();
        HasActed = true;
        Events.Instance.Raise(new OnActiveUnitHasActedEvent() { Unit = this, type = EActType.OpenChest });
        if (Singleton<TurnbaseGameLogic>.Instance.ActionManager.Action == ActionManager.EAction.None)
            Singleton<TurnbaseGameLogic>.Instance.GameState = TurnbaseGameLogic.EGameState.Playing;
    }

    /// <summary>
    /// Clears the targetable marks an acting radius put on this unit.
    /// </summary>
    public void InRange()
    {
        universalAnimator.SetBool("TargetableAlly", false);
        universalAnimator.SetBool("TargetableEnemy", false);
    }

    public void onSelected()
    {
        universalAnimator.SetBool("Selected", true);
        Events.Instance.Raise(new OnUnitSelectedEvent() { Unit = this });
    }

    public void onUnselected()
    {
        universalAnimator.SetBool("Selected", false);
        DropAim();
    }

    /// <summary>
    /// Free tiles reachable within CurrentSpeed steps over free tiles; a flying unit passes over
    /// anything, a slowed one goes one tile.
    /// </summary>
    public List<TilePosition> GetMovingRadius()
    {
        bool fly = FlagsHelper.IsSet(propertyModifiers, EPropertyModifiers.Fly);
        int range = FlagsHelper.IsSet(propertyModifiers, EPropertyModifiers.Slow) ? Mathf.Min(1, CurrentSpeed) : CurrentSpeed;

        List<TilePosition> ret = new List<TilePosition>();
        HashSet<TilePosition> seen = new HashSet<TilePosition> { Position };
        List<TilePosition> front = new List<TilePosition> { Position };
        for (int i = 0; i < range; i++)
        {
            List<TilePosition> next = new List<TilePosition>();
            foreach (TilePosition pos in front)
                foreach (TilePosition n in Neighbours(pos))
                {
                    if (!seen.Add(n))
                        continue;
                    bool free = IsValidAdjacentTile(n, true);
                    if (free)
                        ret.Add(n);
                    if (free || fly)
                        next.Add(n);
                }
            front = next;
        }
        return ret;
    }

    static List<TilePosition> Neighbours(TilePosition pos)
    {
        List<TilePosition> ret = new List<TilePosition>();
        int w = MapCreator.TileMap.GetLength(0), h = MapCreator.TileMap.GetLength(1);
        if (pos.x + 1 < w) ret.Add(new TilePosition(pos.x + 1, pos.y));
        if (pos.y + 1 < h) ret.Add(new TilePosition(pos.x, pos.y + 1));
        if (pos.x > 0) ret.Add(new TilePosition(pos.x - 1, pos.y));
        if (pos.y > 0) ret.Add(new TilePosition(pos.x, pos.y - 1));
        return ret;
    }

    /// <summary>
    /// Tiles within the step's range of position (the unit's own by default), marking the units
    /// there that the step can target.
    /// </summary>
    public virtual List<TilePosition> GetActingRadius(AbilitySlot slot = AbilitySlot.Unit1, TilePosition position = null, int step = 1)
    {
        if (position == null)
            position = Position;
        List<TilePosition> ret = new List<TilePosition>();

        SpellStep spellStep = Singleton<SpellDatabase>.Instance.Spells[Abilities[(int)slot].SelectedID].Steps[step - 1];
        Vector2 range = spellStep.Range;
        if (spellStep.AttackType == EAttackType.Projectile)
            range.y += RangeModifier;

        for (int i = 0; i < MapCreator.TileMap.GetLength(0); i++)
            for (int j = 0; j < MapCreator.TileMap.GetLength(1); j++)
            {
                TilePosition tmpPos = new TilePosition(i, j);
                int distance = TilePosition.Distance(tmpPos, position);
                if (!IsValidAdjacentTile(tmpPos, false) || distance < range.x || distance > range.y)
                    continue;
                ret.Add(tmpPos);
                UnitBe unit = Singleton<Game>.Instance.GetUnit(tmpPos);
                if (unit != null && IsOfTargetType(unit, spellStep.TargetType))
                    unit.universalAnimator.SetBool(unit.TeamID == TeamID ? "TargetableAlly" : "TargetableEnemy", true);
            }

        if (NeedLineOfSight)
            LineSightManager.Instance.FadeOutOfSight(position, spellStep.TargetType);
        return ret;
    }

    public virtual TilePosition GetAOEBasePos(TilePosition position)
    {
        return position;
    }

    /// <summary>
    /// A tile of the board that can be moved onto (free) or acted on (free or holding a unit).
    /// </summary>
    public bool IsValidAdjacentTile(TilePosition position, bool forMove)
    {
        if (position.x < 0 || position.y < 0 || position.x >= MapCreator.TileMap.GetLength(0) || position.y >= MapCreator.TileMap.GetLength(1))
            return false;
        TileBe.EState state = MapCreator.TileMap[position.x, position.y].State;
        return state == TileBe.EState.unoccupied || (!forMove && state == TileBe.EState.merc);
    }

    /// <summary>
    /// Effects are refreshed at each round end.
    /// </summary>
    protected virtual void AllUnitTurnFinished(AllUnitTurnFinishedEvent e)
    {
        State.UpdateEffects(UnitState.EUpdateType.Turn);
    }

    /// <summary>
    /// Every team turn counts down the effects' MidTurns; unspent move charges end with the
    /// unit's own turn.
    /// </summary>
    protected virtual void HandleOnTeamHasFinishedTurn(OnTeamHasFinishedTurnEvent e)
    {
        State.UpdateEffects(UnitState.EUpdateType.MidTurn);
        if (e.TeamID == TeamID)
        {
            _moveCharges = 0;
            _freeMove = false;
        }
    }
}
