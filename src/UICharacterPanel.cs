/*
 * Shows a character detail panel when OnShowCharacterInfosEvent arrives or when the player steps
 * through the unit list. LoadCharacter fills the name, classes, illustration, stat bars,
 * description, podium slot figure and ability entries. Show turns on the canvas group, the blur
 * and the front podium camera together, and Hide reverses all three.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using UnityStandardAssets.ImageEffects;

public class UICharacterPanel : MonoBehaviour
{
    // BindField
    [SerializeField]
    private BlurOptimized _blur;
    [SerializeField]
    private Camera _frontPodiumCamera;
    [SerializeField]
    private Image _bigImage;
    [SerializeField]
    private UIStatBar _damage;
    [SerializeField]
    private UIStatBar _support;
    [SerializeField]
    private UIStatBar _life;
    [SerializeField]
    private UIStatBar _speed;
    [SerializeField]
    private Text _description;
    [SerializeField]
    private Text _name;
    [SerializeField]
    private CharacterClassesView _classesView;
    [SerializeField]
    private SlotUI _slotUI;
    [SerializeField]
    private List<UIAbility> _abilities;
    [SerializeField]
    private UIUnitList _unitList;

    private CanvasGroup _canvasGroup;

    #region MonoBehaviour

    void Start()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        Hide();
    }

    void OnEnable()
    {
        Events.Instance.AddListener<OnShowCharacterInfosEvent>(HandleOnShowCharacterInfos);
    }

    void OnDisable()
    {
        Events.Instance.RemoveListener<OnShowCharacterInfosEvent>(HandleOnShowCharacterInfos);
    }

    #endregion

    #region Delegate

    /// <summary>
    /// Content is loaded before the panel becomes visible.
    /// </summary>
    private void HandleOnShowCharacterInfos(OnShowCharacterInfosEvent e)
    {
        LoadCharacter(e.Infos);
        Show();
    }

    /// <summary>
    /// GetPrev and GetNext on the unit list choose the character; this panel only displays it.
    /// </summary>
    public void LoadPrevious()
    {
        Debug.Log("Load prev");
        LoadCharacter(_unitList.GetPrev());
    }

    public void LoadNext()
    {
        Debug.Log("Load next");
        LoadCharacter(_unitList.GetNext());
    }

    #endregion

    private void LoadCharacter(CharacterInfo infos)
    {
        _name.text = infos.name;
        // DontRequireReceiver lets the message pass silently when nothing on the text handles
        // OnTextChanged.
        _name.SendMessage("OnTextChanged", SendMessageOptions.DontRequireReceiver);
        // Cleared first so class flags from the previous character do not remain.
        _classesView.reset();
        _classesView.set(infos.stats.classFlags, false);
        _bigImage.sprite = infos.illustration;
        // Each bar gets the stat relative to its reference constant, together with the raw stat.
        _damage.SetValues((infos.stats.power / Constants.MAX_POWER_REFERENCE) * (infos.stats.power == 0 ? 1 : 1 ), infos.stats.power);
        _support.SetValues((infos.stats.power / Constants.MAX_POWER_REFERENCE) * (infos.stats.power == 0 ? 1 : 1), infos.stats.power);
        // Exactly one of the damage and support bars is shown, chosen by whether the attack type
        // is Support.
        _damage.gameObject.SetActive(infos.attackType != UnitBe.EAttackFXType.Support);
        _support.gameObject.SetActive(infos.attackType == UnitBe.EAttackFXType.Support);
        _life.SetValues((infos.stats.life / Constants.MAX_LIFE_REFERENCE)*(infos.stats.life == 0 ? 1 : 1), infos.stats.life);
        _speed.SetValues((infos.stats.speed / Constants.MAX_SPEED_REFERENCE) * (infos.stats.speed == 0 ? 1 : 1), infos.stats.speed);
        _description.text = infos.description;
        _description.SendMessage("OnTextChanged", SendMessageOptions.DontRequireReceiver);
        // A new Draggable is built on each load; its component is disabled and it and its children
        // are set to the Foreground layer before it goes into the slot.
        Draggable instance = MonoSingleton<CharacterManager>.Instance.CreateDraggable(infos);
        instance.enabled = false;
        ObjectUtils.SetLayerToChildren(instance.gameObject, LayerMask.NameToLayer("Foreground"));
        _slotUI.SetUnit(instance, infos);

        LoadAbilities(infos.abilities);

        // The button group is found from the first ability entry, so _abilities must not be empty.
        _abilities[0].GetComponentInParent<ButtonGroupManager>().Reset();
    }

    private void LoadAbilities(List<Ability> abilities)
    {
        // Flattens every ability's available ids into consecutive UI entries; two abilities with 2
        // and 1 ids fill entries 0 to 2. The total must not exceed the number of entries.
        int nbAbility = 0;
        for (int i = 0; i < abilities.Count; ++i)
        {
            for (int j = 0; j < abilities[i].AvailableIDs.Count; ++j)
            {
                _abilities[nbAbility].LoadAbility(abilities[i].AvailableIDs[j]);
                _abilities[nbAbility].Show();
                ++nbAbility;
            }
        }

        // Entries left over from a character with more abilities are hidden.
        for (int i = nbAbility; i < _abilities.Count; ++i)
        {
            _abilities[i].Hide();
        }
    }

    public void Show()
    {
        _canvasGroup.alpha = 1;
        _canvasGroup.interactable = true;
        _canvasGroup.blocksRaycasts = true;
        _blur.enabled = true;
        _frontPodiumCamera.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hide also disables the blur and the podium camera, so they stay off while the panel is
    /// hidden.
    /// </summary>
    public void Hide()
    {
        _canvasGroup.alpha = 0;
        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;
        _blur.enabled = false;
        _frontPodiumCamera.gameObject.SetActive(false);
    }
}
