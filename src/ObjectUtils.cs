using UnityEngine;

public static class ObjectUtils
{
    /// <summary>
    /// Puts the object and every object below it on the given layer.
    /// </summary>
    public static void SetLayerToChildren(GameObject obj, int layer)
    {
        obj.layer = layer;
        for (int i = 0; i < obj.transform.childCount; ++i)
            SetLayerToChildren(obj.transform.GetChild(i).gameObject, layer);
    }
}
