/*
 * When touched, adds whatever SpecialEvent is set in eventToPush, then records the pickup.
 */
using UnityEngine;

public class UnlockSomethingLevelEvent : LevelEventItem
{
    public SpecialEvent eventToPush;
    protected override void Touched()
    {
        GameMaster.playerStats.specialEvents.Add(eventToPush);

        base.Touched();
    }
}
