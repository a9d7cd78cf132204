/*
 * Power rune that gives one unit at a time a unique damage bonus while it stands on the active
 * rune. The bonus is removed as soon as that unit starts moving. After any move, it is also
 * removed if the unit is off the tile or the rune is inactive. The Used animator flag shows
 * whether a unit currently holds the bonus.
 */
using UnityEngine;

public class RuneOfPowerMechanism : MechanismObject {

	private UnitBe _lastUnit;

	[SerializeField]
	Effect _powerEffect = new Effect(){ AppliedBy = null , ID = (int)EEffectID.RuneOfPower, Name = "Power Rune" , Description = "Grants 1 Power as long as you stay on the rune." , IconID = 306, Type = EEffectType.DamageMod , Unique = true , Target = ETarget.Any , MidTurns = -1 , Value = 1 };

	void Awake() {
		Events.Instance.AddListener<OnActiveUnitMovingEvent> ( HandleOnActiveUnitMoving );
		Events.Instance.AddListener<OnUnitHasMovedEvent> ( HandleOnUnitHasMoved );

	}

	private void OnDestroy() {
		Events.Instance.RemoveListener<OnActiveUnitMovingEvent> ( HandleOnActiveUnitMoving );
		Events.Instance.RemoveListener<OnUnitHasMovedEvent> ( HandleOnUnitHasMoved );
	}

	private void HandleOnActiveUnitMoving( OnActiveUnitMovingEvent e ) {
		if( e.Unit == _lastUnit ) {
			_lastUnit.State.RemoveEffects ( (int)EEffectID.RuneOfPower );
			_lastUnit = null;
		}
	}

	private void HandleOnUnitHasMoved( OnUnitHasMovedEvent e ) {
        if (_lastUnit != null)
		{
            // This runs on every unit's move, so deactivating the rune strips the bonus only at
            // the next move event.
            if (!_lastUnit.Position.Equals(Position) || Active == false)
			{
                _lastUnit.State.RemoveEffects((int)EEffectID.RuneOfPower);
                _lastUnit = null;
			}
		}

        if ( e.Unit != null && e.Unit.Position.Equals(Position) && Active == true ) {
			Effect newEffect = _powerEffect.Clone();
			e.Unit.State.AddEffect (newEffect);
			_lastUnit = e.Unit;
		}

		_anim.SetBool ( "Used" , _lastUnit != null );
	}
}
