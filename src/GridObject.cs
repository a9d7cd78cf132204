using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A summoned object lying on a tile, which acts on the units that walk on it.
/// </summary>
public abstract class GridObject : MonoBehaviour, ISummonned
{
    protected Animator _anim;

    public List<Effect> Effects = new List<Effect>();

    public ISummonner Master
    {
        get; protected set;
    }

    public ESummonedType Type
    {
        get; protected set;
    }

    public TilePosition Position
    {
        get; protected set;
    }

    /// <summary>
    /// Registers with its master once placed.
    /// </summary>
    public void Init(ISummonner master, TilePosition pos, List<Effect> effects = null)
    {
        // A clone of an inactive prefab.
        gameObject.SetActive(true);
        Master = master;
        Position = pos;
        if (effects != null)
            Effects = effects;
        _anim = GetComponentInChildren<Animator>();
        if (_anim == null)
            _anim = gameObject.AddComponent<Animator>();
        SetType();
        Master.OnBirth(this);
    }

    void OnEnable()
    {
        Events.Instance.AddListener<OnUnitHasMovedEvent>(HandleOnUnitHasMoved);
    }

    void OnDisable()
    {
        Events.Instance.RemoveListener<OnUnitHasMovedEvent>(HandleOnUnitHasMoved);
    }

    void HandleOnUnitHasMoved(OnUnitHasMovedEvent e)
    {
        if (e.Unit.Position.Equals(Position))
            WalkedOn(e.Unit);
    }

    protected abstract void SetType();

    protected abstract void WalkedOn(UnitBe unit);
}
