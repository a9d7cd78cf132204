/*
 * Keeps the team's three equipped items and moves item icons between the UI and item slots by drag
 * and drop. LoadItems fills the Items array and each SlotUI from a TeamSettings, creating a
 * Draggable icon for each item through CreateDraggable. Begin-drag and end-drag events arrive
 * through Events, and the listeners are registered only while the component is enabled. Starting a
 * drag from a slot clears that slot's entry in Items, a drop on an item slot writes an entry back,
 * and any other drop destroys the icon. _dragged tracks icons between the two events and backs
 * IsDragging.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Gameplay;

public class ItemManager : MonoSingleton<ItemManager>
{
    #region Variables

    /// <summary>
    /// True from a begin-drag event until the matching end-drag event removes the icon from
    /// _dragged.
    /// </summary>
    public bool IsDragging
    {
        get
        {
            return _dragged.Count > 0;
        }
    }

    /// <summary>
    /// Indexed like Slots: entry i is the item in slot i, or null when that slot is empty.
    /// </summary>
    public Item[] Items;

    // BindField
    [SerializeField]
    private Draggable _draggablePrefab;
    [SerializeField]
    private GameObject ItemIcon;
    [SerializeField]
    private Canvas _canvas;
    [SerializeField]
    private AudioClip _dropItemSound;
    public List<SlotUI> Slots = new List<SlotUI>();

    /// <summary>
    /// Icons currently being dragged; HandleOnBeginDragItem adds them and HandleOnEndDragItem
    /// removes them whether or not the drop lands.
    /// </summary>
    private List<Draggable> _dragged = new List<Draggable>();

    #endregion

    #region Init

    protected override void Init()
    {
        base.Init();

        // Three entries, so every slot index that receives an item must be below three.
        Items = new Item[3];
    }

    /// <summary>
    /// Builds a Draggable under the canvas that holds a transparent-background ItemIcon for the
    /// item, centered and sized 130 by 130; the drop handler later enlarges the icon to 160.
    /// </summary>
    public Draggable CreateDraggable(Item infos)
    {
        Draggable instance = Instantiate(_draggablePrefab);
        instance.DragOnUI = true;

        instance.transform.SetParent(_canvas.transform, false);

        ItemIcon icon = Instantiate(ItemIcon).GetComponent<ItemIcon>();
        icon.transform.SetParent(instance.transform, false);
        icon.Background.color = new Color(0, 0, 0, 0);
        icon.Item = infos;
        icon.Draggable = false;
        icon.Load();
        icon.gameObject.SetActive(true);
        (icon.transform as RectTransform).sizeDelta = new Vector2(130, 130);
        (icon.transform as RectTransform).anchorMax = new Vector2(.5f, .5f);
        (icon.transform as RectTransform).anchorMin = new Vector2(.5f, .5f);

        return instance;
    }

    #endregion

    #region MonoBehaviour

    private void OnEnable()
    {
        Events.Instance.AddListener<OnBeginDragItemEvent>(HandleOnBeginDragItem);
        Events.Instance.AddListener<OnEndDragItemEvent>(HandleOnEndDragItem);
        Events.Instance.AddListener<OnGameConfigurationChangeEvent>(HandleOnGameConfigurationChange);
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnBeginDragItemEvent>(HandleOnBeginDragItem);
        Events.Instance.RemoveListener<OnEndDragItemEvent>(HandleOnEndDragItem);
        Events.Instance.RemoveListener<OnGameConfigurationChangeEvent>(HandleOnGameConfigurationChange);
    }

    #endregion

    #region Delegate

    public void LoadItems(TeamSettings settings)
    {
        // Clearing first means slots beyond the team's item list end up null. Example: two item
        // ids and three slots fill Items[0] and Items[1] and leave slot 2 empty.
        Array.Clear(Items, 0, Items.Length);

        for (int i = 0; i < Slots.Count; i++)
        {
            if (i < settings.ItemIds.Count)
            {
                // Each id is used as an index into the item database, so ids must be valid indices
                // there.
                Item infos = Gameplay.ItemDatabase.Instance.Items[settings.ItemIds[i]];

                Items[i] = infos;
                Draggable draggable = CreateDraggable(infos);

                Slots[i].SetItem(draggable, infos);
            }
            else
            {
                Slots[i].SetItem(null, null);
            }
        }
    }

    private void HandleOnBeginDragItem(OnBeginDragItemEvent e)
    {
        _dragged.Add(e.Draggable);

        // A non-null LastPosition marks a drag that started from a slot, so that slot's entry in
        // Items is cleared, found by matching the slot's current item, and the icon is moved back
        // under the canvas.
        if (e.LastPosition != null)
        {
            Items[Slots.FindIndex(s => s.Slot.GetComponent<Slot>().Item == e.Item)] = null;
            e.Draggable.transform.SetParent(_canvas.transform, false);
        }

        // Stops the icon's image from catching UI raycasts while it follows the pointer.
        e.Draggable.GetComponentInChildren<ItemIcon>().Image.raycastTarget = false;
        e.Draggable.StartDragging();
    }

    private void HandleOnEndDragItem(OnEndDragItemEvent e)
    {
        bool dropItem = false;

        // Wanna know where I hit stuff!
        RaycastHit2D hit;
        // Only 2D physics colliders under the pointer are tested, not UI elements.
        Ray clickedAt = Camera.main.ScreenPointToRay(Input.mousePosition);

        hit = Physics2D.Raycast(clickedAt.origin, clickedAt.direction, Mathf.Infinity);
        if (hit.collider != null)
        {
            Slot slot = hit.collider.GetComponent<Slot>();

            if (slot != null)
            {
                // Only slots flagged IsItem accept the drop; any other hit leaves dropItem false.
                if (slot.IsItem)
                {
                    e.Draggable.StopDragging();

                    // The index is looked up before the slot is updated, by matching the SlotUI
                    // whose Slot transform was hit.
                    int idx = Slots.FindIndex(s => s.Slot.Equals(slot.transform));
                    slot.SetUnit(e.Draggable, e.Item);

                    RectTransform rect = e.Draggable.GetComponentInChildren<ItemIcon>().transform as RectTransform;
                    rect.sizeDelta = new Vector2(160, 160);
                    dropItem = true;

                    // Items is written from the slot after SetUnit, so it records whatever the
                    // slot now holds rather than e.Item directly.
                    if (slot.Draggable != null)
                    {
                        Items[idx] = slot.Item;
                    }
                }

                if (dropItem)
                {
                    AudioManager.Instance.PlaySFX(_dropItemSound, 1);
                }
            }
        }

        _dragged.Remove(e.Draggable);

        // A drop outside an item slot discards the icon, so an item dragged out of a slot stays
        // cleared in Items.
        if (!dropItem)
        {
            Destroy(e.Draggable.gameObject);
        }
    }

    private void HandleOnGameConfigurationChange(OnGameConfigurationChangeEvent e)
    {
    }

    #endregion
}
