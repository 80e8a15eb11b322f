/*
 * When touched, adds the UnlockLuck event, broadcasts "UnlockLuck" and records the pickup.
 */
using UnityEngine;

public class UnlockLuckLevelEvent : LevelEventItem
{
    protected override void Touched()
    {
        GameMaster.playerStats.specialEvents.Add(SpecialEvent.UnlockLuck);
        GameMaster.caller.Call("UnlockLuck");

        base.Touched();
    }
}
