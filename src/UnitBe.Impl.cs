using System.Collections;
using System.Collections.Generic;
using UnityEngine;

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
    public Chest NearChest;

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

    public virtual void Init(CharacterInfo infos = null)
    {
        throw new System.NotImplementedException();
    }

    public virtual bool CanAct()
    {
        throw new System.NotImplementedException();
    }

    public virtual bool CanCast(EActType slot)
    {
        throw new System.NotImplementedException();
    }

    public bool CanMove()
    {
        throw new System.NotImplementedException();
    }

    public bool Alive()
    {
        throw new System.NotImplementedException();
    }

    public virtual bool FirstAction(TilePosition target, int step = 1)
    {
        throw new System.NotImplementedException();
    }

    public virtual bool SecondAction(TilePosition target, int step = 1)
    {
        throw new System.NotImplementedException();
    }

    public bool Action(TilePosition target, AbilitySlot slot, int step)
    {
        throw new System.NotImplementedException();
    }

    public void BackAction()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Returns the total delay, the given delay included.
    /// </summary>
    public float Act(TilePosition target, float delay)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Turns the unit towards the target as a coroutine.
    /// </summary>
    public IEnumerator FaceTarget(TilePosition target, float faceDelay, float delay = 0f)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Turns the unit towards the target at once.
    /// </summary>
    public void FaceTarget(TilePosition target, float delay)
    {
        throw new System.NotImplementedException();
    }

    public IEnumerator LaunchAnim(float delay, string trigger)
    {
        throw new System.NotImplementedException();
    }

    protected virtual IEnumerator ApplyEffect(float delay, UnitBe target, Spell spell)
    {
        throw new System.NotImplementedException();
    }

    protected IEnumerator ApplyEffect(float delay, UnitBe target, List<Effect> effects)
    {
        throw new System.NotImplementedException();
    }

    public virtual void TakeDamage(int iDamages, UnitBe attacker, EAttackModifiers modifiers, int spellID = -1)
    {
        throw new System.NotImplementedException();
    }

    public virtual void Heal(int iHeal, UnitBe appliedBy, List<Effect> effects, int spellID = -1)
    {
        throw new System.NotImplementedException();
    }

    public virtual void Die()
    {
        throw new System.NotImplementedException();
    }

    public void OrderMove(TileBe tile, bool immediate)
    {
        throw new System.NotImplementedException();
    }

    public void move(TileBe tile, bool immediate)
    {
        throw new System.NotImplementedException();
    }

    public void SetDamage(int damage)
    {
        throw new System.NotImplementedException();
    }

    public void AddMoveCharge(int charges)
    {
        throw new System.NotImplementedException();
    }

    public void GetItemFromChest(Gameplay.Item item)
    {
        throw new System.NotImplementedException();
    }

    public void InRange()
    {
        throw new System.NotImplementedException();
    }

    public void onSelected()
    {
        throw new System.NotImplementedException();
    }

    public void onUnselected()
    {
        throw new System.NotImplementedException();
    }

    public List<TilePosition> GetMovingRadius()
    {
        throw new System.NotImplementedException();
    }

    public virtual List<TilePosition> GetActingRadius(AbilitySlot slot = AbilitySlot.Unit1, TilePosition position = null, int step = 1)
    {
        throw new System.NotImplementedException();
    }

    public virtual TilePosition GetAOEBasePos(TilePosition position)
    {
        throw new System.NotImplementedException();
    }

    public bool IsValidAdjacentTile(TilePosition position, bool forMove)
    {
        throw new System.NotImplementedException();
    }

    protected virtual void AllUnitTurnFinished(AllUnitTurnFinishedEvent e)
    {
        throw new System.NotImplementedException();
    }

    protected virtual void HandleOnTeamHasFinishedTurn(OnTeamHasFinishedTurnEvent e)
    {
        throw new System.NotImplementedException();
    }
}
