/*
 * When touched, adds the piñata reward event, broadcasts "RewardPinata" and records the pickup.
 */
using UnityEngine;

public class GivePinataLevelEvent : LevelEventItem
{
    protected override void Touched()
    {
        GameMaster.playerStats.specialEvents.Add(SpecialEvent.RewardPinata);
        GameMaster.caller.Call("RewardPinata");

        base.Touched();
    }
}
