using UnityEngine;

/// <summary>
/// Shows the description of a spell, an ability or an item.
/// </summary>
public class Tooltip : MonoBehaviour
{
    public void Load(ITooltipData data, bool show)
    {
        throw new System.NotImplementedException();
    }

    public void Unload()
    {
        throw new System.NotImplementedException();
    }
}
