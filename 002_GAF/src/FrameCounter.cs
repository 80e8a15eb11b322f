/*
 * Shows the frame rate measured over quarter-second windows along with frame timing settings in a
 * tk2d text mesh.
 */
using UnityEngine;

public class FrameCounter : MonoBehaviour
{
    tk2dTextMesh text;
    // Use this for initialization
    void Start()
    {
        text = GetComponent<tk2dTextMesh>();
    }

    int frameCount = 0;
    float dt = 0.0f;
    float fps = 0.0f;
    float updateRate = 4.0f;  // 4 updates per sec.

    void Update()
    {
        frameCount++;
        dt += Time.deltaTime;
        if (dt > 1.0f / updateRate)
        {
            // Example: 15 frames over 0.26 s gives about 57.7; subtracting one window instead of
            // zeroing carries the leftover time forward.
            fps = frameCount / dt;
            frameCount = 0;
            dt -= 1.0f / updateRate;
        }
        // Rebuilt every frame, even though fps changes only about four times per second.
        text.text = "FPS: "+fps+"\nDeltaTime: "+Time.deltaTime+"\nFixedDeltaTime: "+Time.fixedDeltaTime+"\nTargetFPS: "+Application.targetFrameRate;
    }
}
