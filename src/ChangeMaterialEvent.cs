/*
 * Game event that carries the material which listening MaterialChanger components put on their
 * sprites.
 */
using UnityEngine;

public class ChangeMaterialEvent : GameEvent {

    public Material Material;
    public ChangeMaterialEvent() {
    }
}
