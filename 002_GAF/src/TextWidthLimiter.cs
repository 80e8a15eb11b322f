using UnityEngine;

/// <summary>
/// Keeps a dynamic-font text no wider than myWidth (in its parent's units) by shrinking its character
/// size; each new text starts again from the size the text had when this was added.
/// </summary>
public class TextWidthLimiter : MonoBehaviour
{
    public float myWidth;

    TextMesh tm;
    Renderer rend;
    float fullSize;
    string lastText;

    void Awake()
    {
        tm = GetComponent<TextMesh>();
        rend = GetComponent<Renderer>();
        fullSize = tm.characterSize;
    }

    void LateUpdate()
    {
        // A new text is measured from the next frame on, once its mesh holds it.
        if (tm.text != lastText)
        {
            lastText = tm.text;
            tm.characterSize = fullSize;
            return;
        }
        float limit = myWidth * (transform.parent ? transform.parent.lossyScale.x : 1f);
        float width = rend.bounds.size.x;
        if (width > limit)
        {
            tm.characterSize *= limit / width;
        }
    }
}
