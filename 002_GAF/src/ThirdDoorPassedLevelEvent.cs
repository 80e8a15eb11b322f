/*
 * When touched, adds the ThirdDoorPassed event, broadcasts it by the same name and records the
 * pickup.
 */
using UnityEngine;

public class ThirdDoorPassedLevelEvent : LevelEventItem
{
    protected override void Touched()
    {
        GameMaster.playerStats.specialEvents.Add(SpecialEvent.ThirdDoorPassed);
        GameMaster.caller.Call("ThirdDoorPassed");

        base.Touched();
    }
}
