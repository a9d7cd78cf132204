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

    public void Init(ISummonner s, TilePosition pos, List<Effect> effects = null)
    {
        throw new System.NotImplementedException();
    }

    protected abstract void SetType();

    protected abstract void WalkedOn(UnitBe unit);
}
