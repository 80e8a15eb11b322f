/*
 * When touched, adds the UnlockCopControl event, broadcasts it by the same name and records the
 * pickup.
 */
using UnityEngine;

public class UnlockCopControlLevelEvent : LevelEventItem
{
    protected override void Touched()
    {
        GameMaster.playerStats.specialEvents.Add(SpecialEvent.UnlockCopControl);
        GameMaster.caller.Call("UnlockCopControl");

        base.Touched();
    }
}
