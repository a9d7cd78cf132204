/*
 * Roster portrait that starts unit drags, raises double-click and info requests, and greys itself
 * out. Its events carry the CharacterInfo, and the drag events add the Draggable and an optional
 * Slot; CharacterManager listens to them to place units. Refresh works out Locked from
 * CharacterManager's per-type counts, and a locked portrait neither drags nor reacts to double
 * clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CharacterPortraitEvent : GameEvent
{
    public CharacterInfo Infos;
}

public class OnBeginDragUnitEvent : CharacterPortraitEvent
{
    public Draggable Draggable;

    /// <summary>
    /// Left null when the drag starts from this roster, so CharacterManager does not remove the
    /// unit from Units.
    /// </summary>
    public Slot Slot;
}

public class OnEndDragUnitEvent : CharacterPortraitEvent
{
    public Draggable Draggable;

    public Slot Slot;
}

public class OnShowCharacterInfosEvent : CharacterPortraitEvent
{
}

public class OnUnitDoubleClickEvent : CharacterPortraitEvent
{
}

public class CharacterPortrait : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler
{
	public Image Shadow;

	public Sprite ShadowBlank;

	public Image Portrait;

	public Draggable DraggablePrefab;

	private Draggable _dragged;

	public CharacterInfo Infos;

	private CharacterStats.Class _lastSortingOrder;

	public bool Locked;

	private Coroutine _coroutine;

	public void OnPointerClick(PointerEventData e)
	{
		// A double click asks CharacterManager to add the unit to the first free shown slot;
		// locked portraits ignore it.
		if (e.clickCount == 2 && !this.Locked)
		{
			if (this._coroutine != null)
			{
				base.StopCoroutine(this._coroutine);
			}
			Events.Instance.Raise(new OnUnitDoubleClickEvent
			{
				Infos = this.Infos
			});
		}
	}

	public void ShowCharacterInfos()
	{
		Events.Instance.Raise(new OnShowCharacterInfosEvent
		{
			Infos = this.Infos
		});
	}

	public void Refresh(CharacterStats.Class sortingOrder, bool useSortingOrder = true)
	{
		if (this.Infos != null && MonoSingleton<CharacterManager>.Instance.UnitTypeCount.ContainsKey((EUnit)this.Infos.id))
		{
			// Locked once the team holds SameMercenaries units of this type. If Infos is null or
			// the type is not counted yet, Locked keeps its last value.
			this.Locked = (MonoSingleton<CharacterManager>.Instance.UnitTypeCount[(EUnit)this.Infos.id] >= Singleton<GameConfiguration>.Instance.SameMercenaries);
		}
		// Passing false keeps the last class filter, so a lock recheck does not clear the current
		// sort.
		if (useSortingOrder)
		{
			this._lastSortingOrder = sortingOrder;
		}
		// Greyed out when locked, or when the filter has a class bit the unit lacks. For example,
		// with a filter of two class bits and a unit holding only one of them, the portrait goes
		// grey.
		if (this.Locked || (this.Infos != null && this.Portrait != null && (this.Infos.stats.classFlags & this._lastSortingOrder) != this._lastSortingOrder))
		{
			this.Portrait.material = MonoSingleton<MaterialManager>.Instance.GrayScale;
			this.Portrait.color = Color.grey;
		}
		else if (this.Infos != null && this.Portrait != null)
		{
			this.Portrait.material = null;
			this.Portrait.color = Color.white;
		}
	}

	private void OnEnable()
	{
		Events.Instance.AddListener<OnEndDragUnitEvent>(this.HandleOnEndDragUnit);
	}

	private void OnDisable()
	{
		Events.Instance.RemoveListener<OnEndDragUnitEvent>(this.HandleOnEndDragUnit);
	}

	private void HandleOnEndDragUnit(OnEndDragUnitEvent e)
	{
		if (this.Infos != null)
		{
			// A drop can change the type counts, so every portrait rechecks its lock while keeping
			// its filter.
			this.Refresh(CharacterStats.Class.NONE, false);
		}
	}

	/// <summary>
	/// Empty, but its presence lets the EventSystem treat the portrait as draggable, so the begin
	/// and end callbacks fire.
	/// </summary>
	public void OnDrag(PointerEventData e)
	{
	}

	public void OnBeginDrag(PointerEventData e)
	{
		if (this.Infos != null && !this.Locked)
		{
			// Each drag gets a fresh copy of the unit, kept in _dragged so the end event hands the
			// same object back.
			Draggable draggable = MonoSingleton<CharacterManager>.Instance.CreateDraggable(this.Infos);
			this._dragged = draggable;
			Events.Instance.Raise(new OnBeginDragUnitEvent
			{
				Infos = this.Infos,
				Draggable = draggable
			});
		}
	}

	public void OnEndDrag(PointerEventData e)
	{
		if (this.Infos != null && !this.Locked)
		{
			Events.Instance.Raise(new OnEndDragUnitEvent
			{
				Infos = this.Infos,
				Draggable = this._dragged
			});
			// By now CharacterManager has either placed the copy in a slot or destroyed it.
			this._dragged = null;
		}
	}
}
