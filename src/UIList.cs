using UnityEngine;

/// <summary>
/// A class to hold the data used by any child of UIList
/// </summary>
public class UIList : MonoBehaviour
{
    [SerializeField]
    protected GameObject RowPrefab;
    [SerializeField]
    protected GameObject ObjectPrefab;
    /// <summary>
    /// Rows alternate between these two sizes, starting with the maximum.
    /// </summary>
    [SerializeField]
    protected int MinimumElementsInRow = 4;
    [SerializeField]
    protected int MaximumElementsInRow = 5;
}
