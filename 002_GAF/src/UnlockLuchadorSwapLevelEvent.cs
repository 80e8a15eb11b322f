/*
 * When touched, adds the UnlockLuchadorSwap event, broadcasts it by the same name and records the
 * pickup.
 */
using UnityEngine;

public class UnlockLuchadorSwapLevelEvent : LevelEventItem
{
    protected override void Touched()
    {
        GameMaster.playerStats.specialEvents.Add(SpecialEvent.UnlockLuchadorSwap);
        GameMaster.caller.Call("UnlockLuchadorSwap");

        base.Touched();
    }
}
