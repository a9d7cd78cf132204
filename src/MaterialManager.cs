/*
 * Holds six Material references, assigned in the Unity inspector, on a MonoSingleton component.
 */
using UnityEngine;

public class MaterialManager : MonoSingleton<MaterialManager>
{
    [SerializeField]
    public Material SpriteDefault;

    [SerializeField]
    public Material GrayScale;

    [SerializeField]
    public Material ColorRGB;

    [SerializeField]
    public Material Outline;
    
    /// <summary>
    /// Each outline colour is a separate material, so each one needs its own inspector assignment.
    /// </summary>
    [SerializeField]
    public Material OutlineBlue;

    [SerializeField]
    public Material OutlineOrange;
}
