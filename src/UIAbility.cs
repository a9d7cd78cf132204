/*
 * Looks the spell up by ID in the spell database, writes its name and description into the panel's
 * texts and takes its icon from the sprite database by the spell's IconID. Show and Hide switch
 * the panel's object on and off.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ability of the character panel: the spell's name, description and icon.
/// </summary>
public class UIAbility : MonoBehaviour
{
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _description;
    [SerializeField]
    private Image _icon;

    public void LoadAbility(int spellID)
    {
        Spell spell = Singleton<SpellDatabase>.Instance.Spells[spellID];
        _name.text = spell.Name;
        // Tells any component on the text that its text changed; with DontRequireReceiver, a text
        // without such a receiver raises no error.
        _name.SendMessage("OnTextChanged", SendMessageOptions.DontRequireReceiver);
        _description.text = spell.Description;
        _description.SendMessage("OnTextChanged", SendMessageOptions.DontRequireReceiver);
        _icon.sprite = Singleton<SpriteDatabase>.Instance.Sprites[spell.IconID];
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
