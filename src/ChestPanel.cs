/*
 * Shows the chest item choice for a team and hands out the picked item. Each team has its own item
 * pool built from chest-flagged database items. The panel opens either from a chest, where the
 * item goes to the selected unit, or from touching loot, where it goes to the team inventory. It
 * closes on a pick, when the action panel turns off, or after a unit acts. In online games a local
 * pick is raised as a network event and replayed on the other side through HandleOnItemPicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OnChestOpenEvent : GameEvent
{
	public ETeam team;
	public Chest chest;
	public OnChestOpenEvent(ETeam team, Chest chest)
	{
		this.team = team;
		this.chest = chest;
	}
}

public class OnChestPanelOpenEvent : GameEvent
{
	public OnChestPanelOpenEvent()
	{

	}
}

public class OnChestPanelCloseEvent : GameEvent
{
	public OnChestPanelCloseEvent()
	{

	}
}

public class ChestPanel : MonoBehaviour
{	        

    /// <summary>
    /// Holds separate Clone() results per team, so removing a pick from one team's list leaves the
    /// other's intact.
    /// </summary>
    public static Dictionary<ETeam, List<Gameplay.Item>> Items = new Dictionary<ETeam, List<Gameplay.Item>>();

	public List<ItemIcon> ItemsIcon = new List<ItemIcon>();
	public Tooltip TooltipUsed;
	/// <summary>
	/// Static, shared by all panels; true between Display and the next Hide.
	/// </summary>
	public static bool Opened = false;
	private CanvasGroup canvasGroup;
	/// <summary>
	/// True when opened by loot, false when opened by a chest; decides where ChooseItem sends the
	/// item.
	/// </summary>
	private bool _freeItem;
    private LootTile _lootLooted;

    private void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
		ItemIcon[] icons = GetComponentsInChildren<ItemIcon>();
		for(int i = 0; i < icons.Length; ++i)
		{
            // A copy of the loop index so each button's lambda keeps its own slot; capturing i
            // would give every button the final value.
            int slot = i;
            icons[i].Tooltip = TooltipUsed;
			icons[i].GetComponentInChildren<Button>().onClick.RemoveAllListeners();
			icons[i].GetComponentInChildren<Button>().onClick.AddListener(() => ChooseItem(slot));
			ItemsIcon.Add(icons[i]);
		}
        // If the database loaded before this panel woke, its load event was already missed, so the
        // pools are built now.
        if (Gameplay.ItemDatabase.Instance.Loaded)
        {
            HandleOnItemDatabaseLoaded(null);
        }
		// Opened is still false here, so hiding raises no close event.
		Hide();
	}

	private void OnEnable()
	{
		Events.Instance.AddListener<OnItemDatabaseLoaded>(HandleOnItemDatabaseLoaded);
		Events.Instance.AddListener<OnChestOpenEvent>(HandleOnChestOpen);
		Events.Instance.AddListener<OnLootTouchEvent>(HandleOnLootTouch);
		Events.Instance.AddListener<OnActionPanelOffEvent>(HandleOnActionPanelOff);
		Events.Instance.AddListener<OnActiveUnitHasActedEvent>(HandleOnActiveUnitActed);
        Events.Instance.AddListener<OnItemPickedEvent>(HandleOnItemPicked);
    }

	private void OnDisable()
	{
		Events.Instance.RemoveListener<OnItemDatabaseLoaded>(HandleOnItemDatabaseLoaded);
		Events.Instance.RemoveListener<OnChestOpenEvent>(HandleOnChestOpen);
		Events.Instance.RemoveListener<OnLootTouchEvent>(HandleOnLootTouch);
		Events.Instance.RemoveListener<OnActionPanelOffEvent>(HandleOnActionPanelOff);
		Events.Instance.RemoveListener<OnActiveUnitHasActedEvent>(HandleOnActiveUnitActed);
        Events.Instance.RemoveListener<OnItemPickedEvent>(HandleOnItemPicked);
    }

    void HandleOnItemPicked(OnItemPickedEvent e)
    {
        ChooseItem(e.ItemSlot, true);
    }


    private void HandleOnActionPanelOff(OnActionPanelOffEvent e)
	{
		Hide();
	}

    private void HandleOnLootTouch(OnLootTouchEvent e)
    {
        _lootLooted = e.Loot;
        
        _freeItem = true;
        // An already open panel is not redisplayed, but the loot and the free-item flag are still
        // replaced.
        if (!Opened)
            Display(Singleton<Game>.Instance.GetUnit(e.Position).TeamID);
    }



    public void ChooseItem(int index, bool replicate = false)
	{
        Debug.Log("Replicate :" + replicate + " index :" + index);
        // Acts only on a local player's turn, or for a pick replayed from the network.
        if (Singleton<Game>.Instance.PlayersConfig.Players[(int)Singleton<TurnbaseGameLogic>.Instance.TeamTurn].Type == EPlayerConfigType.Local || replicate)
        {
            Debug.Log("Item chosen");
            // Broadcasts only original picks, so a replayed pick is not sent back.
            if(Singleton<Game>.Instance.IsOnlineGame() && !replicate)
            {
                OnItemPickedEvent e = new OnItemPickedEvent { ItemSlot = index };
                e.RaiseNetworkEvent();
            }

            UnitBe unit = Singleton<TurnbaseGameLogic>.Instance.ActionManager.UnitSelected;

            // With no selected unit nothing is given and the pending loot is kept.
            if (unit == null)
                return;

            if (_freeItem)
            {
                ETeam turnTeam = Singleton<TurnbaseGameLogic>.Instance.TeamTurn;
                // index is the item's position in the team list, as Display fills slot i from item
                // i; RemoveAt shifts later items down, e.g. removing index 1 of 4 moves the old
                // index 2 to 1 on the next display.
                Team.GetTeam(turnTeam).AddItem(Items[turnTeam][index]);
                Items[unit.TeamID].RemoveAt(index);

                Hide();
            }
            else
            {
                unit.GetItemFromChest(Items[unit.TeamID][index]);
                Items[unit.TeamID].RemoveAt(index);
                Hide();
            }
        }
        // Reached whenever the method did not return early, so pending loot is marked looted and
        // forgotten.
        if (_lootLooted != null)
        {
            _lootLooted.Looted();
            _lootLooted = null;
        }
    }

	private void HandleOnItemDatabaseLoaded(OnItemDatabaseLoaded e)
	{
		// Clears and rebuilds both pools, so a reload restores any items already taken.
		Items.Clear();
		Items.Add(ETeam.Blue, new List<Gameplay.Item>());
		Items.Add(ETeam.Red, new List<Gameplay.Item>());
        foreach (Gameplay.Item item in Gameplay.ItemDatabase.Instance.Items)
		{
            if (item.ChestItem)
            {
                Items[ETeam.Blue].Add(item.Clone());
                Items[ETeam.Red].Add(item.Clone());
            }
		}
	}

	private void HandleOnActiveUnitActed(OnActiveUnitHasActedEvent e)
	{
		Hide();
	}

	private void HandleOnChestOpen(OnChestOpenEvent e)
	{
		
		_freeItem = false;
		Display(e.team);
	}

	private void Display(ETeam team)
	{
		canvasGroup.alpha = 1;
		canvasGroup.interactable = true;
		canvasGroup.blocksRaycasts = true;

		Opened = true;
        // Blocks game clicks while the panel is up; Hide lifts the block.
        MonoSingleton<cursor>.Instance.FreezeGameClicks = true;

		int i = 0;
		foreach (var t in ItemsIcon)
		{
			// Slots beyond the team's pool are loaded empty.
			if (i < Items[team].Count)
				t.Item = Items[team][i];
			else
				t.Item = null;
			t.Load();
			++i;
		}
		Events.Instance.Raise(new OnChestPanelOpenEvent());
	}

	public void Close()
	{
		Hide();
    }

	private void Hide()
	{
		canvasGroup.alpha = 0;
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;

		// Only an open panel unfreezes clicks and raises the close event, so repeated hides stay
		// silent.
		if (Opened)
		{
            MonoSingleton<cursor>.Instance.FreezeGameClicks = false;
            Opened = false;
			Events.Instance.Raise(new OnChestPanelCloseEvent());
		}
	}
}
