using UnityEngine;

/// <summary>
/// A multiplier card of the debrief (pickpocket, timed double, permanent double): a page the debrief
/// shows when its multiplier applies.
/// </summary>
public class UIDebriefCard : UIPage
{
}
