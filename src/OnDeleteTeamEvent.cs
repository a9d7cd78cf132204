/*
 * Event carrying the TeamSettings of a team being deleted.
 */
using UnityEngine;

public class OnDeleteTeamEvent : GameEvent {

    public TeamSettings Team;

    public OnDeleteTeamEvent() {
    }
}
