/*
 * Touching it only records the pickup id through base handling; no event is added.
 */
using UnityEngine;

public class UnlockCorruptedCopLevelEvent : LevelEventItem
{
    protected override void Touched()
    {
        base.Touched();


    }
}
