/*
 * When touched, adds the RatingFlowBeginning event, broadcasts it by the same name and records the
 * pickup.
 */
using UnityEngine;

public class RatingFlowBeginningLevelEvent : LevelEventItem
{
    protected override void Touched()
    {
        GameMaster.playerStats.specialEvents.Add(SpecialEvent.RatingFlowBeginning);
        GameMaster.caller.Call("RatingFlowBeginning");

        base.Touched();
    }
}
