/*
 * When touched, adds the UnlockStrength event, broadcasts "UnlockStrength" and records the pickup.
 */
using UnityEngine;

public class UnlockStrenghtLevelEvent : LevelEventItem
{
    protected override void Touched()
    {
        GameMaster.playerStats.specialEvents.Add(SpecialEvent.UnlockStrength);
        GameMaster.caller.Call("UnlockStrength");

        base.Touched();
    }
}
