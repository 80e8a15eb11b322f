/*
 * Sways the local x along a sine wave that advances by frequency every frame and is clamped to
 * between -150 and 100. Any exception disables the component.
 */
using UnityEngine;

public class MoveLeftNRight : MonoBehaviour {
    float floatDiff;
    public float amplitude = 16;
    public float frequency = 0.18f;
    public float phase = 0.5f;

    private void Update()
    {
        try
        {
            floatDiff = Mathf.Sin(phase) * amplitude;
            phase += frequency;
            Vector3 pos = transform.localPosition;
            pos.x = Mathf.Clamp(floatDiff, -150, 100);
            transform.localPosition = pos;
        }
        catch
        {
            enabled = false;
        }

    }
}
