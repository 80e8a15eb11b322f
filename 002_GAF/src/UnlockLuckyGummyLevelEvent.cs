/*
 * When touched, adds the UnlockLuckyGummy event, broadcasts it by the same name and records the
 * pickup.
 */
using UnityEngine;

public class UnlockLuckyGummyLevelEvent : LevelEventItem
{
    protected override void Touched()
    {
        GameMaster.playerStats.specialEvents.Add(SpecialEvent.UnlockLuckyGummy);
        GameMaster.caller.Call("UnlockLuckyGummy");

        base.Touched();
    }
}
