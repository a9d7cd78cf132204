/*
 * Event with no data that tells each MaterialChanger to restore its starting material.
 */
using UnityEngine;

public class ResetMaterialEvent : GameEvent {

    public ResetMaterialEvent() {
    }
}
