/*
 * Base for toggled map objects. Init must run first, since it sets the _anim and _tile that
 * Trigger and subclasses use; an object that starts active is reset and triggered once. Trigger
 * flips Active, fires the animator trigger and plays the sound, and ForceActivate and
 * ForceDeactivate call it only when the state differs.
 */
using UnityEngine;

[RequireComponent( typeof( Animator ) )]
public class MechanismObject : MonoBehaviour {

	[HideInInspector]
	public TilePosition Position;

	public bool Active = false;

	protected Animator _anim;
	protected TileBe _tile;

	[SerializeField]
	AudioClip _mechanismSound = null;

	public void Init() {
		_anim = GetComponent<Animator>();
		_tile = Singleton<Game>.Instance.GetTile( Position );

		// If object is actually active, we want to trigger it so that anims are on the good side
		if( Active ) {
			Active = false;
			Trigger();
		}

		GridLayer[] gls = GetComponentsInChildren<GridLayer> ();

		foreach ( GridLayer gl in gls ) {
			gl.Init ();
			gl.BasePosition = Position;
		}
	}

	public virtual void ForceActivate() {
		if( !Active ) {
			Trigger();
		}
	}

	public virtual void ForceDeactivate() {
		if( Active ) {
			Trigger();
		}
	}

	public virtual void Trigger() {
        Active = !Active;
		_anim.SetTrigger( "TriggerObject" );

		MonoSingleton<AudioManager>.Instance.PlaySFX ( _mechanismSound, 1F );
    }
}
