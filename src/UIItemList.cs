/*
 * Shows one team's items as buttons and enables them only when they are usable. Awake hides the
 * slots, and the team-init event for this panel's team shows them and binds each click to its slot
 * index. RefreshItems loads the icons and sets which buttons are usable. A click puts the action
 * manager into ItemSelection and subscribes UseObject to target clicks. A valid target marks the
 * team's item as used, moves the camera and, half a second later, uses the item, removing it when
 * its charges reach zero. Online, the local player's click is sent as a network event and replayed
 * on the other side through HandleOnItemClicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIItemList : MonoBehaviour
{

    #region Private Attributs

    private ETeam _teamID;
    private Team TeamInformations;
    private Button[] ObjectButtons;
    private ItemIcon[] ObjectIcons;
    private GridLayoutGroup _group;
    private int itemIndex;
    private Animator _anim;

    public Color UnusableItem = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    public Color UsableItem = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    #endregion

    void Awake()
    {
        _group = GetComponent<GridLayoutGroup>();
        // The team comes from a RootPlayerUI on a parent object, which must be present.
        _teamID = GetComponentInParent<RootPlayerUI>().TeamID;

        _anim = GetComponent<Animator>();

        ObjectButtons = GetComponentsInChildren<Button>();

        for (int i = 0; i < ObjectButtons.Length; i++)
        {
            // Each button's parent slot stays hidden until this team's init event arrives.
            ObjectButtons[i].transform.parent.gameObject.SetActive(false);
        }
    }

    void HandleOnTeamInitEnd(OnTeamInitEvent e)
    {
        if (e.Team != _teamID)
            return;

        TeamInformations = Team.GetTeam(_teamID);

        for (int i = 0; i < ObjectButtons.Length; i++)
        {
            ObjectButtons[i].transform.parent.gameObject.SetActive(true);
            // Copying the index gives each closure its own value; capturing i would make every
            // button use the final loop value.
            int j = i;
            // Clearing first keeps a repeated init event from binding the same slot twice.
            ObjectButtons[i].onClick.RemoveAllListeners();
            ObjectButtons[i].onClick.AddListener(delegate { ClickOnItem(j); });
        }

        ObjectIcons = GetComponentsInChildren<ItemIcon>();
        // The first refresh treats Blue as the team in turn.
        RefreshItems(ETeam.Blue);
    }


    private void SetActive(Button bt, bool active)
    {
        bt.interactable = active;
    }

    public void RefreshItems(ETeam activeTeam)
    {
        // Nothing is drawn before this team's init event has set TeamInformations.
        if (TeamInformations == null)
            return;

        int slotIndex = 0;

        bool toMyTeam = _teamID == activeTeam;
        _anim.SetBool("IsTurn", toMyTeam);

        foreach (Gameplay.Item item in TeamInformations.Items)
        {
            // Items past the last button are skipped but still counted, so the clearing loop below
            // then does nothing.
            if (ObjectButtons.Length > slotIndex)
            {
                ItemIcon icon = ObjectIcons[slotIndex];
                icon.Item = item;
                icon.TinyMode(!toMyTeam);
                icon.Load();
                // A button is usable only on this team's turn, when the team has used no item yet,
                // and outside deployment.
                SetActive(ObjectButtons[slotIndex], toMyTeam &&
                    !Team.GetTeam(_teamID).ItemUsed &&
                    (Singleton<TurnbaseGameLogic>.Instance.GameState != TurnbaseGameLogic.EGameState.Deploying));
                icon.TinyMode(!toMyTeam);
                // Charged items with no active charges stay disabled even when the other
                // conditions hold.
                if (toMyTeam && item.ChargingType != Gameplay.Item.EChargingType.None && item.ActiveCharges <= 0)
                    SetActive(ObjectButtons[slotIndex], false);
            }
            slotIndex++;
        }
        // Slots past the last item are emptied.
        for (; slotIndex < ObjectButtons.Length; slotIndex++)
        {
            ItemIcon icon = ObjectIcons[slotIndex];
            icon.Item = null;
            icon.Load();
        }
    }

    public void ClickOnItem(int index)
    {

        // Only the player whose turn it is relays the click; on the receiving side the same check
        // fails, so the replayed click is not sent back.
        if (Singleton<Game>.Instance.IsOnlineGame() && // Si online
            Singleton<Game>.Instance.PlayersConfig.GetLocalPlayerTeam() == Singleton<TurnbaseGameLogic>.Instance.TeamTurn )
        {
            OnItemClickedEvent ev = new OnItemClickedEvent();
            ev.ItemSlot = index;
            ev.RaiseNetworkEvent();
        }
        

        // These checks run after the relay, so a refused click is still sent.
        if (Team.GetTeam(_teamID).ItemUsed)
            return;
        if (Singleton<TurnbaseGameLogic>.Instance.TeamTurn != _teamID)
            return;

        if (index < TeamInformations.Items.Count)
        {
            itemIndex = index;
            if (!Singleton<Game>.Instance.IsOnlineGame() || // Si pas online
                Singleton<Game>.Instance.PlayersConfig.GetLocalPlayerTeam() == Singleton<TurnbaseGameLogic>.Instance.TeamTurn) // Si online et que je suis l'index qui a le tours
            {
                cursor.Instance.ChangeCursor(ECursor.ITEM, false);
            }
            // UseObject stays subscribed until a valid target is clicked.
            Events.Instance.AddListener<ItemClickedOnTargetEvent>(UseObject);
            Singleton<TurnbaseGameLogic>.Instance.ActionManager.Action = ActionManager.EAction.ItemSelection;
        }
        else
        {
            Debug.LogError("Trying to use an object of a wrong slot ID : " + index);
        }
    }

    public void UseObject(ItemClickedOnTargetEvent e)
    {
        // Uses the index stored by the last accepted click.
        Gameplay.Item item = TeamInformations.Items[itemIndex];
        if (e.target != null)
        {
            ETeam teamID = e.target.TeamID;
            // Self items need a unit of this team and Enemy items a unit of another team; any
            // other target is ignored and selection continues.
            if ((teamID == _teamID && item.Target == ETarget.Self) ||
                (teamID != _teamID && item.Target == ETarget.Enemy))
            {
                Team.GetTeam(_teamID).ItemUsed = true;
                StartCoroutine(CallUse(e));
                CameraController.Instance.Move(e.target.Position, 1.0f, 0.0f);
                CameraController.Instance.ZoomIn(1.0f);
                CameraController.Instance.ZoomOut(1.0f, 1.5f);

                Events.Instance.Raise(new OnActionEvent()
                {
                    Time = 1.0f,
                    Unit = null
                });
                Singleton<TurnbaseGameLogic>.Instance.BackButton();
                Events.Instance.RemoveListener<ItemClickedOnTargetEvent>(UseObject);
            }
        }
    }

    IEnumerator CallUse(ItemClickedOnTargetEvent e)
    {
        Gameplay.Item item = TeamInformations.Items[itemIndex];

        Events.Instance.Raise(new OnItemWillBeUsedEvent()
        {
            Item = item
        });
        // The half-second pause follows the warning event, before the item takes effect.
        yield return new WaitForSeconds(0.5f);
        item.Use(new UnitBe[] { e.target });

        // Only items whose Charges is exactly 0 are removed; the list refreshes 0.4 seconds later.
        if (item.Charges == 0)
        {
            Team.GetTeam(_teamID).Items.RemoveAt(itemIndex);
            yield return new WaitForSeconds(0.4f);
            RefreshItems(Singleton<TurnbaseGameLogic>.Instance.TeamTurn);
        }
    }

    #region Events

    void OnEnable()
    {
        Events.Instance.AddListener<OnTeamHasFinishedTurnEvent>(TeamTurnEnded);
        Events.Instance.AddListener<OnNewItemEvent>(HandleOnNewItem);
        Events.Instance.AddListener<OnChargeItemEvent>(HandleOnChargeItem);
        Events.Instance.AddListener<OnTeamInitEvent>(HandleOnTeamInitEnd);
        Events.Instance.AddListener<OnUseItemEvent>(HandleOnUseItem);
        Events.Instance.AddListener<OnGameStateChangedEvent>(HandleGameStateChanged);
        Events.Instance.AddListener<OnItemClickedEvent>(HandleOnItemClicked); // ONLINE
    }

    void OnDisable()
    {
        Events.Instance.RemoveListener<OnNewItemEvent>(HandleOnNewItem);
        Events.Instance.RemoveListener<OnChargeItemEvent>(HandleOnChargeItem);
        Events.Instance.RemoveListener<OnTeamHasFinishedTurnEvent>(TeamTurnEnded);
        Events.Instance.RemoveListener<OnTeamInitEvent>(HandleOnTeamInitEnd);
        Events.Instance.RemoveListener<OnUseItemEvent>(HandleOnUseItem);
        Events.Instance.RemoveListener<OnGameStateChangedEvent>(HandleGameStateChanged);
        Events.Instance.RemoveListener<OnItemClickedEvent>(HandleOnItemClicked); // ONLINE
    }

    // ONLINE
    void HandleOnItemClicked(OnItemClickedEvent e)
    {
        ClickOnItem(e.ItemSlot);
    }

    void HandleGameStateChanged(OnGameStateChangedEvent e)
    {
        RefreshItems(Singleton<TurnbaseGameLogic>.Instance.TeamTurn);
    }

    void RefreshCurrentTeamItems()
    {
        RefreshItems(Singleton<TurnbaseGameLogic>.Instance.TeamTurn);
    }

    void HandleOnUseItem(OnUseItemEvent e)
    {
        Invoke("RefreshCurrentTeamItems", 2.0f); // Recalcul l'état des items quand orphea utilise un îtem (sinon ça permet au joueur de reutiliser l'item alors quil a été détruit)
    }

    void HandleOnNewItem(OnNewItemEvent e)
    {
        RefreshCurrentTeamItems();
    }

    void HandleOnChargeItem(OnChargeItemEvent e)
    {
        RefreshCurrentTeamItems();
    }

    void TeamTurnEnded(OnTeamHasFinishedTurnEvent e)
    {
        RefreshCurrentTeamItems();
    }

    #endregion

}
