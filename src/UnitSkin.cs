using UnityEngine;

/// <summary>
/// The look of a character, matched to it by Id.
/// </summary>
public class UnitSkin : MonoBehaviour
{
    public int Id;
    public Transform OutlineEffect;
}
