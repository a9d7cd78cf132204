/*
 * Event with no data, raised when LocaManager's language is set.
 */
using UnityEngine;

namespace Localization {
    public class OnLanguageChangedEvent : GameEvent {

        public OnLanguageChangedEvent() {
        }
    }
}
