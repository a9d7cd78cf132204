using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A side of the match: its units, its items and its colour. Every team is registered in s_Teams.
/// </summary>
public class Team
{
    public static Team[] s_Teams = new Team[0];

    public ETeam TeamID;
    public List<UnitBe> Members = new List<UnitBe>();
    public Color color;
    public List<Gameplay.Item> Items = new List<Gameplay.Item>();
    public bool ItemUsed;

    public static Team GetTeam(ETeam team)
    {
        throw new System.NotImplementedException();
    }

    public static Team GetEnemyTeam(ETeam team)
    {
        throw new System.NotImplementedException();
    }

    public void AddItem(Gameplay.Item item)
    {
        throw new System.NotImplementedException();
    }

    public void EndTurn()
    {
        throw new System.NotImplementedException();
    }
}
