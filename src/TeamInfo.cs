using UnityEngine;

/// <summary>
/// A local player's team name and colour, and the team's bag.
/// </summary>
public class TeamInfo
{
    public string name;
    public Color color;
    public BagInfo bag { get; private set; }

    public TeamInfo(string name, Color color)
    {
        this.name = name;
        this.color = color;
        bag = new BagInfo();
    }

    // Empties the bag.
    public void clear()
    {
        bag.clear();
    }

    public void validate()
    {
        bag.validate();
    }
}
