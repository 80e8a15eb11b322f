/*
 * When touched, adds the UnlockCakeCarver event, broadcasts it by the same name and records the
 * pickup.
 */
using UnityEngine;

public class UnlockCakeCarverLevelEvent : LevelEventItem
{
    protected override void Touched()
    {
        GameMaster.playerStats.specialEvents.Add(SpecialEvent.UnlockCakeCarver);
        GameMaster.caller.Call("UnlockCakeCarver");

        base.Touched();
    }
}
