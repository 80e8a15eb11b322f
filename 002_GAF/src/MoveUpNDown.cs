/*
 * Bobs the local y along a per-frame sine wave, but Mathf.Max holds it at 0 for the negative half
 * of each cycle.
 */
using UnityEngine;

public class MoveUpNDown : MonoBehaviour {
    float floatDiff;
    public float amplitude = 16;
    public float frequency = 0.18f;
    public float phase = 1;

    private void Update()
    {
        try
        {
            floatDiff = Mathf.Sin(phase) * amplitude;
            phase += frequency;
            Vector3 pos = transform.localPosition;
            pos.y = Mathf.Max(0, floatDiff);
            transform.localPosition = pos;
        }
        catch
        {
            enabled = false;
        }

    }
}
