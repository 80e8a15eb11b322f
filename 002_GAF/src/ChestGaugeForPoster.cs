/*
 * Redraws a chest fill gauge every frame from the stored chest gold against
 * RealTimeClock.chestMax. It hides the gauge at 1% or less, or when the maximum is not positive.
 * Width is pct times 170 with a 13 minimum, so 500 of 1000 gives 85.
 */
using UnityEngine;

public class ChestGaugeForPoster : MonoBehaviour {
    tk2dSlicedSprite gauge;
    Renderer gaugeRend;
    void Awake()
    {
        gauge = this.GetComponentInChildren<tk2dSlicedSprite>();
        gaugeRend = gauge.GetComponent<Renderer>();

        //get gauge info
    }

    void Update()
    {
        if (RealTimeClock.chestMax > 0)
        {
            float realMoney = (float)SaveObject.Get<Progress>().goldsInChest;

            float pct = realMoney / (float)(RealTimeClock.chestMax);

            if (pct <= 0.01f)
            {
                gaugeRend.enabled = false;
            }
            else
            {
                gaugeRend.enabled = true;
                gauge.dimensions = new Vector2(Mathf.Max(13, pct * 170), 13);
            }
        }
        else
        {
            gaugeRend.enabled = false;
        }

    }


}
