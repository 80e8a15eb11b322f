/*
 * Shows chest gold, chest capacity and a fill gauge, refreshed only when "UpdateChestMoney" is
 * called. "openChests" zeroes the shown amount and freezes updates until "ResetChests" re-enables
 * them.
 */
using UnityEngine;

public class ChestInfos : MonoBehaviour {

    tk2dSlicedSprite gauge;
    Renderer gaugeRend;

    tk2dTextMesh curMoneyText;
   
    tk2dTextMesh totMoneyText;
   
    bool canUpdate = true;
    void Awake()
    {

        Master.caller.Listen("openChests", ZeroDeactivate);
        Master.caller.Listen("ResetChests", Reactivate);
        Master.caller.Listen("UpdateChestMoney", OnChestUpdate);
        gauge = this.transform.FindChild("gaugeBG/gauge").GetComponent<tk2dSlicedSprite>();
        curMoneyText = this.transform.FindChild("chestMoneyField").GetComponent<tk2dTextMesh>();
        totMoneyText = this.transform.FindChild("chestTotalMoneyField").GetComponent<tk2dTextMesh>();
        gaugeRend = gauge.GetComponent<Renderer>();
        // Moves the gauge's grandparent up to this object's parent, so it becomes a sibling of
        // this object rather than a child.
        gauge.transform.parent.parent = this.transform.parent;


        
        //get gauge info
    }

    void Reactivate() {
        canUpdate = true;
    }
    void ZeroDeactivate()
    {
        curMoneyText.text = "0";
        canUpdate = false;
    }

    void OnChestUpdate() {
        if (!canUpdate)
            return;


        // Negative gold is displayed as 0, while the gauge below uses the raw value and hides
        // itself at or below 1%.
        curMoneyText.text = UI.spacify(Mathf.RoundToInt(Mathf.Max((float)SaveObject.Get<Progress>().goldsInChest, 0)));
        totMoneyText.text = UI.spacify(Mathf.RoundToInt(RealTimeClock.chestMax));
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
                // Same rule as the poster gauge but 375 wide: half full gives 187.5.
                gauge.dimensions = new Vector2(Mathf.Max(13, pct * 375), 13);
            }
        }
        else
        {
            gaugeRend.enabled = false;
        }
       
    }
}
