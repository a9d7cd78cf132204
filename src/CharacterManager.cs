using System;
using System.Collections.Generic;
using UnityEngine;

public class OnCharacterListChangedEvent : GameEvent {
   
}

/// <summary>
/// After LoadTeam, Units[i] belongs to Slots[i]; a unit moved by a drag goes to the end of Units,
/// so the removals below empty the last slot that holds the removed unit.
/// UnitTypeCount holds how many units of each EUnit are placed; character ids are cast straight to
/// EUnit.
/// </summary>
public class CharacterManager : MonoSingleton<CharacterManager>
{
	[SerializeField]
	private CharacterClassesView _classesView;

	public List<CharacterInfo> Units = new List<CharacterInfo>();

	public List<SlotUI> Slots = new List<SlotUI>();

	public Dictionary<EUnit, int> UnitTypeCount = new Dictionary<EUnit, int>();

	[SerializeField]
	private Draggable _draggablePrefab;

	private List<Draggable> _dragged = new List<Draggable>();

	public bool IsDragging
	{
		get
		{
			return this._dragged.Count > 0;
		}
	}

	/// <summary>
	/// Every key is seeded so the indexer reads below never miss.
	/// </summary>
	private void Start()
	{
		foreach (EUnit key in Enum.GetValues(typeof(EUnit)))
		{
			this.UnitTypeCount[key] = 0;
		}
	}

	public Draggable CreateDraggable(CharacterInfo infos)
	{
		// Every character id needs a matching skin entry.
		UnitSkin skinPrefab = CharacterDatabase.obj.characterSkins.Find((UnitSkin skin) => skin.Id == infos.id);
		Draggable draggable = UnityEngine.Object.Instantiate<Draggable>(this._draggablePrefab);
		UnitSkin skinCopy = UnityEngine.Object.Instantiate<UnitSkin>(skinPrefab);
		skinCopy.transform.SetParent(draggable.transform, false);
		// The copy follows the pointer, so its colliders are disabled to keep the end-of-drag
		// raycast from hitting it instead of a Slot.
		skinCopy.OutlineEffect.gameObject.SetActive(false);
		MultiAnimators multiAnimators = skinCopy.gameObject.AddComponent<MultiAnimators>();
		multiAnimators.Animators = skinCopy.GetComponentsInChildren<Animator>();
		multiAnimators.SetBool("BLookBack", false);
		Collider2D[] colliders = skinCopy.GetComponentsInChildren<Collider2D>();
		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = false;
		}
		return draggable;
	}

	/// <summary>
	/// Units beyond Slots.Count are dropped and leftover slots are emptied. An id missing from the
	/// database throws.
	/// </summary>
	public void LoadTeam(TeamSettings team)
	{
		this.Units.Clear();
		foreach (EUnit key in Enum.GetValues(typeof(EUnit)))
		{
			this.UnitTypeCount[key] = 0;
		}
		this._classesView.reset();
		for (int i = 0; i < this.Slots.Count; i++)
		{
			if (i < team.Units.Count)
			{
				CharacterInfo characterInfo = CharacterDatabase.obj.characters[team.Units[i].Id];
				this.Units.Add(characterInfo);
				Draggable draggable = this.CreateDraggable(characterInfo);
				this.Slots[i].SetUnit(draggable, characterInfo);
				this.UnitTypeCount[(EUnit)characterInfo.id]++;
				this._classesView.set(characterInfo.stats.classFlags, false);
			}
			else
			{
				this.Slots[i].SetUnit(null, null);
			}
		}
		Events.Instance.Raise(new OnCharacterListChangedEvent());
	}

	private void OnEnable()
	{
		Events.Instance.AddListener<OnBeginDragUnitEvent>(this.HandleOnBeginDragUnit);
		Events.Instance.AddListener<OnEndDragUnitEvent>(this.HandleOnEndDragUnit);
		Events.Instance.AddListener<OnGameConfigurationChangeEvent>(this.HandleOnGameConfigurationChange);
		Events.Instance.AddListener<OnUnitDoubleClickEvent>(this.HandleOnUnitDoubleClick);
	}

	private void OnDisable()
	{
		Events.Instance.RemoveListener<OnBeginDragUnitEvent>(this.HandleOnBeginDragUnit);
		Events.Instance.RemoveListener<OnEndDragUnitEvent>(this.HandleOnEndDragUnit);
		Events.Instance.RemoveListener<OnGameConfigurationChangeEvent>(this.HandleOnGameConfigurationChange);
		Events.Instance.RemoveListener<OnUnitDoubleClickEvent>(this.HandleOnUnitDoubleClick);
	}

	[SerializeField]
	private AudioClip _dropUnitSound;

	/// <summary>
	/// Returns true only when the unit was placed. A null slot or an item slot places nothing, but
	/// the histogram is still rebuilt and the event still raised.
	/// </summary>
	private bool AddUnitToSlot(Draggable drag, CharacterInfo infos, Slot slot, Slot oldSlot = null)
	{
		bool result = false;
		if (slot != null && !slot.IsItem)
		{
			int occupantIndex = 0;
			drag.StopDragging();
			// if that slot is empty AND there is already a character stored in Infos
			if (slot.DraggedDraggable == null && slot.Infos != null)
			{
				// The occupant's count is given back first, so replacing it with the same type is
				// not blocked by the limit. The count is added again below for whatever the slot
				// holds afterwards.
				this.UnitTypeCount[(EUnit)slot.Infos.id]--;
			}

			// This is the occupant's index, so the new unit takes its place in Units instead of
			// being appended.
			occupantIndex = this.Units.IndexOf(slot.Infos);
			// At most SameMercenaries units of one type may be placed.
			if (this.UnitTypeCount[(EUnit)infos.id] < Singleton<GameConfiguration>.Instance.SameMercenaries)
			{
				if (oldSlot != null)
				{
					oldSlot.SetUnit(null, (CharacterInfo)null);
				}
				slot.SetUnit(drag, infos);
				this._dragged.Remove(drag);
				result = true;
			}
			if (slot.Infos != null)
			{
				if (occupantIndex == -1)
				{
					this.Units.Add(slot.Infos);
				}
				else
				{
					this.Units[occupantIndex] = slot.Infos;
				}
				this.UnitTypeCount[(EUnit)slot.Infos.id]++;
			}
		}

		// reset characters classes histogram
		this._classesView.reset();
		foreach (var t in Units) {
			this._classesView.set(t.stats.classFlags);
		}
		
		Events.Instance.Raise(new OnCharacterListChangedEvent());
		return result;
	}

	/// <summary>
	/// Fills the first shown slot without Infos. When every shown slot is full, the click does
	/// nothing.
	/// </summary>
	private void HandleOnUnitDoubleClick(OnUnitDoubleClickEvent e)
	{
		Slot slot = null;
		foreach (SlotUI slotUI in Slots)
		{
			Slot candidate = slotUI.Slot.GetComponent<Slot>();
			if (candidate.Infos == null && slotUI.gameObject.activeSelf)
			{
				slot = candidate;
				break;
			}
		}
		if (slot != null)
		{
			Draggable draggable = this.CreateDraggable(e.Infos);
			this.AddUnitToSlot(draggable, e.Infos, slot, null);
		}
	}

	private void HandleOnGameConfigurationChange(OnGameConfigurationChangeEvent e)
	{
		// Drops units from the end until the team fits MaxMercenaries, emptying their slots and
		// giving back their counts.
		while (Singleton<GameConfiguration>.Instance.MaxMercenaries < this.Units.Count)
		{
			CharacterInfo last = this.Units[this.Units.Count - 1];
			this.Slots.FindLast(s => s.Slot.GetComponent<Slot>().Infos == last).SetUnit(null, null);
			this.Units.RemoveAt(this.Units.Count - 1);
			this._classesView.set(last.stats.classFlags, true);
			this.UnitTypeCount[(EUnit)last.id]--;
		}
		foreach (EUnit key in Enum.GetValues(typeof(EUnit)))
		{
			// Iterates over a copy because Units is modified inside the loop.
			foreach (CharacterInfo characterInfo in new List<CharacterInfo>(this.Units))
			{
				if (this.UnitTypeCount[key] <= Singleton<GameConfiguration>.Instance.SameMercenaries)
				{
					break;
				}
				if (characterInfo.id != (int)key)
				{
					continue;
				}
				// Removes the last unit of this type and empties the last slot holding
				// it. Example: with SameMercenaries 2 and three of this type at indices
				// 1, 3 and 4, only index 4 is removed.
				this.Slots.FindLast(s => s.Slot.GetComponent<Slot>().Infos == characterInfo).SetUnit(null, null);
				this.Units.RemoveAt(this.Units.FindLastIndex((CharacterInfo info) => info.id == characterInfo.id));
				this._classesView.set(characterInfo.stats.classFlags, true);
				this.UnitTypeCount[key]--;
			}
		}
		// The limits changed, and maybe the team: the fight button and the roster locks follow.
		Events.Instance.Raise(new OnCharacterListChangedEvent());
	}

	/// <summary>
	/// A unit lifted out of a slot leaves Units and gives back its count at once. From a portrait,
	/// Slot is null and neither changes.
	/// </summary>
	private void HandleOnBeginDragUnit(OnBeginDragUnitEvent e)
	{
		this._dragged.Add(e.Draggable);
		if (e.Slot != null)
		{
			this.Units.Remove(e.Infos);
			e.Draggable.transform.SetParent(null);
			this.UnitTypeCount[(EUnit)e.Infos.id]--;
		}
		e.Draggable.StartDragging();
	}

	private void HandleOnEndDragUnit(OnEndDragUnitEvent e)
	{
		bool placed = false;
		// The first 2D collider along the mouse ray decides the drop target.
		RaycastHit2D rayIntersection = Physics2D.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition).origin, Camera.main.ScreenPointToRay(Input.mousePosition).direction, float.PositiveInfinity);
		if (rayIntersection.collider != null)
		{
			Slot targetSlot = rayIntersection.collider.GetComponent<Slot>();
			placed = this.AddUnitToSlot(e.Draggable, e.Infos, targetSlot, e.Slot);
			if (placed)
			{
				MonoSingleton<AudioManager>.Instance.PlaySFX(_dropUnitSound);
			}
		}
		else
		{
			// Dropped on nothing: placed nowhere, and the histogram loses a unit lifted from a slot.
			this.AddUnitToSlot(e.Draggable, e.Infos, null, e.Slot);
		}
		this._dragged.Remove(e.Draggable);
		// An unplaced draggable is destroyed, so a unit dragged out of a slot and dropped
		// elsewhere is gone from the team.
		if (!placed)
		{
			UnityEngine.Object.Destroy(e.Draggable.gameObject);
		}
		Events.Instance.Raise(new OnCharacterListChangedEvent());
	}
}
