using UnityEngine;

/// <summary>
/// A local player's team name and colour.
/// </summary>
public class TeamInfo
{
    public string name;
    public Color color;

    public TeamInfo(string name, Color color)
    {
        this.name = name;
        this.color = color;
    }

    public void clear()
    {
        throw new System.NotImplementedException();
    }

    public void validate()
    {
        throw new System.NotImplementedException();
    }
}
