/*
 * A loot tile that counts down team turns and then pops a bag. Each finished team turn lowers
 * MidTurnsBeforePops; at 2 it plays a pre-state, and at 0 it queues itself on the
 * ActionDisplayManager, whose Activate call pops the bag with a sound and sets the Loot flag on
 * its tile. A pickup event at its position once the countdown is at or below 0 raises
 * OnLootTouchEvent. Looted restarts the countdown from ResetTime and returns to state 0.
 */
using UnityEngine;
using System.Collections;

public class OnLootTouchEvent : GameEvent
{
	public TilePosition Position;
	public LootTile Loot;
}

public class OnLootPickupEvent : GameEvent
{
	public TilePosition Position;
}

public class OnCameraMovedOnLootEvent : GameEvent
{
	public int LastLootID;
}

public class LootTile : ATileOfInterest
{
    public Animator Animator;
    public SpriteRenderer BagRenderer;

    /// <summary>
    /// Last state handed to the Animator: 0 from Deactivate, 1 from PreActivate, 2 from Activate.
    /// </summary>
    private int _state;
    private bool _bag = false;
    private TilePosition _position;
    public int MidTurnsBeforePops = 5;
    public int ResetTime = 5;

    public override float Time
    {
        get { return 1.5f; }
    }

    public override TilePosition Position
    {
        get
        {
            return _position;
        }
        set
        {
            _position = value;
            // Pushes the position to every component here and below that has SetBasePosition, such
            // as GridLayer, so their draw order follows.
            this.BroadcastMessage("SetBasePosition", _position);
        }
    }

    void OnEnable()
    {
        Events.Instance.AddListener<OnTeamHasFinishedTurnEvent>(HandleOnTeamHasFinishedTurn);
        Events.Instance.AddListener<OnLootPickupEvent>(HandleOnLootPickup);
		Events.Instance.AddListener<OnUnitHasMovedEvent>(HandleOnUnitHasMoved);
    }

    void OnDisable()
    {
        Events.Instance.RemoveListener<OnTeamHasFinishedTurnEvent>(HandleOnTeamHasFinishedTurn);
        Events.Instance.RemoveListener<OnLootPickupEvent>(HandleOnLootPickup);
		Events.Instance.RemoveListener<OnUnitHasMovedEvent>(HandleOnUnitHasMoved);
    }

	void HandleOnUnitHasMoved(OnUnitHasMovedEvent e)
	{
		// The bag shows only when no unit stands on the tile; a popped bag under a unit moves to
		// Foreground so it draws above it.
		this._bag = Game.Instance.GetUnit (this.Position) == null;
		this.Animator.SetBool ("Bag", this._bag);
		if (!this._bag && this._state == 2) {
			BagRenderer.sortingLayerID = SortingLayer.NameToID("Foreground");
		} else {
			BagRenderer.sortingLayerID = SortingLayer.NameToID("Units");
		}
	}

    void HandleOnLootPickup(OnLootPickupEvent e)
    {
        // Ignored until the countdown has reached 0 or below.
        if(e.Position.Equals(Position) && MidTurnsBeforePops <= 0)
        {
            PickUp();
        }
    }

    void Start()
    {
        Deactivate();
    }

	private void HandleOnTeamHasFinishedTurn(OnTeamHasFinishedTurnEvent e)
	{
		// Keeps counting below 0 each turn, but the equality checks fire once per countdown; from
		// 5 the pre-state comes after 3 turns and the queueing after 5.
		this.MidTurnsBeforePops--;

		if (this.MidTurnsBeforePops == 2)
		{
			this.PreActivate();
		}
		else if (this.MidTurnsBeforePops == 0)
		{
			ActionDisplayManager.Instance.TileQueue.Enqueue(this); // signals the ActionDisplayManager to activate the tile
		}
	}

	private void PreActivate()
	{
        StartCoroutine(ChangeState(1, false, 0f));
	}

	public override void Activate()
	{
        StartCoroutine(ChangeState(2, true, 0f));
	}

    private IEnumerator ChangeState(int state, bool bagPop, float delay = 0f)
    {
        // Every caller passes 0, yet the yield still puts the change off to a later frame.
        yield return new WaitForSeconds(delay);
        _state = state;
		this._bag = Game.Instance.GetUnit (this.Position) == null;

		this.Animator.SetInteger ("State", state);
		this.Animator.SetBool ("Bag", this._bag);
		if (!this._bag && this._state == 2) {
			BagRenderer.sortingLayerID = SortingLayer.NameToID("Foreground");
		} else {
			BagRenderer.sortingLayerID = SortingLayer.NameToID("Units");
		}
        // Only Activate passes bagPop, so the spawn sound plays only on a pop.
        if (bagPop) AudioManager.Instance.PlaySFX(_spawnSound);

		// The Loot bit is set both on a pop and on a return to state 0, but not by PreActivate.
		if (bagPop || state == 0)
		{
			FlagsHelper.Set<TileBe.ESpecialState>(ref Game.Instance.GetTile(this.Position).SpecialState, TileBe.ESpecialState.Loot);
		}
    }

    private void Deactivate()
    {
        StartCoroutine(ChangeState(0, false, 0f));
    }

	public void Looted()
	{
		// Restarts the countdown from ResetTime.
		this.MidTurnsBeforePops = ResetTime;
		this.Deactivate();
    }

    public void PickUp()
    {
        Events.Instance.Raise(new OnLootTouchEvent { Position = this.Position, Loot = this });
    }
}
