using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the description of a spell, an ability or an item.
/// </summary>
public class Tooltip : MonoBehaviour
{
    public Text Name;
    public Text Description;
    public Text EffectDescription;

    public void Load(ITooltipData data, bool show)
    {
        Gameplay.Item item = data as Gameplay.Item;
        if (item != null)
        {
            SetText(Name, item.Name);
            SetText(Description, item.Description);
            SetText(EffectDescription, item.EffectDescription);
        }
        gameObject.SetActive(show);
    }

    public void Unload()
    {
        gameObject.SetActive(false);
    }

    // A UITextLocalizer on the field turns the $KEY$ texts into the player's language.
    private static void SetText(Text field, string text)
    {
        field.text = text;
        field.SendMessage("OnTextChanged", SendMessageOptions.DontRequireReceiver);
    }
}
