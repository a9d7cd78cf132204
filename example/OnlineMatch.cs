using System;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// The host's part of an online match: Blue plays here and Red is the online player. The room
/// stand-in has no second client, so on Red's turn the typed commands are handed in through the
/// room as the events the other game would send, and every event this side sends is printed.
/// </summary>
public static class OnlineMatch
{
    static int s_Printed;

    /// <summary>
    /// Signs in to the back end (its game-end call), sets the match up with Blue local and Red
    /// online, joins a room and starts the arena as ArenaScene.StartMatch does.
    /// </summary>
    public static void Start(string blueTeamJson, string redTeamJson)
    {
        new GameObject("PlayFab").AddComponent<PlayFabManager>();
        Singleton<Game>.Instance.PlayersConfig.CreateMatch(new PlayerConfig[] { new LocalPlayerConfig(), new MultiplayerPlayerConfig(), new BotConfig() });
        new GameObject("Photon").AddComponent<PhotonTurnbaseManager>().JoinRoom("match");
        ArenaScene.StartMatch(blueTeamJson, redTeamJson);
    }

    /// <summary>
    /// On the online player's turn, hands a command (click X Y, rclick, action 1|2|chest, endturn,
    /// item N, pick N) in through the room as the other game's event and returns true; otherwise
    /// returns false and the command is the host's or local input.
    /// </summary>
    public static bool Deliver(string[] words)
    {
        Room room = Room.Current;
        if (room == null || Singleton<Game>.Instance.PlayersConfig.GetCurrentPlayer().Type != EPlayerConfigType.Online)
            return false;
        EventSynchronizer e;
        switch (words[0])
        {
            case "click":
                // As cursor does, a click on a tile that holds a unit is that unit's click.
                TileBe tile = MapCreator.TileMap[int.Parse(words[1]), int.Parse(words[2])];
                UnitBe unit = Singleton<Game>.Instance.GetUnit(tile.Position);
                e = unit != null ? new OnUnitClickedEvent { unit = unit } : new OnTileClickedEvent { tile = tile };
                break;
            case "rclick": e = new OnRightClickEvent(); break;
            case "endturn": e = new OnEndTurnCallEvent(); break;
            case "action":
                // The other game's action panel sends only for a selected unit, and a chest only next to one.
                AbilitySlot slot = words[1] == "chest" ? AbilitySlot.Chest : words[1] == "2" ? AbilitySlot.Unit2 : AbilitySlot.Unit1;
                UnitBe selected = Singleton<TurnbaseGameLogic>.Instance.ActionManager.UnitSelected;
                if (selected == null || (slot == AbilitySlot.Chest && selected.NearChest == null))
                    return true;
                e = new OnActionSelectedEvent { Slot = slot, SelectedUnit = selected };
                break;
            case "item": e = new OnItemClickedEvent { ItemSlot = int.Parse(words[1]) }; break;
            case "pick": e = new OnItemPickedEvent { ItemSlot = int.Parse(words[1]) }; break;
            default: return false;
        }
        room.Deliver((byte)e.GetEventCode(), e.ParametersToHashtable());
        EngineHost.Step();
        return true;
    }

    /// <summary>
    /// Prints the events sent to the room since the last call, one line each: code and content.
    /// </summary>
    public static void PrintSent()
    {
        Room room = Room.Current;
        for (; room != null && s_Printed < room.Sent.Count; s_Printed++)
        {
            SentEvent sent = room.Sent[s_Printed];
            Console.WriteLine("Sent " + (EEventCode)sent.Code + " (" + sent.Code + "): " + string.Join(", ", sent.Content.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
