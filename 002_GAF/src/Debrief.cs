/*
 * Runs the end-of-run debrief in two phases. DecideNextDebriefScreen handles at most one pending
 * special event per call: it shows a sale, an unlock popup, a pinata flow or another page, and
 * sets save flags. Once no event applies, it falls through to the missions page or sc_debrief.
 * OnShowDebrief starts the second phase: it computes the run's cash multipliers, credits the gold
 * at once, and then walks debriefScenario through NextDebrief. In that walk, each entry either
 * finishes at once (returns false) or schedules a delayed reveal that calls NextDebrief again.
 * Cash reveals animate a counter with DOTween tweens that share shownAmount and the pop pitch, and
 * FinishDebrief sets fastForward so the remaining steps and tweens end at once.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


public class Debrief
{
    static Debrief _inst;

    /// <summary>
    /// Lazily created on first access. The constructor only builds the scenario array, so creating
    /// it early touches no scene objects.
    /// </summary>
    public static Debrief inst {
        get {
            if (_inst == null)
                _inst = new Debrief();
            return _inst;
        }
    }

    /// <summary>
    /// Running multipliers: step 1 is pickpocket alone, step 2 adds the timed double and step 3
    /// adds the permanent double. With pickpocket 1.5 and both doubles on, they are 1.5, 3 and 6.
    /// </summary>
    float multiplierStep1;
    float multiplierStep3;
    float multiplierStep2;
    /// <summary>
    /// Ordered reveal steps walked by NextDebrief. An entry returns true when it has scheduled work
    /// that will call NextDebrief itself, and false to let the walk continue straight to the next
    /// entry.
    /// </summary>
    Func<bool>[] debriefScenario;
    /// <summary>
    /// Index of the next scenario entry to run. OnShowDebrief resets it to 0, and NextDebrief
    /// post-increments it before calling each entry.
    /// </summary>
    int debriefStep;
    public bool willShowBestDist;
    GameObject bestDistanceSymb;
    /// <summary>
    /// True from ShowDebriefStep1 until NextDebrief has stepped past the last scenario entry.
    /// </summary>
    public bool InDebrief;
    /// <summary>
    /// When set, scenario entries run their second halves immediately instead of through
    /// PuppetMaster.WaitToDo, and ScrollToAmount completes its tweens at once.
    /// </summary>
    bool fastForward;
    /// <summary>
    /// Value the cash counter currently displays. It is not reset between scrolls, so each scroll
    /// starts from where the previous one stopped.
    /// </summary>
    double shownAmount;
    /// <summary>
    /// Number of tween updates between two counter pops. ScrollToAmount tweens it from 3 up to 20,
    /// so pops thin out as the scroll ends.
    /// </summary>
    int updateTime;
    /// <summary>
    /// Counts tween updates since the last pop; PopScroll resets it.
    /// </summary>
    int curUpdateTime;
    /// <summary>
    /// twe1 moves shownAmount, twe2 paces the pops and runs ScrollEnd, and twe3 scales the counter
    /// text. Each one is killed before it is replaced, so two tweens never drive the same value.
    /// </summary>
    Tweener twe1;
    Tweener twe2;
    Tweener twe3;
    /// <summary>
    /// Pitch of the next coin pop. It starts at 0.6 in ShowDebriefStep1 and rises by 0.02 per pop.
    /// </summary>
    float tonality;
    AudioObject cashPopAud;

    public Debrief()
    {
        // Order here is reveal order. NextDebrief runs entries from debriefStep onward, so
        // inserting an entry changes which steps run before InDebrief clears.
        debriefScenario = new Func<bool>[] {
            NewHiDistance,
            ShowDebriefShowPickpocket,
            ShowDebriefShowDoublePerma,
            ShowDebriefShowHighScore
        };
    }

    internal void DecideNextDebriefScreen()
    {
        // Every branch runs inside this try. Any exception is logged and the player is sent to
        // sc_debrief, so a failing branch still ends on the main debrief page.
        try {
            UI.HideGroup("hud");
            UI.HideGroup("pauseHud");

            UI.GetPage("hud_lengthThisRun").Show(true, true);

            // Fired on every call, including each recursive call below, not only on the first.
            GameMaster.caller.Call("beginDebrief");

            // The live list is edited in place. Each branch removes or replaces the event it
            // handles, so a later call falls through to a later branch. Branch order is priority:
            // with UnlockStrength and UnlockLuck both pending, strength is shown now and luck on
            // the following call.
            List<SpecialEvent> events = GameMaster.playerStats.specialEvents;

            // A sale is offered only when one is set and has not yet been marked as shown for this
            // run of wasInSale.
            if (SaveObject.Get<Progress>().wasInSale == false
                && !String.IsNullOrEmpty(SaveObject.Get<Progress>().currentSale)) {
                UI.PreloadPage("sc_BuyWithMoney");
                
                // checkSale is expected to register the sale item before the dictionary lookup on
                // the next statement.
                if (!BuyWithMoneyButton.buyWithMoneyItems.ContainsKey(SaveObject.Get<Progress>().currentSale)){
                    FlashSale.checkSale();
                }

                // If the player already bought the sale item, checkSale picks again. If that
                // clears currentSale, the recursive call skips this branch because IsNullOrEmpty
                // is now true, which ends the recursion. Otherwise the new sale is shown.
                if (BuyWithMoneyButton.buyWithMoneyItems[SaveObject.Get<Progress>().currentSale].bought)
                {
                    FlashSale.checkSale();
                    if (SaveObject.Get<Progress>().currentSale == null) {
                        DecideNextDebriefScreen();
                        return;
                    }
                }

                // Set before ShowSale, which may save, so the flag is stored together with the new
                // sale timers.
                SaveObject.Get<Progress>().wasInSale = true;
                ShowSale();
            }

            else if (events.Contains(SpecialEvent.UnlockPinata)) {
                // Swaps the event for UnlockPinata2 instead of only removing it, so the next call
                // into this method reaches the pinata-purchase branch below.
                events.Add(SpecialEvent.UnlockPinata2);
                events.Remove(SpecialEvent.UnlockPinata);
                SaveObject.Get<Progress>().adGummy = true;
                GameHelper.SetAddGummySpawnTime();
                GameMaster.caller.Call("natureUnlockPinata");
                UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock pinatas title", "unlock pinatas card title", "unlock pinatas desc", "ui_icon_large_premium_piniatapack1");
                FPI.inst.ShowUnlockPopup();
            }

            else if (events.Contains(SpecialEvent.UnlockPinata2)) {
                events.Remove(SpecialEvent.UnlockPinata2);

                // The callback is set before the pinata flow begins, so finishing the pinata
                // re-enters this method after a WaitToDo delay of 10.
                FPI.inst.loto.finishPinataCallback = () => PuppetMaster.WaitToDo(DecideNextDebriefScreen, 10);
                FPI.inst.BeginPinataBought(false);
            }

            else if (events.Contains(SpecialEvent.Ad)) {
                events.Remove(SpecialEvent.Ad);

                // Which path runs depends on FPI's resetRiftDistance flag: the pinata prompt when
                // it is set, otherwise the "usePinata" call.
                if (FPI.inst.resetRiftDistance)
                    FPI.inst.ShowPinataAsk();
                else
                    GameMaster.caller.Call("usePinata");
            }

            else if (events.Contains(SpecialEvent.OpponentDefeated)) {
                events.Remove(SpecialEvent.OpponentDefeated);
                // The popup appears only the first time. If opponents are already available, the
                // event is dropped and the next event is checked right away.
                if (SaveObject.Get<Progress>().opponentsAvailable == false) {
                    SaveObject.Get<Progress>().opponentsAvailable = true;
                    FPI.inst.firstOpponentTuto = true;
                    FPI.ResetSelectionInShop();
                    GameMaster.caller.Call("natureOpponentDefeated");
                    UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock opponents title", "unlock opponents card title", "unlock opponents desc", "ui_icon_large_newopponent");
                    FPI.inst.ShowUnlockPopup();
                }
                else
                    DecideNextDebriefScreen();
            }

            else if (events.Contains(SpecialEvent.FirstRealOpponentDefeated)) {
                // Unlike the opponent branches, there is no already-unlocked check here, so this
                // popup shows every time the event is present.
                GameMaster.caller.Call("natureFirstRealOpponentDefeated");
                UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock bodybuilding title", "bb bodubuilding title", "unlock bodybuilding desc", "ui_icon_large_bb_bodybuilding");
                FPI.inst.ShowUnlockPopup();
                SaveObject.Get<Progress>().isBodyBuildingUnlocked = true;
                SaveObject.Get<Progress>().isBodyBuildingUnlockedNew = true;
                events.Remove(SpecialEvent.FirstRealOpponentDefeated);
            }

            else if (events.Contains(SpecialEvent.Opponent2Defeated)) {
                events.Remove(SpecialEvent.Opponent2Defeated);
                if (SaveObject.Get<Progress>().opponents3Available == false) {
                    SaveObject.Get<Progress>().opponents3Available = true;
                    GameMaster.caller.Call("natureOpponent2Defeated");
                    UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock opponents 3 title", "unlock opponents 3 card title", "unlock opponents 3 desc", "ui_icon_large_opponent_bunny");
                    FPI.inst.ShowUnlockPopup();
                }
                else
                    DecideNextDebriefScreen();
            }

            else if (events.Contains(SpecialEvent.Opponent3Defeated)) {
                events.Remove(SpecialEvent.Opponent3Defeated);
                if (SaveObject.Get<Progress>().opponents4Available == false) {
                    SaveObject.Get<Progress>().opponents4Available = true;
                    GameMaster.caller.Call("natureOpponent3Defeated");
                    UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock opponents 4 title", "unlock opponents 4 card title", "unlock opponents 4 desc", "ui_icon_large_opponent_wizard");
                    FPI.inst.ShowUnlockPopup();
                }
                else
                    DecideNextDebriefScreen();
            }

            else if (events.Contains(SpecialEvent.Opponent4Defeated)) {
                events.Remove(SpecialEvent.Opponent4Defeated);
                if (SaveObject.Get<Progress>().opponents5Available == false) {
                    SaveObject.Get<Progress>().opponents5Available = true;
                    GameMaster.caller.Call("natureOpponent4Defeated");
                    UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock opponents 5 title", "unlock opponents 5 card title", "unlock opponents 5 desc", "ui_icon_large_opponent_robot");
                    FPI.inst.ShowUnlockPopup();
                }
                else
                    DecideNextDebriefScreen();
            }

            else if (events.Contains(SpecialEvent.FirstPogoHit)) {
                GameMaster.caller.Call("natureFirstPogoHit");
                UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock barrel title", "sp lauching barrel title", "unlock barrel desc", "ui_icon_large_gummy_barrels");
                FPI.inst.ShowUnlockPopup();
                SaveObject.Get<Progress>().isBarrelUnlocked = true;
                SaveObject.Get<Progress>().isBarrelUnlockedNew = true;
                events.Remove(SpecialEvent.FirstPogoHit);
            }

            else if (events.Contains(SpecialEvent.FirstBarrelHit)) {
                GameMaster.caller.Call("natureFirstBarrelHit");
                UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock escalator title", "sp cop corruption title", "unlock escalator desc", "ui_icon_large_gummy_luchafans");
                FPI.inst.ShowUnlockPopup();
                SaveObject.Get<Progress>().isCorruptedCopsUnlocked = true;
                SaveObject.Get<Progress>().isCorruptedCopsUnlockedNew = true;
                events.Remove(SpecialEvent.FirstBarrelHit);
            }

            else if (events.Contains(SpecialEvent.FirstCorruptedCopHit)) {
                GameMaster.caller.Call("natureFirstCorruptedCopHit");
                UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock flappy title", "sp flappy title", "unlock flappy desc", "ui_icon_large_gummy_wizard");
                FPI.inst.ShowUnlockPopup();
                SaveObject.Get<Progress>().isFlappyUnlocked = true;
                SaveObject.Get<Progress>().isFlappyUnlockedNew = true;
                events.Remove(SpecialEvent.FirstCorruptedCopHit);
            }

            else if (events.Contains(SpecialEvent.FirstFlappyHit)) {
                GameMaster.caller.Call("natureFirstFlappyHit");
                UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock cactus title", "sp cactus title", "unlock cactus desc", "ui_icon_large_gummy_cactus");
                FPI.inst.ShowUnlockPopup();
                SaveObject.Get<Progress>().isCactusUnlocked = true;
                SaveObject.Get<Progress>().isCactusUnlockedNew = true;
                events.Remove(SpecialEvent.FirstFlappyHit);
            }

            else if (events.Contains(SpecialEvent.FirstCactusHit)) {
                GameMaster.caller.Call("natureFirstCactusHit");
                UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock worm title", "sp worm title", "unlock worm desc", "ui_icon_large_gummy_worm");
                FPI.inst.ShowUnlockPopup();
                SaveObject.Get<Progress>().isDrillUnlocked = true;
                SaveObject.Get<Progress>().isDrillUnlockedNew = true;
                events.Remove(SpecialEvent.FirstCactusHit);
            }

            else if (events.Contains(SpecialEvent.Pineapple)) {
                events.Remove(SpecialEvent.Pineapple);
                SaveObject.Get<Progress>().flashUnlocked = true;
                // Next sale delay is 60 times a whole number from 15 to 44 (Range's int form
                // excludes the maximum). A roll of 20 gives 1200.
                SaveObject.Get<Times>().nextSale = 60 * UnityEngine.Random.Range(15, 45); //15m <= x < 45m
                // Taken before ShowPineapple appends the character, so this equals the index the
                // new entry will occupy. With 3 characters it is 3, the slot "pineapple" lands in.
                SaveObject.Get<ConfigureStats>().currentChar = SaveObject.Get<Progress>().characters.Count;
                GameMaster.caller.Call("naturePineapple");
                ShowPineapple();
            }

            else if (events.Contains(SpecialEvent.CakeCarver)) {
                events.Remove(SpecialEvent.CakeCarver);
                SaveObject.Get<Progress>().isCakeCarverUnlocked = true;
                SaveObject.Get<Progress>().isCakeCarverUnlockedNew = true;
                GameMaster.caller.Call("natureCakeCarver");
                UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock cake carving title", "bb cake carver title", "unlock cake carving desc", "ui_icon_large_bb_cakeeater");
                FPI.inst.ShowUnlockPopup();
            }

            else if (events.Contains(SpecialEvent.Pollo)) {
                events.Remove(SpecialEvent.Pollo);
                SaveObject.Get<ConfigureStats>().currentChar = SaveObject.Get<Progress>().characters.Count;
                GameMaster.caller.Call("naturePollo");
                ShowPollo();
            }

            else if (events.Contains(SpecialEvent.ThirdDoorPassed)) {
                events.Remove(SpecialEvent.ThirdDoorPassed);
                SaveObject.Get<Progress>().consumablesAvailable = true;
                GameMaster.caller.Call("natureThirdDoorPassed");
                UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock consumables title", "unlock consumables card title", "unlock consumables desc", "ui_icon_large_consumables");
                FPI.inst.ShowUnlockPopup();
            }

            else if (events.Contains(SpecialEvent.UnlockCopControl)) {
                events.Remove(SpecialEvent.UnlockCopControl);
                SaveObject.Get<Progress>().isCopControlUnlocked = true;
                SaveObject.Get<Progress>().isCopControlUnlockedNew = true;
                GameMaster.caller.Call("natureUnlockCopControl");
                UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock cop control title", "bb police control title", "unlock cop control desc", "ui_icon_large_bb_policecontrol");
                FPI.inst.ShowUnlockPopup();
            }

            else if (events.Contains(SpecialEvent.UnlockLuckyGummy)) {
                events.Remove(SpecialEvent.UnlockLuckyGummy);
                SaveObject.Get<Progress>().isLuckyGummyUnlocked = true;
                SaveObject.Get<Progress>().isLuckyGummyUnlockedNew = true;
                GameMaster.caller.Call("natureUnlockLuckyGummy");
                UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock honey title", "sp honey title", "unlock honey desc", "ui_icon_large_gummy_honeypot");
                FPI.inst.ShowUnlockPopup();
            }

            else if (events.Contains(SpecialEvent.UnlockStrength)) {
                events.Remove(SpecialEvent.UnlockStrength);
                SaveObject.Get<Progress>().isStrengthUnlocked = true;
                SaveObject.Get<Progress>().isStrengthUnlockedNew = true;
                GameMaster.caller.Call("natureUnlockStrength");
                UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock strength title", "bb strength title", "unlock strength desc", "ui_icon_large_bb_doordestroyer");
                FPI.inst.ShowUnlockPopup();
            }

            else if (events.Contains(SpecialEvent.UnlockLuck)) {
                events.Remove(SpecialEvent.UnlockLuck);
                SaveObject.Get<Progress>().isLuckUnlocked = true;
                SaveObject.Get<Progress>().isLuckUnlockedNew = true;
                GameMaster.caller.Call("natureUnlockLuck");
                UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock luck title", "bb luck title", "unlock luck desc", "ui_icon_large_bb_luck");
                FPI.inst.ShowUnlockPopup();
            }

            else if (events.Contains(SpecialEvent.RewardChest)) {
                events.Remove(SpecialEvent.RewardChest);
                // These branches show nothing, so they recurse at once to reach the next event or
                // the final page.
                Debug.Log("REWARD CHEST!!!");
                DecideNextDebriefScreen();
            }

            else if (events.Contains(SpecialEvent.RewardPinata)) {
                events.Remove(SpecialEvent.RewardPinata);
                Debug.Log("REWARD PINATA!!!");
                DecideNextDebriefScreen();
            }

            else if (events.Contains(SpecialEvent.UnlockPepper)) {
                events.Remove(SpecialEvent.UnlockPepper);
                DecideNextDebriefScreen();
            }

            else if (events.Contains(SpecialEvent.NewChest)) {
                events.Remove(SpecialEvent.NewChest);
                DecideNextDebriefScreen();
            }

            else if (events.Contains(SpecialEvent.NewRift)) {
                SaveObject.Get<Progress>().newRift = true;
                // Each NewRift event adds exactly one recipe piece.
                SaveObject.Get<Progress>().recipePieces += 1;
                events.Remove(SpecialEvent.NewRift);
                UI.GetPage("sc_recipesPiecePopUp").Show(applyImmediately: false);
            }

            else if (events.Contains(SpecialEvent.FinishedGame)) {
                events.Remove(SpecialEvent.FinishedGame);
                FinishedGame();
            }

            else if (events.Contains(SpecialEvent.RatingFlowBeginning)) {
                events.Remove(SpecialEvent.RatingFlowBeginning);
                SaveObject.Get<Progress>().isRatingFlowUnlocked = true;
                UI.GetPage("pop_rateMe").Show(applyImmediately: false);
            }

            else if (MissionPicker2.showMissions) {
                MissionPicker2.showMissions = false;
                Master.caller.Call("ShowMissionStrips");
                UI.GetPage("sc_missionsInDebrief").Show(applyImmediately: false);
            }

            else
                UI.GetPage("sc_debrief").Show(applyImmediately: false);
        }
        catch (Exception e) {
            // Logs the exception and the current call stack, then falls back to sc_debrief.
            Debug.LogError("ERROR IN DEBRIEF: " + e + "\n\n" + Environment.StackTrace);
            UI.GetPage("sc_debrief").Show(applyImmediately: false);
        }
    }


    /// <summary>
    /// Shows the flash sale page, fills its two price labels and restarts the sale timers.
    /// </summary>
    void ShowSale()
    {
        AudioController.Play("BB3_SFX_Flash_Sale_Alert");
        UI.GetPage("sc_newSale").Show(applyImmediately: false);

        // Now setting it up dynamically, because of items with locked prices
        UI.GetPage("sc_newSale").GetComponent<GAF2PartsPopup>().myCard.GetComponentInChildren<ProxyForMoneyShop>(true).updateFlash(SaveObject.Get<Progress>().currentSale);

        tk2dTextMesh originalPrice = UI.Get("flashSaleOriginalPrice").GetComponent<tk2dTextMesh>();
        tk2dTextMesh rebatePrice = UI.Get("flashSaleRebatePrice").GetComponent<tk2dTextMesh>();
        TextMesh originalPriceDynamic = UI.Get("flashSaleOriginalPriceDynamic").GetComponent<TextMesh>();
        TextMesh rebatePriceDynamic = UI.Get("flashSaleRebatePriceDynamic").GetComponent<TextMesh>();

        // Both branches hide the fixed tk2d price fields. Only the dynamic TextMesh fields carry
        // text: real prices when the store has them, "??" otherwise.
        if (KongregateGameObject.instance.prices.ContainsKey(SaveObject.Get<Progress>().currentSale))
        {
            originalPrice.gameObject.SetActive(false);
            rebatePrice.gameObject.SetActive(false);
            originalPriceDynamic.text = KongregateGameObject.instance.prices[SaveObject.Get<Progress>().currentSale].ToString();
            // The discounted price comes from the sale item's myBuyFlash entry, not from the sale
            // id itself.
            rebatePriceDynamic.text = KongregateGameObject.instance.prices[BuyWithMoneyButton.buyWithMoneyItems[SaveObject.Get<Progress>().currentSale].myBuyFlash].ToString();
        }
        else
        {
            originalPrice.gameObject.SetActive(false);
            rebatePrice.gameObject.SetActive(false);
            originalPriceDynamic.text = "??";
            rebatePriceDynamic.text = "??";
        }

        // 60 times a whole number from 100 to 139. A roll of 120 gives 7200.
        SaveObject.Get<Times>().nextSale = 60 * UnityEngine.Random.Range(100, 140); //100m <= x < 140m
        SaveObject.Get<Times>().lastSaleFinishUpdate = SaveObject.Get<Times>().now;
        // 20 minutes in the same unit, counted from lastSaleFinishUpdate set on the line above.
        SaveObject.Get<Times>().saleFinish = 20 * 60; //20min
        // The save is skipped only while an OpponentDefeated event is pending and opponents are
        // not yet available.
        if (!GameMaster.playerStats.specialEvents.Contains(SpecialEvent.OpponentDefeated) || SaveObject.Get<Progress>().opponentsAvailable == true)
            SaveObject.Save();
    }

    private void FinishedGame()
    {
        GameHelper.instance.GameEndCutscene();
    }

    void ShowPollo()
    {
        // The character is appended here. The caller has already stored its index in currentChar.
        SaveObject.Get<Progress>().characters.Add("pollo");
        // The mission counter is set directly: 2 after Pollo here, 1 after Pineapple below.
        MissionMaster2.Set("numLaunchador", 2);
        UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock luchador title", "unlock luchador pollo card title", "unlock luchador pollo desc", "ui_icon_large_bb_pollo");
    }

    void ShowPineapple()
    {
        SaveObject.Get<Progress>().characters.Add("pineapple");
        MissionMaster2.Set("numLaunchador", 1);
        UI.Get<UIBBPopup>("pop_forDebrief").Show("unlock luchador title", "unlock luchador pineapple card title", "unlock luchador pineapple desc", "ui_icon_large_bb_pineapple");
    }

    public void ShowAdFromGummy()
    {
        // Blocks UI input and restores it after a WaitToDo delay of 15.
        UIControl.canControl = false;
        PuppetMaster.WaitToDo(() => UIControl.canControl = true, 15);

        // All three outcome callbacks are assigned before ShowAd starts, so each result has a
        // handler.
        FPI.inst.afterAdCallback0 = () => FPI.inst.ShowPinata2();
        FPI.inst.afterAdUnavailable = () => FPI.inst.NoPinata();
        FPI.inst.afterAdCallbackFailed0 = () => FPI.inst.AdFailed();

        FPI.inst.ShowAd();
        SaveObject.Get<KongStats>().adsWatchedGummy += 1;

        // When the pinata reward finishes, the event chain resumes with the next pending event.
        FPI.inst.loto.finishPinataCallback = DecideNextDebriefScreen;
    }

    internal void ShowDebrief()
    {
        // Arms the one-time missions page that DecideNextDebriefScreen checks after all special
        // events.
        MissionPicker2.showMissions = MissionPicker2.hasMission;

        // Starts the event chain. The cash reveal begins later, in OnShowDebrief.
        DecideNextDebriefScreen();
    }

    internal void OnShowDebrief()
    {
        // Must be reset before the walk, or NextDebrief would resume past entries left over from
        // the previous debrief.
        debriefStep = 0;

        ShowDebriefStep1();
        // Lowers the ad timer by 20 every time the debrief is shown.
        SaveObject.Get<Times>().adTime -= 20f;

        // During the first-opponent tutorial, a pointer is placed on the shop button and every
        // other button is disabled.
        if (FPI.inst.firstOpponentTuto) {
            FPI.pointer = Puppet.instantiate("pointer");
            UI.PointTo("bt_GoToShopInDebrief", FPI.pointer);
            UIButton.DisableAllBut("bt_GoToShopInDebrief");
        }
    }

    /// <summary>
    /// Prepares the screen: music, the hud slide, flags and initial texts. It then runs the rest of
    /// the setup synchronously through Step12, 13 and 14.
    /// </summary>
    void ShowDebriefStep1()
    {
        if (GameHelper.instance.portalLoop != null)
            GameHelper.instance.portalLoop.FadeOut(0.5f);

        AudioController.PlayMusic("BB3 - Debrief", 1f, 0f, 0f).FadeIn(0.5f);

        // Resets the pop pitch so each debrief's coin pops start from the same tone.
        tonality = 0.6f;

        UI.GetPage("hud_lengthThisRun").transform.DOMoveX(-482.2574f, 0.50f).SetEase(Ease.InOutSine);

        InDebrief = true;
        // Clears any fast-forward left from a previous FinishDebrief.
        fastForward = false;

        UI.Get<tk2dTextMesh>("pickpocketMultiplier").text = MainChar.instance.pickpocket.ToString();
        UI.Get<tk2dTextMesh>("fieldTotalMultiplier").text = "0";

        ShowDebriefStep12();
    }

    void ShowDebriefStep12()
    {
        // Worked example: pickpocket 1.5, doubleMoney off and bg on gives 1.5, 1.5 and 3. With
        // killMoney 1000, the payout is 3000.
        float totalMultiplier = MainChar.instance.pickpocket;

        multiplierStep1 = totalMultiplier;

        if (GameMaster.playerStats.doubleMoney) 
            totalMultiplier *= 2f;

        multiplierStep2 = totalMultiplier;

        if (SaveObject.Get<KongStats>().bg) 
            totalMultiplier *= 2f;

        multiplierStep3 = totalMultiplier;

        // The cast truncates toward zero, so 1000 × 1.25 gives 1250 and 333 × 1.5 gives 499.
        long totalCompiledCashThisRun = (long)(GameMaster.playerStats.killMoney * totalMultiplier);
        
        ShowDebriefStep13(totalCompiledCashThisRun);
    }

    void ShowDebriefStep13(long totalCompiledCashThisRun)
    {
        UI.Get<tk2dTextMesh>("fieldCashThisRun").text = UI.spacify(GameMaster.playerStats.killMoney);
        UI.Get<tk2dTextMesh>("fieldTotalCashThisRun").text = UI.spacify(0);

        shownAmount = 0;

        // Shows the balance before this run's payout. ScrollEnd later writes the updated balance.
        UI.Get<tk2dTextMesh>("fieldTotalCash").text = UI.spacify(SaveObject.Get<Progress>().golds);

        // The payout is credited here, before any animation. Fast-forwarding or skipping the
        // reveal therefore never changes the amount earned.
        SaveObject.Get<Progress>().golds += totalCompiledCashThisRun;
        SaveObject.Get<KongStats>().earn += totalCompiledCashThisRun;

        ShowDebriefStep14();
    }

    void ShowDebriefStep14()
    {
        UI.Get("fieldTotalCash").gameObject.SetActive(true);
        UI.Get("TotalCashThisRun").gameObject.SetActive(true);

        // Hidden at once and shown again only in ScrollEnd, so buttons stay unavailable until a
        // scroll finishes.
        UI.GetPage("allButtons").Hide(applyImmediately: true);

        UI.Get("startingCashField").gameObject.SetActive(true);

        // The rift level row is visible only while the portal is open. Its text is set in either
        // case.
        if (SaveObject.Get<Progress>().portalOpen)
            UI.Get("riftLevel").gameObject.SetActive(true);
        else
            UI.Get("riftLevel").gameObject.SetActive(false);

        UI.Get<tk2dTextMesh>("fieldRiftLevel").text = SaveObject.Get<Progress>().rift.ToString();

        // After a WaitToDo delay of 20, the scenario walk begins from debriefStep 0.
        PuppetMaster.WaitToDo(ShowDebriefStep1Finish, 20);
    }

    void ShowDebriefStep1Finish()
    {
        NextDebrief();
    }

    /// <summary>
    /// Calls entries from debriefStep until one returns true or none remain. From step 0,
    /// NewHiDistance returns false and ShowDebriefShowPickpocket returns true, leaving debriefStep
    /// at 2. A later call tries DoublePerma, then HighScore, which returns false, leaving
    /// debriefStep at 4 and clearing InDebrief.
    /// </summary>
    void NextDebrief()
    {
        while (debriefStep < debriefScenario.Length && !debriefScenario[debriefStep++]())
        { }

        // Reached after the last entry has been called, whatever that entry returned.
        if (debriefStep >= debriefScenario.Length) 
            InDebrief = false;
    }


    /// <summary>
    /// Schedules the pickpocket reveal, or runs it at once when fast-forwarding. The timed-double
    /// check runs right away either way; its return value is ignored.
    /// </summary>
    bool ShowDebriefShowPickpocket()
    {
        if (!fastForward) 
            PuppetMaster.WaitToDo(ShowDebriefShowPickpocket2, 30);
        else
            ShowDebriefShowPickpocket2();

        ShowDebriefShowDoubleTimed();

        return true;
    }

    /// <summary>
    /// Animates the counter from its current shownAmount to amount. With killMoney 1000 and
    /// multipliers 1.5, 3 and 6, successive scrolls go 0→1500→3000→6000.
    /// </summary>
    void ScrollToAmount(long amount)
    {
        if (twe1 != null) 
            twe1.Kill();

        if (twe2 != null)
            twe2.Kill();

        // Tweens the double shownAmount over 1.5 seconds. Displays cast it to long.
        twe1 = DOTween.To(() => shownAmount, x => shownAmount = x, amount, 1.5f);
        updateTime = 3;
        // Runs 0.02 seconds longer than twe1. Its update ticks drive the pops, and on completion
        // ScrollEnd writes the exact final amount.
        twe2 = DOTween.To(() => updateTime, x => updateTime = x, 20, 1.52f).SetEase(Ease.Linear)
                    .OnUpdate(UpdateScroll).OnComplete(() => ScrollEnd(amount));

        // Completing both tweens ends them at their target values instead of letting them run.
        if (fastForward) {
            twe1.Complete();
            twe2.Complete();
        }
    }

    /// <summary>
    /// Final state after a scroll: the exact amount, the updated total balance and the buttons
    /// shown again.
    /// </summary>
    void ScrollEnd(long amount)
    {
        UI.Get("fieldTotalCash").gameObject.SetActive(true);
        BumpPop(UI.Get("fieldTotalCash").transform);

        UI.Get<tk2dTextMesh>("fieldTotalCashThisRun").text = UI.spacify(amount);
        UI.Get<tk2dTextMesh>("fieldTotalCash").text = UI.spacify(SaveObject.Get<Progress>().golds);

        UI.GetPage("allButtons").Show(applyImmediately: false);

        SoundPopCash();
    }

    /// <summary>
    /// Each pop raises the pitch by 0.02: the first pop of a debrief plays at 0.62 and the tenth at
    /// 0.80.
    /// </summary>
    void SoundPopCash()
    {
        tonality += 0.02f;

        cashPopAud = AudioController.Play("BB3_SFX_Coins_Total_Pop_Up_Sound");

        // The pitch is set only if Play returned an audio object.
        if (cashPopAud)
            cashPopAud.pitch = tonality;
    }

    /// <summary>
    /// Counts tween updates. As updateTime grows from 3 to 20, pops go from every third update to
    /// about every twentieth.
    /// </summary>
    void UpdateScroll()
    {
        if (++curUpdateTime >= updateTime)
            PopScroll();
    }

    void PopScroll()
    {
        SoundPopCash();

        curUpdateTime = 0;

        UI.Get<tk2dTextMesh>("fieldTotalCashThisRun").text = UI.spacify((long)shownAmount);
        // Enlarges the text to 1.25, and twe3 shrinks it back to 1 over 0.2 seconds. Any earlier
        // twe3 is killed first so the scales do not overlap.
        UI.Get<tk2dTextMesh>("fieldTotalCashThisRun").transform.localScale = new Vector3(1.25f, 1.25f, 1f);
        if (twe3 != null)
            twe3.Kill();

        twe3 = UI.Get<tk2dTextMesh>("fieldTotalCashThisRun").transform.DOScale(1, 0.2f).SetEase(Ease.OutQuad);
    }

    void ShowDebriefShowPickpocket2()
    {
        // ShowDebriefShowCashThisRun2 already calls NextDebrief, so this method advances the
        // scenario twice: once there and once at its end.
        ShowDebriefShowCashThisRun2();

        UI.Get<UIDebriefCard>("pickpocketCard").Show();

        UI.Get<tk2dTextMesh>("fieldTotalMultiplier").text = multiplierStep1.ToString();
        BumpPop(UI.Get<tk2dTextMesh>("fieldTotalMultiplier").transform);

        // Uses multiplierStep1 only. Doubles are revealed by their own steps, each scrolling on
        // from this amount.
        ScrollToAmount((long)(GameMaster.playerStats.killMoney * multiplierStep1));

        NextDebrief();
    }

    void BumpPop(Transform item)
    {
        // Pops the item to 1.75 scale and eases it back to 1 over 0.2 seconds. This tween is not
        // tracked, so repeated bumps are not killed.
        item.localScale = new Vector3(1.75f, 1.75f, 1f);
        item.DOScale(1, 0.2f).SetEase(Ease.OutQuad);
    }

    /// <summary>
    /// Runs only when the timed double applies. It hands off through "callPaypals" and does not
    /// advance the scenario itself.
    /// </summary>
    bool ShowDebriefShowDoubleTimed()
    {
        if (!GameMaster.playerStats.doubleMoney)
            return false;
            
        Master.caller.Call("callPaypals");
        return true;
    }
    
    /// <summary>
    /// Public continuation of the timed-double reveal. It shows the card, scrolls to the step-2
    /// amount and advances the scenario.
    /// </summary>
    public void ShowDebriefShowDoubleTimed2()
    {
        UI.Get<UIDebriefCard>("timedDoubleCard").Show();

        UI.Get<tk2dTextMesh>("fieldTotalMultiplier").text = multiplierStep2.ToString();
        BumpPop(UI.Get<tk2dTextMesh>("fieldTotalMultiplier").transform);

        ScrollToAmount((long)(GameMaster.playerStats.killMoney * multiplierStep2));
        NextDebrief();
    }

    /// <summary>
    /// Skipped, returning false, when the permanent double is off, so NextDebrief moves straight to
    /// the next entry.
    /// </summary>
    bool ShowDebriefShowDoublePerma()
    {
        if (!SaveObject.Get<KongStats>().bg)
            return false;

        if (!fastForward)
            PuppetMaster.WaitToDo(ShowDebriefShowDoublePerma2, 60);
        else
            ShowDebriefShowDoublePerma2();

        return true;
    }

    void ShowDebriefShowDoublePerma2()
    {
        UI.Get<UIDebriefCard>("permaDoubleCard").Show();

        UI.Get<tk2dTextMesh>("fieldTotalMultiplier").text = multiplierStep3.ToString();
        BumpPop(UI.Get<tk2dTextMesh>("fieldTotalMultiplier").transform);

        ScrollToAmount((long)(GameMaster.playerStats.killMoney * multiplierStep3));
        NextDebrief();
    }

    /// <summary>
    /// Same delay-or-immediate pattern as the steps above, with a WaitToDo delay of 60.
    /// </summary>
    bool ShowDebriefShowCashThisRun()
    {
        if (!fastForward)
            PuppetMaster.WaitToDo(ShowDebriefShowCashThisRun2, 60);
        else
            ShowDebriefShowCashThisRun2();

        return true;
    }

    void ShowDebriefShowCashThisRun2()
    {
        UI.Get("TotalCashThisRun").gameObject.SetActive(true);
        NextDebrief();
    }

    /// <summary>
    /// Same pattern with a delay of 20. Its second half only advances the scenario.
    /// </summary>
    bool ShowDebriefShowDistance()
    {
        if (!fastForward)
            PuppetMaster.WaitToDo(ShowDebriefShowDistance2, 20);
        else
            ShowDebriefShowDistance2();

        return true;
    }

    void ShowDebriefShowDistance2()
    {
        NextDebrief();
    }

    /// <summary>
    /// Saves unless the first-opponent tutorial is active. It always returns false, so it never
    /// pauses the walk.
    /// </summary>
    bool ShowDebriefShowHighScore()
    {
        if (!FPI.inst.firstOpponentTuto)
            SaveObject.Save();
            
        return false;
    }


    /// <summary>
    /// Submits the best distance for the current mode, then may queue the record display. It always
    /// returns false, so NextDebrief continues to the next entry at once.
    /// </summary>
    internal bool NewHiDistance()
    {
        if (GameHelper.instance.riftLevel > 0) {
            // The stored distance is scaled by 0.01 and truncated: 123456 is submitted as 1234.
            KongregateAPI.GetAPI().Stats.Submit("maxdistance", (long)((float)SaveObject.Get<Progress>().bestDistanceRift * 0.01f));
            // The leaderboard report is attempted only when a local user exists and is
            // authenticated. The stat submit above runs either way.
            if (Social.localUser != null && Social.localUser.authenticated)
            {
                Social.ReportScore((long)((float)SaveObject.Get<Progress>().bestDistanceRift * 0.01f), FPI.inst.androidLeaderboardDictionairy["leaderboard_01"], (bool success) => {
                    Debug.Log("Successfully submitted Rift highscore");
                });
            }
        }
        else
        {
            KongregateAPI.GetAPI().Stats.Submit("maxdistance", (long)((float)SaveObject.Get<Progress>().bestDistance * 0.01f));
            if (Social.localUser != null && Social.localUser.authenticated)
            {
                Social.ReportScore((long)((float)SaveObject.Get<Progress>().bestDistance * 0.01f), FPI.inst.androidLeaderboardDictionairy["leaderboard_01"], (bool success) => {
                    Debug.Log("Successfully submitted Story highscore");
                });
            }
        }

        // The record marker is shown only when willShowBestDist is set and the character is not in
        // the rift.
        if (!willShowBestDist || MainChar.instance.inRift) return false;
        PuppetMaster.WaitToDo(HiDistance2, 0);

        return false;
    }

    void HiDistance2()
    {
        // Any existing best-distance marker is destroyed before a new one is created.
        if (bestDistanceSymb != null)
            MainChar.instance.DestroyBestDist();
 
        // Spawned 800 units above and 100 units in front of the character on z, then parented to
        // the level container.
        GameObject go = Puppet.instantiate("Backgrounds/HiDistanceField",
            MainChar.instance.transform.position + new Vector3(0f, 800f, -100f));
        go.transform.parent = GameHelper.instance.levelContainer;
        go.GetComponent<HiDistance>().ShowNewRecord();
    }
    

    /// <summary>
    /// Skips ahead. Pending scenario entries run their second halves immediately, and any running
    /// scroll jumps to its end.
    /// </summary>
    internal void FinishDebrief()
    {
        fastForward = true;
        NextDebrief();

        if (twe1 != null)
            twe1.Complete();

        if (twe2 != null)
            twe2.Complete();
    }
}
