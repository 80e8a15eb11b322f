using UnityEngine;

/// <summary>
/// The text colour used when a foreign language replaces the bitmap font by the dynamic one;
/// initialColor keeps the colour the text had before.
/// </summary>
public class CustomColorIfForeign : MonoBehaviour
{
    public Color color;
    public Color initialColor;
}
