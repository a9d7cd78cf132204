using UnityEngine;

/// <summary>
/// One saved team in the team list.
/// </summary>
public class UITeam : MonoBehaviour
{
    public TeamSettings Settings;
}
