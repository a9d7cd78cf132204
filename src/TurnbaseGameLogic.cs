/*
 * Turn and input referee for the match. Clicks, action selections and end-turn calls arrive as
 * events and are acted on only when they come from the side allowed to play now: local events
 * while the current team is local, networked ones while it is online. Accepted local events are
 * relayed to the network. Click handlers branch on GameState and ActionManager.Action, then set
 * GameState to Acting or Playing depending on whether an action is pending. EndTurn alternates
 * Blue and Red, adds to the turn number after Red and raises the turn-finished events that other
 * components listen to.
 */
using System.Collections.Generic;

using System.Linq;

using UnityEngine;

using System;

public class TurnbaseGameLogic : Singleton<TurnbaseGameLogic> {

	#region Singleton

	/// <summary>
	/// You must be responsible about what you are doing here.
	/// Constructor for singleton class. Override if you need and
	/// call parent constructor using MonoSingleton() base;
	/// </summary>
	public TurnbaseGameLogic() {
		TeamTurn = ETeam.Blue;

		ActionManager = new ActionManager ();

		// The all-units-created event is what starts a match, through InitGame.
		Events.Instance.AddListener<OnAllUnitCreatedEvent> (HandleOnAllUnitCreatedEvent);
		Events.Instance.AddListener<OnUnitClickedEvent> (HandleOnUnitClickedEvent);
		Events.Instance.AddListener<OnTileClickedEvent> (HandleOnTileClickedEvent);
		Events.Instance.AddListener<OnActionSelectedEvent> (HandleOnActionSelected);
		Events.Instance.AddListener<OnEndTurnCallEvent> (HandleOnEndTurnCall);
		Events.Instance.AddListener<OnUnitDestroyedEvent> (HandleOnUnitDestroyed);
	}

	#endregion

	// Needed so that we don't get outdated networked variables from our previous game
	[HideInInspector]
	public ETeam TeamTurn;

	[HideInInspector]
	public ActionManager ActionManager;

	private EGameState _state;

	public EGameState GameState {
		get {
			return _state;
		}
		set {
			// While deploying in round 0, every state change is ignored and no event is raised, so
			// clicks cannot leave deployment. Only EndTurn, once Red raises teamTurnNumber to 1,
			// lets the next assignment through. Deploying is also the enum's default, so
			// InitGame's assignment on a fresh game raises nothing.
			if( (_state == EGameState.Deploying) && (teamTurnNumber == 0)) {
				return;
			}
			EGameState lastState = _state;
			_state = value;
			Events.Instance.Raise ( new OnGameStateChangedEvent (){ State = _state, LastState = lastState });
		}
	}

	/// <summary>
	/// This can only be changed by <see cref="EndTurn"/>
	/// </summary>
	/// Number of teamTurns for each team since game start
	/// <value>The team turn number.</value>
	[HideInInspector]
	public int teamTurnNumber { get; private set; }

	/// <summary>
	/// The setter of teamTurnNumber is private, and this method and EndTurn are the only places in
	/// the class that write it.
	/// </summary>
	public void InitGame () {
		teamTurnNumber = 0;
		TeamTurn = ETeam.Blue;
		GameState = EGameState.Deploying;
	}

	private void HandleOnEndTurnCall( OnEndTurnCallEvent e ) {
		// The same gate opens every input handler. A local event counts only if the team to play
		// is local, and a networked one only if that team is online. This drops both networked
		// echoes of our own input and local input during the remote player's turn.
		if ( (!e.IsNetworkedEvent() && Singleton<Game>.Instance.PlayersConfig.Players[(int)TeamTurn].Type == EPlayerConfigType.Local)
			 || ( e.IsNetworkedEvent() && Singleton<Game>.Instance.PlayersConfig.Players[(int)TeamTurn].Type == EPlayerConfigType.Online ) ) {
			// Only locally raised events are forwarded, so a networked echo is never sent back
			// out, and not while the chest panel keeps EndTurn from ending the turn here.
			if( Singleton<Game>.Instance.IsOnlineGame ( ) && !e.IsNetworkedEvent() && !ChestPanel.Opened ) {
				e.RaiseNetworkEvent ();
			}
			EndTurn();
		}
	}

	private void HandleOnActionSelected( OnActionSelectedEvent e ) {
		if ( (!e.IsNetworkedEvent() && Singleton<Game>.Instance.PlayersConfig.Players[(int)TeamTurn].Type == EPlayerConfigType.Local)
			 || ( e.IsNetworkedEvent() && Singleton<Game>.Instance.PlayersConfig.Players[(int)TeamTurn].Type == EPlayerConfigType.Online ) ) {

			// Unlike the click handlers, this relays before acting. It checks only that the
			// current team is local, which under the gate means the event itself is local.
			if ( ( Singleton<Game>.Instance.PlayersConfig.Players[(int)TeamTurn].Type == EPlayerConfigType.Local )
				 && Singleton<Game>.Instance.IsOnlineGame () ) {
				e.RaiseNetworkEvent ();
			}

			switch ( e.Slot ) {
				case AbilitySlot.Chest:
					Events.Instance.Raise ( new OnChestOpenEvent ( e.SelectedUnit.TeamID , e.SelectedUnit.NearChest ) );
                    break;
                case AbilitySlot.Unit1:
                case AbilitySlot.Unit2:
				    if( ActionManager.Action == global::ActionManager.EAction.UnitMoveConfirm ) {
						TilePosition aimed = ActionManager.UnitSelected.AimedPosition;
						ActionManager.DisplayUnitActRadius ( e.Slot , aimed );
				    } else {
						ActionManager.DisplayUnitActRadius ( e.Slot , null );
				    }
                    break;
				default:
					break;
			}
		}
	}

	private void HandleOnAllUnitCreatedEvent( OnAllUnitCreatedEvent e ) {
		InitGame ();
	}

	private void HandleOnUnitClickedEvent( OnUnitClickedEvent e ) {

		if ( (!e.IsNetworkedEvent() && Singleton<Game>.Instance.PlayersConfig.Players[(int)TeamTurn].Type == EPlayerConfigType.Local)
			 || ( e.IsNetworkedEvent() && Singleton<Game>.Instance.PlayersConfig.Players[(int)TeamTurn].Type == EPlayerConfigType.Online ) ) {
			
			Debug.Log ( "Unit clicked " + GameState + " " + ActionManager.Action );
			switch ( GameState ) {
				case EGameState.Deploying:
					// In deployment, clicking a unit on the current team's spawns selects it.
					// Clicking a second such unit swaps the two units' tiles instantly and clears
					// the selection; clicking the selected unit again does nothing.
					List<TilePosition> spawns = TeamTurn == ETeam.Blue ? MonoSingleton<MapCreator>.Instance.BlueSpawns : MonoSingleton<MapCreator>.Instance.RedSpawns;

					if ( spawns.Find ( delegate ( TilePosition tile ) {
						return tile.Equals ( e.unit.Position );
					} ) != null ) {
						if ( ActionManager.UnitSelected == null ) {
							ActionManager.SelectUnit ( e.unit );
						} else {
							// Saved before the first OrderMove, so the clicked unit gets the
							// selected unit's starting tile even if that move updates Position at
							// once.
							TilePosition formerPos = ActionManager.UnitSelected.Position;
							if ( e.unit != ActionManager.UnitSelected ) {
								ActionManager.UnitSelected.OrderMove ( Singleton<Game>.Instance.GetTile ( e.unit.Position ) , immediate : true );
								e.unit.OrderMove ( Singleton<Game>.Instance.GetTile ( formerPos ) , immediate : true );
								ActionManager.UnselectUnit ();
							}
						}
					}
					break;
				case EGameState.Playing:
                    switch (ActionManager.Action) {
					    default:
						    ActionManager.SelectUnit ( e.unit );
						    break;
							// If we wanted to select an item on a unit
					    case global::ActionManager.EAction.ItemSelection:
						    Events.Instance.Raise ( new ItemClickedOnTargetEvent ( ) { target = e.unit } );
						    break;
				    }
					break;
				case EGameState.Acting:
					switch( ActionManager.Action ) {
						case ActionManager.EAction.SelectUnit:
						case ActionManager.EAction.UnitMove:
						case ActionManager.EAction.UnitMoveConfirm:
							ActionManager.SelectUnit ( e.unit );
							break;
						case ActionManager.EAction.UnitAction:
							// A unit inside the shown action radius becomes the target if the
							// selected unit can still act. Otherwise, clicking one of the current
							// team's units switches the selection, and any other click is ignored.
							if ( MonoSingleton<RadiusManager>.Instance.LastRadius.Displayed
								 && MonoSingleton<RadiusManager>.Instance.LastRadius.Contains ( e.unit.Position )
								 && ActionManager.UnitSelected.CanAct () ) {
								Debug.Log ( "Acting !" );
								ActionManager.NextAction ( e.unit.Position );
							} else if ( e.unit.TeamID == TeamTurn ) {
								ActionManager.SelectUnit ( e.unit );
							}
							break;
						case ActionManager.EAction.ItemSelection:
							Events.Instance.Raise ( new ItemClickedOnTargetEvent ( ) { target = e.unit } );
							break;
					}
					break;
			}
			if( ActionManager.Action != ActionManager.EAction.None ) {
				GameState = EGameState.Acting;
			} else {
				GameState = EGameState.Playing;
			}

			if ( !e.IsNetworkedEvent () && Singleton<Game>.Instance.IsOnlineGame () ) {
				e.RaiseNetworkEvent ();
			}
		}
		// Use the bestiary mode
		else if ( !e.IsNetworkedEvent () && Singleton<Game>.Instance.PlayersConfig.Players[(int)TeamTurn].Type == EPlayerConfigType.Online ) {
			Debug.Log ( "Inspect" );
			ActionManager.InspectUnit ( e.unit );
		}
	}

	private void HandleOnTileClickedEvent( OnTileClickedEvent e ) {
		if ( (!e.IsNetworkedEvent() && Singleton<Game>.Instance.PlayersConfig.Players[(int)TeamTurn].Type == EPlayerConfigType.Local)
			 || ( e.IsNetworkedEvent() && Singleton<Game>.Instance.PlayersConfig.Players[(int)TeamTurn].Type == EPlayerConfigType.Online ) ) {
			
			Debug.Log ( "OnTileClicked" + GameState + " " + ActionManager.Action );
			switch ( GameState ) {
				case EGameState.Deploying:
					// In deployment, a tile click moves the selected unit onto that tile if it is
					// one of the current team's spawns, and any other tile cancels through
					// BackButton. With nothing selected, it does nothing.
					if ( ActionManager.UnitSelected != null ) {
						List<TilePosition> spawns = TeamTurn == ETeam.Blue ? MonoSingleton<MapCreator>.Instance.BlueSpawns : MonoSingleton<MapCreator>.Instance.RedSpawns;
						if ( spawns.Find ( delegate ( TilePosition tile ) {
							return tile.Equals ( e.tile.Position );
						} ) != null ) {
							ActionManager.UnitSelected.OrderMove ( e.tile , immediate : true );
							ActionManager.UnselectUnit ();
						} else {
							BackButton();
						}
					}
					break;
				case EGameState.Acting:
					switch ( ActionManager.Action ) {
						case ActionManager.EAction.UnitAction:
							if ( ( MonoSingleton<RadiusManager>.Instance.LastRadius.Contains ( e.tile.Position ) ) && ActionManager.UnitSelected.CanAct () ) {
								ActionManager.NextAction ( e.tile.Position );
							} else {
								BackButton();
							}
							break;
						case ActionManager.EAction.UnitMove:
							// A unit that has already moved ignores further move clicks. Returning
							// here also skips the state update and network relay below.
							if( ActionManager.UnitSelected != null && ActionManager.UnitSelected.HasMoved ) {
								return;
							}
							// A click inside the move radius only aims the move through
							// FirstStepMovement. A second click on the aimed tile, handled under
							// UnitMoveConfirm, carries it out.
							if (MonoSingleton<RadiusManager>.Instance.GetLastRadius( Radius.EType.Move ) == null || !MonoSingleton<RadiusManager>.Instance.GetLastRadius ( Radius.EType.Move ).Contains ( e.tile.Position ) ) {
								BackButton();
							} else {
								ActionManager.FirstStepMovement ( e.tile.Position );
							}
							break;
						case ActionManager.EAction.UnitMoveConfirm:
							// Case we click on the aimedTile it means we actually want to move to it
							if ( e.tile.Position == ActionManager.UnitSelected.AimedPosition ) {
								// After ordering the move, the unit stays in move mode if it can
								// still move and otherwise goes back to plain selection; all radii
								// are then cleared.
								ActionManager.UnitSelected.OrderMove ( e.tile , immediate : false );
								if ( ActionManager.UnitSelected.CanMove () ) {
									ActionManager.Action = global::ActionManager.EAction.UnitMove;
								} else {
									ActionManager.Action = global::ActionManager.EAction.SelectUnit;
								}
								MonoSingleton<RadiusManager>.Instance.Clear ();
                                // We can aim the tile so we calculate the new aim process
							} else if ( MonoSingleton<RadiusManager>.Instance.GetLastRadius ( Radius.EType.Move ) == null || !MonoSingleton<RadiusManager>.Instance.GetLastRadius ( Radius.EType.Move ).Contains ( e.tile.Position ) ) {
								BackButton();
							} else {
								ActionManager.FirstStepMovement ( e.tile.Position );
							}
							break;
					}
					break;
			}
			if ( ActionManager.Action != ActionManager.EAction.None ) {
				GameState = EGameState.Acting;
			} else {
				GameState = EGameState.Playing;
			}

			if ( !e.IsNetworkedEvent () && Singleton<Game>.Instance.IsOnlineGame () ) {
				e.RaiseNetworkEvent ();
			}
		}
	}

	private void EndTurn() {

		// Ending a turn is refused while the chest panel is open, before any team or selection
		// state changes.
		if( ChestPanel.Opened ) {
			return;
		}

		Team.GetTeam ( TeamTurn ).EndTurn ();

		ActionManager.UnselectUnit();
		ActionManager.UninspectUnit();
		
		ETeam lastTeamTurn = TeamTurn;
		// Blue to Red keeps the turn number, while Red to Blue increments it before raising the
		// event. So Blue ends round 0 reporting 0, and Red ends it reporting 1. Listeners see
		// TeamTurn already set to the next team.
		switch ( TeamTurn ) {
			case ETeam.Blue:
				TeamTurn = ETeam.Red;
				Events.Instance.Raise( new OnTeamHasFinishedTurnEvent(){ TeamID = lastTeamTurn, turnNumber = teamTurnNumber } );
			break;
			case ETeam.Red:
				TeamTurn = ETeam.Blue;
				teamTurnNumber++;
				Events.Instance.Raise( new OnTeamHasFinishedTurnEvent(){ TeamID = lastTeamTurn, turnNumber = teamTurnNumber } );
				Events.Instance.Raise( new AllUnitTurnFinishedEvent(){ Unit = ActionManager.UnitSelected } );
			break;
		}
		Events.Instance.Raise ( new OnHideLOSSignEvent () );
		// Ending a turn returns to Playing and clears radii only once Red has finished round 0;
		// after Blue's first turn, the game stays in deployment.
		if( teamTurnNumber > 0 ) {
			GameState = EGameState.Playing;
			MonoSingleton<RadiusManager>.Instance.Clear ( );
		}
		MonoSingleton<CameraController>.Instance.CenterCameraOnTeam( TeamTurn, force : false );
	}
		
	/// <summary>
	/// Cancels whatever is in progress: it resets the cursor and state, closes the action panel,
	/// calls BackAction on every unit and drops the selection. It is used for clicks outside valid
	/// areas and when the selected unit is destroyed.
	/// </summary>
	public void BackButton() {
		MonoSingleton<cursor>.Instance.ChangeCursor ( ECursor.NORMAL , false );
		GameState = EGameState.Playing;
		ActionManager.quitActionPanel();

		foreach( UnitBe u in Singleton<Game>.Instance.Units ) {
			u.BackAction();
		}

		Events.Instance.Raise ( new OnHideLOSSignEvent () );
		ActionManager.UnselectUnit ();
	}

	private void HandleOnUnitDestroyed( OnUnitDestroyedEvent e ) {
		// Handles unit dying last turn but still removed
		if( e.Unit == ActionManager.UnitSelected ) {
			BackButton ();
		}
	}

	public enum EGameState {
		Deploying,
		Acting,
		Playing,
	}
}
