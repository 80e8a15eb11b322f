/*
 * When touched, adds the UnlockPinata event, broadcasts it by the same name and records the
 * pickup.
 */
using UnityEngine;

public class UnlockPinataLevelEvent : LevelEventItem
{
    protected override void Touched()
    {
        GameMaster.playerStats.specialEvents.Add(SpecialEvent.UnlockPinata);
        GameMaster.caller.Call("UnlockPinata");


        base.Touched();
    }
}
