// Stand-in for the Photon client library (ExitGames.Client.Photon): its Hashtable, and a plain
// in-memory room, not a server. Events raised in the room are recorded in Room.Sent; events from
// the other player are handed in by the host or a test through Room.Deliver.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>Key/value table sent with events. Reading a missing key gives null instead of throwing.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => key != null && TryGetValue(key, out object value) ? value : null;
            set => base[key] = value;
        }
    }

    /// <summary>One event raised in a room: its code and its content.</summary>
    public sealed record SentEvent(byte Code, Hashtable Content);

    /// <summary>An in-memory game room. At most one is current at a time.</summary>
    public class Room
    {
        /// <summary>The room joined last, or null when not in a room.</summary>
        public static Room Current { get; private set; }

        /// <summary>Every event this side raised in the room, in order.</summary>
        public List<SentEvent> Sent { get; } = new List<SentEvent>();

        /// <summary>Incoming events from the other player (see Deliver).</summary>
        public event Action<byte, Hashtable> EventReceived;

        private Room() { }

        /// <summary>Leaves any current room and joins a fresh one with that name.</summary>
        public static Room Join(string name)
        {
            Current = new Room();
            return Current;
        }

        public static void Leave() { Current = null; }

        /// <summary>Sends an event to the other player: here it is only recorded in Sent.</summary>
        public void RaiseEvent(byte eventCode, Hashtable content)
        {
            Sent.Add(new SentEvent(eventCode, content));
        }

        /// <summary>Hands an event from the other player to the EventReceived subscribers, at once.</summary>
        public void Deliver(byte eventCode, Hashtable content)
        {
            EventReceived?.Invoke(eventCode, content);
        }
    }
}
