/*
 * Gives this camera a new render texture sized from tr's local scale and binds it to tr's material
 * as _MainTex, or as _CakeTex when not main. A non-main texture uses a fifth of the scale, so 500
 * by 300 gives 100 by 60. The texture is destroyed on disable.
 */
using UnityEngine;

public class CharDisplay : MonoBehaviour {

    RenderTexture myTexture;

    public bool isMain;
    public Transform tr;

    void OnEnable()
    {
        Camera cam = GameObject.Find("gameCamera").GetComponent<Camera>();
        Camera rCam = transform.GetComponent<Camera>();
        Vector2 cmScale = tr.localScale;
        if (!isMain)
        {
            cmScale *= 0.2f;
        }
        myTexture = rCam.targetTexture = new RenderTexture((int)(cmScale.x), (int)(cmScale.y), 0, RenderTextureFormat.ARGB32);
        
        if(isMain)
        {
            tr.GetComponent<Renderer>().material.SetTexture("_MainTex", rCam.targetTexture);
        }
        else
        {
            tr.GetComponent<Renderer>().material.SetTexture("_CakeTex", rCam.targetTexture);
        }
        
    }

    private void OnDisable()
    {
        Destroy(myTexture);
    }
    
}
