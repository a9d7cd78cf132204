/*
 * Keeps a sprite's draw order and z depth in step with a board position. The position comes from
 * the parent unit, else the parent mechanism, else a stored base position. It refreshes on Init,
 * when the base position is set, and when a move or orientation event names its own unit.
 */
using UnityEngine;

public class GridLayer : MonoBehaviour
{
	public int LayerOffset = 0;

	[SerializeField]
	private TilePosition _basePosition;
	public TilePosition BasePosition
	{
		get { return _basePosition; }
		set
		{
			this._basePosition = value;
			this.Refresh();
		}
	}

	private UnitBe _unit;
	private Mechanism _mechanism;
	private SpriteRenderer _renderer;

	void Awake()
	{
		this.Init();
	}
	
	public void Init ()
	{
		this._unit = this.GetComponentInParent<UnitBe>();
		this._mechanism = this.GetComponentInParent<Mechanism>();
		this._renderer = this.GetComponent<SpriteRenderer>();
		this.Refresh();
	}

	void OnEnable()
	{
		Events.Instance.AddListener<OnUnitHasMovedEvent>(HandleOnUnitHasMoved);
		Events.Instance.AddListener<OnRefreshOrientationEvent>(HandleOnRefreshOrientationEvent);
	}
	
	void OnDisable()
	{
		Events.Instance.RemoveListener<OnUnitHasMovedEvent>(HandleOnUnitHasMoved);
		Events.Instance.RemoveListener<OnRefreshOrientationEvent>(HandleOnRefreshOrientationEvent);
	}
	
	void HandleOnUnitHasMoved (OnUnitHasMovedEvent e)
	{
		// Events for other units, or layers with no parent unit, are ignored.
		if (this._unit != null && e.Unit == this._unit)
		{
			this.Refresh();	
		}
	}
	
	void HandleOnRefreshOrientationEvent (OnRefreshOrientationEvent e)
	{
		if (this._unit != null && e.Unit == this._unit)
		{
			this.Refresh();
		}
	}
	
	public void Refresh()
	{
		// LayerOffset shifts both values; sorting layer 10 with offset 2 gives order 12 and z of
		// -8, so higher layers sit nearer the camera.
		TilePosition pos = this._unit != null ? this._unit.Position : (this._mechanism != null ? this._mechanism.Position : this.BasePosition);
		if (this._renderer)
			this._renderer.sortingOrder = TilePosition.GetSortingLayer(pos) + this.LayerOffset;
		this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, TilePosition.GetSortingLayer(pos)*-1 + this.LayerOffset);
	}

	/// <summary>
	/// A named method, so a position can reach this through BroadcastMessage.
	/// </summary>
	public void SetBasePosition(TilePosition pos)
	{
		this.BasePosition = pos;
	}
}
