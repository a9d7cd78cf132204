/*
 * Places a Slot instance for one team position in the scene and keeps it following this UI
 * element's x and y. Configuration changes show or hide both by sibling index. SetUnit and SetItem
 * pass content on to the Slot component.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotUI : MonoBehaviour
{
    // BindField
    public GameObject SlotPrefab;
    public Camera UICamera;
    public Transform Slot;
    public Transform SlotParent;
    [SerializeField]
    private SingleUnityLayer _layer;
    [SerializeField]
    private bool _spriteMode = true;

    #region MonoBehaviour

    void Start()
    {
        // Subscribed in Start and removed in OnDestroy rather than on enable and disable, so the
        // handler still runs while this object is inactive and can reactivate it.
        Events.Instance.AddListener<OnGameConfigurationChangeEvent>(HandleOnGameConfigurationChange);

        Slot = Instantiate(SlotPrefab).transform;
        ObjectUtils.SetLayerToChildren(Slot.gameObject, _layer.LayerIndex);
        // Outside sprite mode the slot is parented to this element and marked as an item slot,
        // which ItemManager checks before accepting a drop.
        if (!_spriteMode)
        {
            SlotParent = transform;
            Slot.GetComponent<global::Slot>().IsItem = true;
        }
        Slot.SetParent(SlotParent, false);
    }

    private void OnDestroy()
    {
        Events.Instance.RemoveListener<OnGameConfigurationChangeEvent>(HandleOnGameConfigurationChange);
    }
    #endregion

    #region Delegate

    private void HandleOnGameConfigurationChange(OnGameConfigurationChangeEvent e)
    {
        // Positions below MaxMercenaries stay active: with 3, sibling indices 0 to 2 show and
        // later ones hide.
        if ((transform.GetSiblingIndex() < Singleton<GameConfiguration>.Instance.MaxMercenaries) != gameObject.activeSelf)
        {
            gameObject.SetActive(transform.GetSiblingIndex() < Singleton<GameConfiguration>.Instance.MaxMercenaries);
        }

        Slot.gameObject.SetActive(transform.GetSiblingIndex() < Singleton<GameConfiguration>.Instance.MaxMercenaries);
    }

    void LateUpdate()
    {
        if (transform.hasChanged)
        {
            // z is kept so the slot's depth does not follow the UI element.
            Slot.transform.position = new Vector3(transform.position.x, transform.position.y, Slot.transform.position.z);
        }
    }

    #endregion

    public void SetUnit(Draggable unit, CharacterInfo infos)
    {
        Slot.GetComponent<Slot>().SetUnit(unit, infos);
    }

    /// <summary>
    /// Items go through the same Slot.SetUnit call that units use.
    /// </summary>
    public void SetItem(Draggable draggable, Gameplay.Item item)
    {
        Slot.GetComponent<Slot>().SetUnit(draggable, item);
    }
}
