/*
 * Scales x and y each frame by 16:9 over the camera aspect: 1920x1080 gives 1, 2560x1080 gives
 * 0.75.
 */
using UnityEngine;

public class ScaleWithCamera : MonoBehaviour {
    Camera cam;

    void Start() {
        cam = UI.camera;
    }
	
	void Update () {
        float myRatio = (16f / 9f) / (cam.pixelWidth / (float)cam.pixelHeight);
        transform.localScale = new Vector3(myRatio, myRatio, 1);
	}
}
