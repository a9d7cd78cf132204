using UnityEngine;

/// <summary>
/// One ability of the character panel.
/// </summary>
public class UIAbility : MonoBehaviour
{
    public void LoadAbility(int spellID)
    {
        throw new System.NotImplementedException();
    }

    public void Show()
    {
        throw new System.NotImplementedException();
    }

    public void Hide()
    {
        throw new System.NotImplementedException();
    }
}
