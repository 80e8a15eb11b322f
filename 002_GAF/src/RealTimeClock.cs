/*
 * Tracks wall-clock seconds in the Times save object to drive idle systems: chest gold, pinata
 * timer, double money, flash sales and play-time stats. Initialize builds a hidden, persistent
 * GameObject whose Awake runs newSession and then a coroutine calling UpdateTimeInside every
 * second, or every 0.1 s while seeingChest. Each system keeps its own last-update stamp and
 * subtracts elapsed time clamped at 0. The static times and prog references are refreshed whenever
 * "SaveUpdated" is called.
 */
using System;
using UnityEngine;
using System.Collections;
using UT;

public class RealTimeClock : MonoBehaviour {
    bool canCancelNotification = true;
    static RealTimeClock _instance;
    public static RealTimeClock instance {
        get {
            if (_instance == null) {
                Initialize();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Chest capacity indexed by chestLevel; levels 0 and 1 hold 0 gold.
    /// </summary>
    static int[] chestMaxStats = {
        0,
        0,
        5000,
        30000,
        200000,
        1000000,
        4500000,
        20000000,
        100000000,
        350000000,
        };

    /// <summary>
    /// The chest fills from empty to chestMax over this many hours; a pinata comes every
    /// hoursToFillPinatas hours.
    /// </summary>
    public static float hoursToFillChest = 6;
    public static float hoursToFillPinatas = 3;

    public static void Initialize() {
        if (initialized) {
            return;
        }
        initialized = true;
        var go = new GameObject();
        go.name = "RTClock";
        Master.caller.Listen("SaveUpdated", UpdateLinkToSaveObject);
        times = SaveObject.Get<Times>();
        prog = SaveObject.Get<Progress>();
        go.hideFlags = HideFlags.HideAndDontSave;
        // times and prog must be set first, because AddComponent runs Awake immediately and
        // newSession reads them.
        _instance = go.AddComponent<RealTimeClock>();
    }

    private void newSession() {
        initialUpdate = true;
        SaveObject.Get<KongStats>().numSessions++;
        // Milliseconds are scaled by 0.001 into whole seconds, shifted by times.addedTime; the gap
        // since the last stamp goes to totalTimeWithIdle.
        int now = (int)(((UnbiasedTime.Now - new DateTime()).TotalMilliseconds - 63606911086372.0) * 0.001f + times.addedTime);
        times.now = now;
        float differenceTime = times.now - times.lastTotalTimeUpdate;
        SaveObject.Get<KongStats>().totalTimeWithIdle += differenceTime;
        times.lastTotalTimeUpdate = times.now;
        InitialCheckTimeForNextSale();
        UpdateTimeInside();
        Master.caller.Call("TimeHasPassed");
        // initialUpdate is true only for this first pass, so an expired sale ends through
        // FinishSaleForReal instead of FPI.FinishSale.
        initialUpdate = false;
    }

    static void UpdateLinkToSaveObject() {
        times = SaveObject.Get<Times>();
        prog = SaveObject.Get<Progress>();
    }

    void Awake() {
        newSession();
        StartCoroutine(UpdateTime());
        DontDestroyOnLoad(this.gameObject);
        if (times.saleFinish <= 0 && SaveObject.Get<Progress>().wasInSale) {
            FlashSale.FinishSaleForReal();
        }
    }

    void InitialCheckTimeForNextSale() {

        if (!prog.flashUnlocked) {
            return;
        }

        var lastNextSale = times.nextSale;
        // Offline time counts at 2.5%, and the result can't drop below min(old value, 180). For
        // example, nextSale 1000 after 40000 s away becomes 0, raised to 180.
        times.nextSale = times.nextSale - Mathf.Max(0, (times.now - times.lastNextSaleUpdate)) * 0.025f;
        times.nextSale = Mathf.Max(times.nextSale, Mathf.Min(lastNextSale, 180));

        times.lastNextSaleUpdate = times.now;
    }

    void CheckTimeForNextSale() {

        if (!prog.flashUnlocked) {
            return;
        }

        // A zero stamp means the countdown hasn't started, so nothing is subtracted. Resets draw
        // Random.Range(50,70) minutes, which is 3000 to 4140 s.
        if (times.lastNextSaleUpdate > 0) {
            times.nextSale = times.nextSale - Mathf.Max(0, (times.now - times.lastNextSaleUpdate));
        }
        times.lastNextSaleUpdate = times.now;
        if (times.nextSale <= 0) {
            times.nextSale = (60 * UnityEngine.Random.Range(50, 70));
            FPI.EnterFlashSale();
        }

        if (SaveObject.Get<Progress>().wasInSale) {
            if (times.lastSaleFinishUpdate > 0) {
                times.saleFinish = times.saleFinish - Mathf.Max(0, (times.now - times.lastSaleFinishUpdate));
            }
            times.lastSaleFinishUpdate = times.now;
            if (times.saleFinish <= 0) {
                if (initialUpdate) {
                    FlashSale.FinishSaleForReal();
                } else {
                    FPI.FinishSale();
                }
            }
        }
    }

    public bool doNotNewSession = false;
    public bool fartherThanFirstScreen = false;

    IEnumerator UpdateTime() {
        while (true) {
            yield return new WaitForSeconds(seeingChest ? 0.1f : 1);
            // An exception in one tick is caught, so the loop keeps running.
            try {
                UpdateTimeInside();
            } catch {
            }
        }
    }

    public static bool seeingChest = false;
    bool initialUpdate = false;

    public static bool stopDoublemoneyDecrease = false;

    public void UpdateTimeInside() {

        int now = (int)(((UnbiasedTime.Now - new DateTime()).TotalMilliseconds - 63606911086372.0) * 0.001f + times.addedTime);
        float differenceTime = now - times.now;

        doNotNewSession = false;

        times.now = now;

        // adBias drops 0.0015 per elapsed second; 1000 s lowers it by 1.5.
        times.adBias -= differenceTime * 0.0015f;

        if ((float)times.lastChestOpened == 0) {
            times.lastChestOpened = 10;
        }

        long lastGoldInChest = (long)prog.goldsInChest;

        // A clock earlier than the last opening is clamped, so the fill is never negative.
        if (times.now < ((float)times.lastChestOpened)) {
            times.lastChestOpened = (float)times.now;
        }

        UpdatePinataTick();
        // Fill is linear; at chestLevel 2 (max 5000), 3 h after opening gives 10800/21600*5000 =
        // 2500.
        prog.goldsInChest = (long)(((times.now - ((float)times.lastChestOpened))) / (hoursToFillChest * 60 * 60) * chestMax);

        if (prog.goldsInChest >= chestMax) {
            // ChestMax is reported only on the tick that first reaches capacity.
            if (lastGoldInChest < chestMax) {
                FPI.inst.ChestMax();
            }
            prog.goldsInChest = chestMax;
        }
        FPI.inst.UpdateChestMoney();

        UpdateDoubleMoneyTime();
        CheckTimeForNextSale();

        if (times.lastTotalTimeUpdate > 0) {
            SaveObject.Get<KongStats>().totalTimeWithIdle += times.now - times.lastTotalTimeUpdate;
            SaveObject.Get<KongStats>().playTime += times.now - times.lastTotalTimeUpdate;
        }
        times.lastTotalTimeUpdate = times.now;

        if (seeingChest) {
            var go = UI.Get("bt_getChestMoney").transform;
            // Collecting needs more than 1 gold; otherwise the shader overlay shows and the button
            // is disabled.
            bool goldIsAvailable = prog.goldsInChest > 1;
            go.FindChild("shader").GetComponent<Renderer>().enabled = !goldIsAvailable;
            go.GetComponent<UIButton>().available = goldIsAvailable;
        }
    }

    void UpdatePinataTick() {
        if (SaveObject.Get<Progress>().chestLevel < 2) {
            return;
        }
        // A stamp below 100 is treated as unset and placed so the first pinata is due 5 s later.
        if ((float)times.lastPinataTick < 100) {
            times.lastPinataTick = times.now - hoursToFillPinatas * 60 * 60 + 5;
        }
        var nextPinataTime = (float)times.lastPinataTick + hoursToFillPinatas * 60 * 60;
        float timeLeftForNextPinata = nextPinataTime - times.now;

        // Notifications are cancelled once per cycle, within 5 s of the next pinata; NewPinataTime
        // re-arms this.
        if (canCancelNotification && timeLeftForNextPinata < 5) {
            canCancelNotification = false;
            Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();
        }

        // Each overdue interval marks a pinata ready and advances the stamp by one interval, then
        // recurses until the next one is in the future.
        if (timeLeftForNextPinata < 0) {
            NewPinataTime();
            times.lastPinataTick = nextPinataTime;
            UpdatePinataTick();
        } else {
            Master.caller.Call<float>("UpdatePinataTime", timeLeftForNextPinata);
        }
    }

    void NewPinataTime() {
        times.pinataReady = true;
        canCancelNotification = true;
    }

    void UpdateDoubleMoneyTime() {
        if ((float)times.doubleMoneyTimeLeft <= 0) {
            return;
        }

        // While paused the stamp still moves forward, so the paused time is never subtracted
        // later.
        if (times.lastDoubleMoneyUpdate > 0 && !stopDoublemoneyDecrease) {
            times.doubleMoneyTimeLeft = (float)times.doubleMoneyTimeLeft - Mathf.Max(0, (times.now - times.lastDoubleMoneyUpdate));
        }

        if (FPI.shopShown) {
            FPI.UpdateConsumableDisplay();
        }

        times.lastDoubleMoneyUpdate = times.now;

        // This fires once, since the next tick returns early at the zero check.
        if ((float)times.doubleMoneyTimeLeft <= 0) {
            Master.caller.Call("DoubleMoneyFinished");
        }
    }

    public static int chestMax {
        get {
            return chestMaxStats[(int)SaveObject.Get<Progress>().chestLevel];
        }
    }

    internal static void resetChest() {
        // Restarting the fill from now makes the next update compute 0 gold.
        times.lastChestOpened = (float)times.now;
    }
    
    static float lastChestUpdate = 0;

    void OnApplicationPause(bool focusStatus) {
        // Unity passes true when the app is being paused, so the stamps are saved at that moment.
        if (focusStatus) {
            UpdateTimeInside();
        }
    }

    static Times times;
    static Progress prog;
    static bool initialized = false;
}
