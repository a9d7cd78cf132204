/*
 * Click events that can cross the network: each one writes a tile position or a unit UID into a
 * Photon Hashtable, and the receiver turns it back into its own tile or unit object.
 */
using UnityEngine;
using System.Collections;

public class OnTileClickedEvent : EventSynchronizer, ISynchronizableEvent {

    public TileBe tile;

    public OnTileClickedEvent() {
        _code = EEventCode.OnTileClick;
    }

    public OnTileClickedEvent(ExitGames.Client.Photon.Hashtable hash) {
        _code = EEventCode.OnTileClick;
        this.HashtableToParameters(hash);
    }

    /// <summary>
    /// Resolves PosX and PosY through Game.GetTile; when no tile exists at that position, tile
    /// stays null.
    /// </summary>
    public override void HashtableToParameters(ExitGames.Client.Photon.Hashtable hash) {
        base.HashtableToParameters(hash);
        TilePosition p = new TilePosition((int) hash["PosX"], (int) hash["PosY"]);
        TileBe t = Singleton<Game>.Instance.GetTile(p);

        if(t != null) {
            tile = t;
        }
    }

   
    /// <summary>
    /// Only the position is sent, so tile must be set before sending or this throws
    /// NullReferenceException.
    /// </summary>
    public override ExitGames.Client.Photon.Hashtable ParametersToHashtable() {
        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
        hash["PosX"] = tile.Position.x;
        hash["PosY"] = tile.Position.y;
        return hash;
    }
}

public class OnUnitClickedEvent : EventSynchronizer, ISynchronizableEvent {

    public UnitBe unit;

    public OnUnitClickedEvent() {
        _code = EEventCode.OnUnitClick;
    }

    public OnUnitClickedEvent(ExitGames.Client.Photon.Hashtable hash) {
        _code = EEventCode.OnUnitClick;
        this.HashtableToParameters(hash);
    }

    public override void HashtableToParameters(ExitGames.Client.Photon.Hashtable hash) {
        base.HashtableToParameters(hash);
        // A UID with no matching unit leaves unit null.
        UnitBe u = Singleton<Game>.Instance.GetUnit((int) hash["UID"]);
        if(u != null) {
            unit = u;
        }
    }

    public override ExitGames.Client.Photon.Hashtable ParametersToHashtable() {
        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
        hash["UID"] = unit.UID;
        return hash;
    }
}
