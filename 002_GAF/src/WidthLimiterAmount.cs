using UnityEngine;

/// <summary>
/// Set on a text to give the width its dynamic-font fallback may take, in place of the tk2d wrap width.
/// </summary>
public class WidthLimiterAmount : MonoBehaviour
{
    public float amount;
}
