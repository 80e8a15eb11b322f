/*
 * The button that opens the timed pinata. Below chest level 2 it shows locked content and sends
 * taps to an "unavailable" popup. Otherwise it swaps between ready and not-ready clips from the
 * saved Times.pinataReady flag. A timer broadcast refreshes the countdown text. A chest-upgrade
 * broadcast re-runs the OnEnable layout.
 */
using UnityEngine;

public class PinataGetButton : UIButton
{
    public tk2dTextMesh timeText;

    public GameObject readyClip;
    bool wasReady;
    public GameObject notReadyClip;

    public GameObject notEnoughContent;
    public GameObject normalContent;
    public GameObject buttonContent;

    protected override void Awake2()
    {
        base.Awake2();
        Master.caller.Listen<float>("UpdatePinataTime", OnPinataUpdate);
        Master.caller.Listen("updateUpgradeChest", OnEnable);
        readyClip.SetActive(false);
        notReadyClip.SetActive(true);

        // The two content objects are moved up to the button's parent, so they are no longer
        // children of the button's transform.
        normalContent.transform.parent = transform.parent;
        notEnoughContent.transform.parent = transform.parent;
    }

    void OnEnable()
    {
        if (SaveObject.Get<Progress>().chestLevel < 2)
        {
            normalContent.SetActive(false);
            buttonContent.SetActive(false);
            notEnoughContent.SetActive(true);
        }
        else
        {

            normalContent.SetActive(true);
            notEnoughContent.SetActive(false);
            buttonContent.SetActive(true);
        }

        checkIfReady(true);
    }

    /// <summary>
    /// Clips and availability change only when readiness differs from wasReady. doitAnyway forces
    /// the update, so OnEnable always syncs the display.
    /// </summary>
    void checkIfReady(bool doitAnyway)
    {
        if (SaveObject.Get<Times>().pinataReady)
        {
            if (!wasReady || doitAnyway)
            {
                readyClip.SetActive(true);
                notReadyClip.SetActive(false);
                wasReady = true;
                available = true;
            }
        }
        else if (wasReady || doitAnyway)
        {
            readyClip.SetActive(false);
            notReadyClip.SetActive(true);
            wasReady = false;
            available = false;
        }
    }

    void OnPinataUpdate(float time)
    {
        if (SaveObject.Get<Progress>().chestLevel < 2)
        {
            timeText.text = "--:--";
            return;
        }

        // The time is truncated to whole units before formatting.
        timeText.text = UI.TimifyHours((int)time);
        checkIfReady(false);
    }

    protected override void CleanSelect(bool instant)
    {
        base.CleanSelect(instant);
        if (SaveObject.Get<Progress>().chestLevel < 2)
        {
            UI.GetPage("pop_pinataUnavailable").Show(false, false);
        }
        else
        {
            if (SaveObject.Get<Times>().pinataReady)
            {
                // With the KongStats.na flag, FPI handles the three pinatas directly. Otherwise
                // the timed-pinata page opens and the money shop page is preloaded.
                if (SaveObject.Get<KongStats>().na)
                    FPI.inst.ThreePinatasNoAd();
                else
                {
                    UI.PreloadPage("sc_BuyWithMoney");
                    UI.GetPage("sc_timedPinatas").Show(false, false);

                    UI.Get<ProxyForMoneyShop>("buySuperPinata").updateFlash("t12_superpinatas");

                }
                FPI.inst.SendPushNotification();
            }
            else
                UI.GetPage("pop_pinataUnavailableTime").Show(false, false);
        }
    }
}
