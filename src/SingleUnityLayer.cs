using UnityEngine;

/// <summary>
/// One layer, chosen in the inspector.
/// </summary>
[System.Serializable]
public class SingleUnityLayer
{
    public int LayerIndex;
}
