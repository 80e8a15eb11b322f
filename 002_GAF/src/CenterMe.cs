/*
 * Keeps an object centred on its own visible renderers by moving it away from the local position
 * recorded at Awake. GetRends gathers child renderers except particle systems and anything with
 * DontCountWhenCenter. GetBounds measures the enabled, active ones relative to the transform.
 * UpdateMe, run from LateUpdate or called directly, offsets x, and y when centerY is set, by the
 * bounds centre. OnEnable resets the cached centres and forces the next few updates.
 */
using UnityEngine;
using System.Collections.Generic;

public class CenterMe : MonoBehaviour
{
    /// <summary>
    /// Fraction of the way to the target x covered per update. Awake turns 0 into 1, and the value
    /// is clamped to 0–1 when applied.
    /// </summary>
    public float lerpPercent = 1;
    public bool autoUpdate = true;
    public bool autoUpdateConstant = true;
    [SerializeField]
    bool centerY;
    [SerializeField]
    bool centerX = true;
    Renderer[] allRenderers;
    float originalX;
    float originalY;
    float lCenterX;
    Vector2 lbdsY;
    Quaternion lRot;
    /// <summary>
    /// Set to 3 on enable and decremented by each UpdateMe, so the first updates ignore the change
    /// thresholds. Once it is below zero, LateUpdate stops if autoUpdateConstant is off.
    /// </summary>
    private int enabledTime;

    private void Awake()
    {
        GetRends();
        originalX = transform.localPosition.x;
        originalY = transform.localPosition.y;
        if(lerpPercent == 0)
        {
            lerpPercent = 1;
        }
    }

    /// <summary>
    /// The renderer list is built only here and in Awake, so call this again after children change.
    /// </summary>
    public void GetRends() {
        allRenderers = this.GetComponentsInChildren<Renderer>();

        List<Renderer> allRendsList = new List<Renderer>(allRenderers);

        int num = allRendsList.Count;
        while (num-- > 0)
        {
            if (allRendsList[num].GetComponent<ParticleSystem>() != null || allRendsList[num].GetComponent<DontCountWhenCenter>() != null)
            {
                allRendsList.RemoveAt(num);
            }
        }
        allRenderers = allRendsList.ToArray();
        
    }
    private void LateUpdate()
    {

        if (!autoUpdateConstant && enabledTime < 0)
            return;

        if (!autoUpdate) {
            
            
            return;
        }

        UpdateMe();

    }

    public float rightMost
    {
        get
        {
            // The y component of GetBoundsRaw is the largest world-space right edge. With no
            // renderers at all it falls back to 30 units left of the transform.
            return this.GetBoundsRaw().y;
        }
    }
    Vector4 GetBoundsRaw()
    {
        float minX = 10000;
        float maxX = -10000;
        float minY = 10000;
        float maxY = -10000;
        int num = allRenderers.Length;
       


        if (num == 0)
        {
            minX = maxX = transform.position.x - 30;
            maxY = minY = transform.position.y;
        }


        while (num-- > 0)
        {
            Renderer rend = allRenderers[num];
            if (rend.enabled && rend.gameObject.activeInHierarchy == true)
            {
                minX = Mathf.Min(rend.bounds.min.x, minX);
                maxX = Mathf.Max(rend.bounds.max.x, maxX);

                minY = Mathf.Min(rend.bounds.min.y, minY);
                maxY = Mathf.Max(rend.bounds.max.y, maxY);
            }
        }

     


        return new Vector4(minX, maxX, minY, maxY);
    }
    /// <summary>
    /// Returns min x, max x, min y and max y relative to the transform's world position. If no
    /// renderer is enabled and active, the mins stay at 10000 and the maxes at -10000, which the
    /// min &lt;= max checks in UpdateMe reject.
    /// </summary>
    Vector4 GetBounds()
    {
        float minX = 10000;
        float maxX = -10000;
        float minY = 10000;
        float maxY = -10000;
        int num = allRenderers.Length;



       
        while (num-- > 0)
        {
            Renderer rend = allRenderers[num];
            if (rend.enabled && rend.gameObject.activeInHierarchy == true)
            {
                minX = Mathf.Min(allRenderers[num].bounds.min.x, minX);
                maxX = Mathf.Max(allRenderers[num].bounds.max.x, maxX);

                minY = Mathf.Min(allRenderers[num].bounds.min.y, minY);
                maxY = Mathf.Max(allRenderers[num].bounds.max.y, maxY);
            }
        }
    
       
        //normalizeit
        
        return new Vector4(minX - transform.position.x, maxX - transform.position.x, minY - transform.position.y, maxY - transform.position.y);
    }

    private void OnEnable()
    {
        lCenterX = -100000;
        lbdsY = new Vector2(-1000000, -1000000);
        enabledTime = 3;
    }

    internal void UpdateMe()
    {

        Quaternion rotIn = transform.rotation;

        // A call where the rotation changed since the previous call skips centring, unless
        // autoUpdate is off.
        if (lRot == rotIn || !autoUpdate)
        {
            Vector4 bounds = GetBounds();
            if (centerX && bounds.x <= bounds.y)
            {

                Vector2 bdsX = new Vector2(bounds.x, bounds.y);
                float centerX = (bounds.x + bounds.y) * 0.5f;

                // Example: bounds from -50 to 150 give a centre of 50, so x targets originalX -
                // 50. After the first updates, shifts under 0.2 are ignored unless lerping or
                // driven manually.
                if (Mathf.Abs(centerX - lCenterX) > 0.2f || enabledTime > 0 || lerpPercent < 1 || !autoUpdate)
                {
                    lCenterX = centerX;
                    Vector3 posL = transform.localPosition;
                    posL.x = originalX;
                    posL.x -= centerX;
                    transform.localPosition = Vector3.Lerp(transform.localPosition, posL, Mathf.Clamp01(lerpPercent));

                }
            }
            if (centerY && bounds.z <= bounds.w)
            {
                Vector2 bdsY = new Vector2(bounds.z, bounds.w);
                if ((bdsY - lbdsY).sqrMagnitude > 0.2f || enabledTime > 0)
                {
                    lbdsY = bdsY;
                    Vector3 posL = transform.localPosition;
                    posL.y = originalY;
                    posL.y -= (bounds.z + bounds.w) * 0.5f;
                    transform.localPosition = posL;

                }
            }

        }
        enabledTime--;
        lRot = rotIn;

    }
}
