/*
 * Base for board-tile objects with a settable position, an activation action and a duration
 * defaulting to zero.
 */
using UnityEngine;

public abstract class ATileOfInterest : MonoBehaviour {

	public virtual TilePosition Position { get; set; }

	public virtual float Time
	{
		get { return 0f; }
	}

    [SerializeField]
    protected AudioClip _spawnSound;

	public abstract void Activate();
}
