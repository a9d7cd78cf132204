/*
 * Per-map visual root. Each instance compares MapCreator.MapID with its own MapID; only the match
 * turns on its fog group (child 0) and announces itself with OnMapVisualReadyEvent, and the others
 * hide child 0. After Red arrives, it starts the deploy phase and greys the arena. Turn ends keep
 * the arena grey until the first full round is over, then reset materials.
 */
using UnityEngine;

public class OnMapVisualReadyEvent : GameEvent {

	public MapVisual MapVisual;

}

public class MapVisual : MonoBehaviour {

	public MapCreator.EMap MapID;

	public Light Light;
	public Material GreyScaleMat;

	private Animator _lightAnimator;

	private void Awake() {
		_lightAnimator = Light.GetComponent<Animator> ();
	}

	private void OnEnable() {
		Events.Instance.AddListener<OnMapCreatorInitEvent> ( HandleOnMapCreatorInit );
		Events.Instance.AddListener<OnMapFinishedEvent> ( HandleOnMapFinished );
		Events.Instance.AddListener<OnTeamHasFinishedTurnEvent> ( HandleOnTeamHasFinishedTurn );
		Events.Instance.AddListener<OnTeamArrivedOnArenaEvent> ( HandleOnTeamArrivedOnArena );
		// If the map was built before this component was enabled, it missed the init and finished
		// events, so both handlers are replayed here in that order.
		if( MonoSingleton<MapCreator>.Instance != null && MonoSingleton<MapCreator>.Instance.Initialized ) {
			HandleOnMapCreatorInit ( new OnMapCreatorInitEvent() );
			HandleOnMapFinished ( new OnMapFinishedEvent() );
		}
	}

	private void OnDisable() {
		Events.Instance.RemoveListener<OnMapCreatorInitEvent> ( HandleOnMapCreatorInit );
		Events.Instance.RemoveListener<OnMapFinishedEvent> ( HandleOnMapFinished );
		Events.Instance.RemoveListener<OnTeamHasFinishedTurnEvent> ( HandleOnTeamHasFinishedTurn );
		Events.Instance.RemoveListener<OnTeamArrivedOnArenaEvent> ( HandleOnTeamArrivedOnArena );
	}

	private void HandleOnTeamArrivedOnArena( OnTeamArrivedOnArenaEvent e ) {
		if( e.Team == ETeam.Red ) {
			Invoke ( "GreyOutArena" , 1 );
		}
	}

	void GreyOutArena () {
		Events.Instance.Raise ( new OnDeployPhaseStartEvent() );
		Events.Instance.Raise ( new ChangeMaterialEvent(){ Material = GreyScaleMat } );
	}

	private void HandleOnTeamHasFinishedTurn( OnTeamHasFinishedTurnEvent e ) {
		// teamTurnNumber only grows when Red ends its turn, so after Blue's first turn (still 0)
		// the arena stays grey, and after Red's (now 1) it is reset.
		if( Singleton<TurnbaseGameLogic>.Instance.teamTurnNumber > 0 ) {
			Events.Instance.Raise ( new ResetMaterialEvent() );
		} else {
			Events.Instance.Raise ( new ChangeMaterialEvent ( ) { Material = GreyScaleMat } );
		}
	}

	private void HandleOnMapFinished( OnMapFinishedEvent e ) {
		if( MapCreator.MapID == MapID ) {
			Events.Instance.Raise( new OnMapVisualReadyEvent(){ MapVisual = this } );
		} else {
			transform.GetChild ( 0 ).gameObject.SetActive ( false );
		}
	}

	private void HandleOnMapCreatorInit ( OnMapCreatorInitEvent e ) {
		if( MapCreator.MapID == MapID ) {
			Init();
		}
	}

	void Init () {
		GameObject fogGroup = transform.GetChild ( 0 ).gameObject;
		fogGroup.SetActive ( true );
	}
}
