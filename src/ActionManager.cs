/*
 * Tracks the player's selection and action state for the turn-based game: which unit is selected
 * or inspected, which ability slot is being aimed, and how many steps of a multi-step spell have
 * been shown. Setting Action always raises an ActionStateChangedEvent, so every state change made
 * below is broadcast. Selecting a unit that can move shows its move radius. DisplayUnitActRadius
 * advances the spell step and draws the acting radius, and NextAction performs a step and then
 * either shows the next radius or clears the damage and heal radii. When the selected unit has
 * moved and can no longer act, its turn is ended and it is unselected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OnInspectUnitEvent : UnitEvent { }
public class OnUninspectUnitEvent : UnitEvent { }

public class ActionStateChangedEvent : GameEvent
{
    public ActionManager.EAction Action;
}

public class OnActRadiusDisplayedEvent : GameEvent
{
    public AbilitySlot Slot;
}

public class ActionManager
{
    public enum EAction
    {
        SelectUnit,
        SelectItem,
        UnitMove,
        UnitMoveConfirm,
        UnitAction,
        ItemSelection,
        None,
    }

    public UnitBe UnitSelected;
    public UnitBe UnitInspected;

    /// <summary>
    /// Counts how many steps of CurrentSpell have been displayed; SelectUnit and slot changes reset
    /// it to 0, and each DisplayUnitActRadius call adds one.
    /// </summary>
    public int ActionStep { get; private set; }
    public Spell CurrentSpell { get; private set; }

    private ActionManager.EAction _action;
    public EAction Action
    {
        get
        {
            return _action;
        }
        set
        {
            _action = value;
            Events.Instance.Raise(new ActionStateChangedEvent()
            {
                Action = _action
            });
        }
    }

    public AbilitySlot LastSlot { get; private set; }

    private ETeam TeamTurn { get { return Singleton<TurnbaseGameLogic>.Instance.TeamTurn; } }
    private TurnbaseGameLogic.EGameState GameState
    {
        get
        {
            return Singleton<TurnbaseGameLogic>.Instance.GameState;
        }
        set
        {
            Singleton<TurnbaseGameLogic>.Instance.GameState = value;
        }
    }

    public int CurrentSpellLastingSteps
    {
        get
        {
            // Returns -1 when no spell is chosen; with a 3-step spell at ActionStep 1 it returns
            // 2, so NextAction shows another radius.
            return (CurrentSpell != null ? CurrentSpell.Steps.Count - ActionStep : -1);
        }
    }

    /// <summary>
    /// Center of the previous acting radius; NextAction checks line of sight from it, and
    /// DisplayUnitActRadius reuses it when the same slot is shown again without a center.
    /// </summary>
    private TilePosition _lastCenter;

    public ActionManager()
    {
        Action = EAction.None;
        // As a plain class it subscribes in the constructor; the listener is removed only in the
        // finalizer.
        Events.Instance.AddListener<OnActiveUnitHasActedEvent>(HandleOnActiveUnitHasActed);
    }

    ~ActionManager()
    {
        Events.Instance.RemoveListener<OnActiveUnitHasActedEvent>(HandleOnActiveUnitHasActed);
    }

    public void UnselectUnit()
    {
        if (UnitSelected != null)
        {
            Debug.LogWarning("Unit unselected");
            ActionStep = 0;
            CurrentSpell = null;
            UnitSelected.onUnselected();

            UnitSelected = null;
            Action = EAction.None;
            _lastCenter = null;
        }
    }

    public UnitBe SelectUnit(UnitBe unit)
    {
        // These resets happen even when the selection below is refused.
        ActionStep = 0;
        CurrentSpell = null;
        // While deploying, any unit of the team in turn can be selected whether or not it can act
        // or move, and no radius is drawn.
        if (Singleton<TurnbaseGameLogic>.Instance.GameState == TurnbaseGameLogic.EGameState.Deploying && unit.TeamID == TeamTurn)
        {
            if (UnitSelected != null)
            {
                UnitSelected.onUnselected();
            }
            UnitSelected = unit;
            UnitSelected.onSelected();
            Action = EAction.SelectUnit;
            return UnitSelected;
        }
        else if (unit.TeamID == TeamTurn && (unit.CanAct() || unit.CanMove()))
        {
            if (UnitSelected != null)
            {
                UnitSelected.onUnselected();
            }
            RadiusManager.Instance.Clear();
            UnitSelected = unit;
            UnitSelected.onSelected();
            Action = EAction.SelectUnit;
            if (unit.CanMove())
            {
                DisplayUnitMoveRadius();
            }
            Debug.Log("Select unit");
            return UnitSelected;
        }
        // Units of another team, or ones that can neither act nor move, are refused; the previous
        // selection stays but has lost its step and spell.
        return null;
    }

    public void UninspectUnit()
    {
        if (UnitInspected != null)
        {
            Events.Instance.Raise(new OnUninspectUnitEvent()
            {
                Unit = UnitInspected
            });
            UnitInspected = null;
        }
    }

    public UnitBe InspectUnit(UnitBe unit)
    {
        // The previous unit gets its uninspect event before the new inspect event, so listeners
        // see them in pairs.
        UninspectUnit();

        UnitInspected = unit;
        Events.Instance.Raise(new OnInspectUnitEvent()
        {
            Unit = unit
        });
        return unit;
    }

    private void HandleOnActiveUnitHasActed(OnActiveUnitHasActedEvent e)
    {
        if (e == null || e.Unit == null)
            return;

        // After any unit acts, every living unit re-evaluates InRange.
        foreach (UnitBe unit in Singleton<Game>.Instance.Units)
        {
            if (unit.Alive())
            {
                unit.InRange();
            }
        }

        Events.Instance.Raise(new OnHideLOSSignEvent());

        // The turn ends only for the selected unit, and only when it has already moved and can no
        // longer act.
        if (e.Unit.HasMoved &&
            e.Unit == UnitSelected &&
            !e.Unit.CanAct())
        {
            EndUnitTurn();
        }

        _lastCenter = null;
        cursor.Instance.ChangeCursor(ECursor.NORMAL);
    }

    public void DisplayUnitMoveRadius()
    {
        RadiusManager.Instance.AddRadius(UnitSelected.GetMovingRadius(), UnitSelected.Position, Radius.EType.Move);
        Action = EAction.UnitMove;
    }

    public void DisplayUnitActRadius()
    {
        DisplayUnitActRadius(LastSlot, null);
    }

    public void NextAction(TilePosition target)
    {
        // The act type is the slot's numeric value plus one.
        if (UnitSelected.CanCast((EActType)((int)LastSlot + 1)))
        {
            // Line of sight is measured from the last aimed center if a previous step set one,
            // otherwise from the unit's own tile.
            if (Singleton<Game>.Instance.GetTile(_lastCenter != null ? _lastCenter : UnitSelected.Position).IsInSight(target))
            {
                if (UnitSelected.Action(target, LastSlot, ActionStep))
                {
                    if (CurrentSpell != null)
                    {
                        Debug.Log("StepCount " + CurrentSpell.Steps.Count + " Actionstep " + ActionStep);
                    }
                    if (CurrentSpellLastingSteps > 0)
                    {
                        DisplayUnitActRadius();
                    }
                    else
                    {
                        RadiusManager.Instance.HideAll(Radius.EType.Damage);
                        RadiusManager.Instance.HideAll(Radius.EType.Heal);
                        LastSlot = AbilitySlot.None;
                    }
                }
            }
        }
    }

    public void DisplayUnitActRadius(AbilitySlot slot, TilePosition center = null)
    {
        // Switching slots restarts the step count and forgets the old center; reshowing the same
        // slot with no center reuses the previous one.
        if (LastSlot != slot)
        {
            LastSlot = slot;
            ActionStep = 0;
            _lastCenter = null;
        }
        else if (center == null)
        {
            center = _lastCenter;
        }
        // The first display of a slot is therefore step 1.
        ActionStep++;
        // The sword cursor is shown offline, or online only on the local player's turn.
        if (!Singleton<Game>.Instance.IsOnlineGame() ||
            Singleton<Game>.Instance.PlayersConfig.GetLocalPlayerTeam() == Singleton<TurnbaseGameLogic>.Instance.TeamTurn)
        {
            cursor.Instance.ChangeCursor(ECursor.SWORD);
        }

        Debug.Log("Slot = " + slot + "\nSpell ID : " + UnitSelected.Abilities[(int)slot].SelectedID);
        // The spell comes from the ability ID currently selected in that slot.
        CurrentSpell = Singleton<SpellDatabase>.Instance.Spells[UnitSelected.Abilities[(int)slot].SelectedID];

        List<TilePosition> actingRadius = (center == null ? UnitSelected.GetActingRadius(slot, step: ActionStep) : UnitSelected.GetActingRadius(slot, center, ActionStep));

        // Hiding the previous radius leaves only the new acting radius visible.
        if (RadiusManager.Instance.LastRadius != null)
        {
            RadiusManager.Instance.LastRadius.Hide();
        }
        RadiusManager.Instance.AddRadius(actingRadius, center == null ? UnitSelected.Position : center, CurrentSpell.RadiusType);
        Events.Instance.Raise(new OnActRadiusDisplayedEvent()
        {
            Slot = slot
        });
        Action = EAction.UnitAction;
        if (center != null)
        {
            AimMovePosition(center);
        }
        // Stored for the next step and for the line-of-sight check in NextAction.
        _lastCenter = center;
    }

    public void AimMovePosition(TilePosition pos)
    {
        UnitSelected.Shadow.Move(pos);
        UnitSelected.AimedPosition = pos;
    }

    public void FirstStepMovement(TilePosition pos)
    {
        AimMovePosition(pos);
        Action = EAction.UnitMoveConfirm;
    }

    public void EndUnitTurn()
    {
        Action = EAction.None;
        // Setting both flags makes the unit unable to act or move again this turn.
        UnitSelected.HasActed = true;
        UnitSelected.HasMoved = true;
        UnselectUnit();
        Events.Instance.Raise(new OnActionPanelOffEvent());
    }

    public void quitActionPanel()
    {
        // Unlike UnselectUnit, this keeps UnitSelected and the spell step, and only clears the
        // unit's selected visuals.
        if (UnitSelected != null)
        {
            UnitSelected.onUnselected();
        }
        Events.Instance.Raise(new OnActionPanelOffEvent());
        Action = EAction.None;
    }
}
