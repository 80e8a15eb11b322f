/*
 * Sets up a camera that renders into a texture shown on its "display" child, with behaviour chosen
 * by the GameObject's name. It temporarily changes the main gameCamera's zoom, sizes the display
 * to this camera's viewport, creates a render texture at one fifth of that size and binds it to
 * the display material. The object is then deactivated and, except for "cakeCam", activated again;
 * the main camera's zoom is set back to 1 except for "shadowCam" and "undergroundCam", which keep
 * 0.85.
 */
using UnityEngine;


public class BlobDisplay : MonoBehaviour
{
    void Start()
    {
        Transform display = transform.GetChild(0);
        Camera cam = GameObject.Find("gameCamera").GetComponent<Camera>();
        tk2dCamera camSprite = cam.GetComponent<tk2dCamera>(); 
        if (name != "cakeCam" && name != "shadowCam" && name != "undergroundCam")
        {
            camSprite.ZoomFactor = 0.66f;
        }
        else
        {
            if (name == "shadowCam" || name == "undergroundCam")
            {
                camSprite.ZoomFactor = 0.85f;
            }
        }
        Camera newCam = GetComponent<Camera>();
        Rect extents = camSprite.ScreenExtents;
        transform.FindChild("display").GetComponent<MeshRenderer>().enabled = true;
        // Viewport corners at depth 0 give this camera's visible world rectangle, whose size
        // becomes the display's scale.
        Vector3 botLeftCorner = newCam.ViewportToWorldPoint(new Vector3(0f, 0f, 0f)); //bot left
        Vector3 topRightCorner = newCam.ViewportToWorldPoint(new Vector3(1f, 1f, 0f)); //top right
        Vector3 middleScreenPoint = (botLeftCorner + topRightCorner) * 0.5f; //Middle Point
        Vector3 newSize = extents.size;
        newSize = topRightCorner - botLeftCorner;
        newSize.z = 1;
        if (name == "cakeCam")
        {
            // Places "cakeCam" to the right of the display by its width plus 425; shadow and
            // underground cameras keep their local position.
            transform.localPosition = new Vector3(display.localScale.x + 425, 0f, 0f);
        }
        else
        {
            if (name != "shadowCam" && name != "undergroundCam")
            {
                transform.localPosition = new Vector3();
            }
        }
        display.localScale = newSize;
        // Texture is 20% of the display size; example: a 1920 by 1080 viewport gives a 384 by 216
        // texture.
        Vector2 texScale = display.localScale * 0.2f;
        newCam.targetTexture = new RenderTexture((int)texScale.x, (int)texScale.y, 0, RenderTextureFormat.ARGB32);
        display.GetComponent<Renderer>().material.SetTexture("_MainTex", newCam.targetTexture);
        gameObject.SetActive(false);
        if (name != "cakeCam")
        {
            gameObject.SetActive(true);
        }
        if (name != "shadowCam" && name != "undergroundCam")
        {
            camSprite.ZoomFactor = 1f;
        }
    }
}
