// The first scene: the scheduler, the services, the audio loader and the UI root with FPI, its pages, items and
// buttons, found by the game's code by name. Positions are world units of the UI camera (1920x1080 around 0,0).
using System;
using GAF.Core;
using I2.Loc;
using UnityEngine;

public static partial class BootScene
{
    static GameObject ui;

    public static void Make()
    {
        // The scheduler wakes first, as the game's script order wants.
        GameObject master = Build.Obj("PuppetMaster", (Transform)null, typeof(PuppetMaster));
        Build.Obj("KongregateGameObject", (Transform)null, typeof(KongregateGameObject));
        Build.Prefab("AudioController", null, typeof(AudioController));
        Build.Obj("LoadAudioController", (Transform)null, typeof(LoadAudioController));

        // The UI root: nothing in the code keeps it across scene loads, so it sits under the scheduler's object,
        // which is kept. Its scripts wake once the scene is built, in the order they were made (so a page's fill
        // wakes before the page hides itself).
        ui = Build.Obj("UI", master);
        UI root = ui.AddComponent<UI>();
        root.functions = ui.AddComponent<FPI>();
        GameObject cam = Build.Obj("UICamera", ui, typeof(Camera), typeof(tk2dCamera));
        cam.transform.localPosition = new Vector3(0f, 0f, -100f);
        cam.GetComponent<Camera>().orthographic = true;

        Page<Transition>("Transition", null);
        Page("FocusLost", null);
        // Escape's prompt is a pack the UI loads when it is first shown (FPI.StartMinimize), as the title is: its
        // scripts then run after the title's, so its buttons' tap is not the title's start too. The back key closes it.
        Build.Prefab("pop_minimizeMe", p =>
        {
            Btn("bt_yesQuit", p, "Minimize", 4, 10);
            Btn("bt_noQuit", p, "HideMe", 5, 10);
            Page(p, null);
            p.AddComponent<UIReactionReturn>().function = "HideMe";
        }, typeof(UIPack), typeof(UIControl));

        TitleScreen();
        Comics();
        HubAndShop();
        Settings();
        Hud();
        DebriefPages();
        MoneyShop();

        Chest();
        SecondChest();
        ServicesAndDevTools();
        Missions();
        PortalAndRecipes();
        RingHud();
        Pinatas();
        // Last: it gives each text carrying a term built before it its dynamic-font fallback.
        SettingsBackAndTexts();
        ApplicationFocus();
    }

    // The player tells the scripts that the app has the focus once it is up (OnApplicationFocus); the ads' rewards
    // wait for it (FPI.afterAdCallback, KongregateGameObject.focused).
    static void ApplicationFocus()
    {
        GameObject.Find("KongregateGameObject").SendMessage("OnApplicationFocus", true, SendMessageOptions.DontRequireReceiver);
    }

    // ---- title and comics ----

    // The title page is destroyed when hidden (FPI.OnHideTitleScreen), so it is a pack the UI loads from Resources
    // each time FPI.GotoTitleScreen shows it.
    static void TitleScreen()
    {
        Build.Prefab("sc_titleScreen", p =>
        {
            Item("text_to_play", p, typeof(tk2dTextMesh), typeof(Localize));
            Build.Button("bt_titleStart", p, "TitleScreenStart", Vector2.zero, new Vector2(1920f, 1080f));
            Hook(Page(p, "main"), "OnShowTitleScreen", "OnHideTitleScreen");
        }, typeof(UIPack), typeof(UIControl));
    }

    static void Comics()
    {
        Page("comicStrip_begin1", "comicStrips", p => Btn("bt_comicNext1", p, "showComicStripBegin2", 11, 11));
        Page("comicStrip_begin2", "comicStrips", p => Btn("bt_comicNext2", p, "showComicStripBegin3", 11, 10));
        Page("comicStrip_begin3", "comicStrips", p => Btn("bt_comicPlay", p, "PlayGame", 11, 9));
        Page("comicStrip_end1", "comicStrips", p => Btn("bt_comicEndNext", p, "showComicStripEnd2", 11, 8));
        Page("comicStrip_end2", "comicStrips", p => Btn("bt_comicEndDone", p, "endComicEnd", 11, 7));
    }

    // ---- hub and shop ----

    static void HubAndShop()
    {
        Page("sc_mainBG", "mainBG", p =>
        {
            Item("money", p, typeof(tk2dTextMesh), typeof(ShopMoneyField));
            Btn("bt_settings", p, "ShowSettings", 11, 0);
        });
        // The hub's buttons answer through a control too (on its child "buttons"), so that a popup with one over it
        // (the chest's) holds them; the timed pinata's, which must answer while unavailable, is outside it.
        Hook(Page("sc_hub", "main", p =>
        {
            Item("showChestPoster", p);
            Item("noChestPoster", p);
            Item("showRecipePoster", p);
            Item("noRecipePoster", p);
            Item("numRecipesInMain", p, typeof(tk2dTextMesh));
            Badge(Btn("bt_hubToShop", Build.Obj("buttons", p, typeof(UIControl)), "GotoShopFromHub", 10, 12).gameObject, "");
        }, typeof(UIReactionSlideHome)), "OnShowHub", "");
        // The shop's buttons answer through its control (UIControl), which takes input only once the page has been
        // up a moment and no transition holds the controls (UIControl.canControl): FPI.ResetSelectionInShop selects
        // "launch" while the debrief shows the shop for an instant, and that must not start a run.
        Hook(Page("sc_shop", "main", p =>
        {
            Btn("launch", p, "PlayGame", 11, 12);
            Badge(Btn("tabMainchar", p, "ShowShopMain", 1, 1).gameObject, "mainShop");
            // The tabs the code unlocks: the opponents' shows once the first knockout sets opponentsAvailable, the
            // consumables' is parked off the view until the third door is passed (consumablesAvailable).
            GameObject opponents = Build.Obj("opponentsTab", p);
            Badge(Btn("tabOpponent", opponents, "ShowTabOpponents", 2, 1).gameObject, "opponentShop");
            opponents.AddComponent<HideIfNotYetUnlocked>().availableVariable = "opponentsAvailable";
            Btn("tabConsumables", Build.Obj("consumablesTab", p, typeof(ShowConsumButtonMaybe)), "ShowTabConsumables", 3, 1);
            Btn("bt_shopToHub", p, "GotoMainScreen", 0, 12);
            Item("doubleMoneyText", p, typeof(tk2dTextMesh));
            Item("tacoText", p, typeof(tk2dTextMesh));
            Item("bombText", p, typeof(tk2dTextMesh));
            Item("rocketText", p, typeof(tk2dTextMesh));
            Item("KeyText1", ChestBlock(p), typeof(tk2dTextMesh));
            Item("numRecipesInMain1", p, typeof(tk2dTextMesh));
            Item("recipeSection", p);
            Item("recipeSectionLocked", p);
            ShopSections(p);
        }, typeof(UIControl)), "OnShowShop", "OnHideShop");
        // Holds the recipe count the hub and shop refresh (FPI.UpdateRecipeNumber).
        Hook(Page("sc_recipes", null, p => Item("nbPieces", p, typeof(tk2dTextMesh)), typeof(UIControl)), "OnRecipesOpen", "");
    }

    // A shop button (a UIButton subclass with its part script), in the grid cell col,row as Btn places them.
    static GameObject ShopButton<TButton, TScript>(string name, GameObject parent, int col, int row)
        where TButton : UIButton where TScript : ShopItemPart
    {
        GameObject go = Btn<TButton>(name, parent, "", col, row).gameObject;
        go.AddComponent<TScript>();
        return go;
    }

    // The shop's key and chest block, which ShowChestButtonMaybe parks out of sight until the first chest level.
    static GameObject ChestBlock(GameObject shop)
    {
        GameObject maybe = Build.Obj("chestBlock", shop);
        GameObject block = Build.Obj("keysAndChest", maybe);
        maybe.AddComponent<ShowChestButtonMaybe>();
        return block;
    }

    // ---- settings (FPI.Start reads its buttons) ----

    static readonly string[] languages = { "English", "French", "Italian (Italy)", "Portuguese (Brazil)", "Spanish (Castilian)",
        "German (Germany)", "Russian", "Japanese", "Korean", "Chinese (Traditional)", "Chinese (Simplified)" };

    static void Settings()
    {
        // Its buttons answer through its control, so that a popup over it (the rating flow's) holds them.
        Hook(Page("sc_settings", null, p =>
        {
            Slider("SFXSlider", p, "OnSFXSliderUpdated", new Vector2(-640f, 240f));
            Slider("BGMSlider", p, "OnBGMSliderUpdated", new Vector2(-640f, 160f));
            UIButton push = Btn("bt_pushNoti", p, "TooglePushNotifications", 6, 3);
            Build.Obj("shader", push.gameObject, typeof(MeshRenderer));
            Btn("bt_Restart", p, "ResetGameMaybePopup", 6, 4);
            Btn("bt_credits", p, "CreditPopup", 7, 5);
            Btn("bt_restorePurchases", p, "RestorePurchases", 8, 5);
            Btn("bt_support", p, "SupportEmailUs", 8, 6);
            Btn("bt_closeSettings", p, "HideMe", 10, 0);
            for (int i = 0; i < languages.Length; i++)
                Btn("btChangeLanguage" + languages[i], p, "ChangeLanguage", i, 2).group = "languages";
        }, typeof(UIControl)), "OnShowSettings", "");
        Page("sc_reallyReset", null, p =>
        {
            Btn("bt_yesReset", p, "ResetGame", 4, 9);
            Btn("bt_noReset", p, "HideMe", 5, 9);
        }, typeof(UIControl));
        Page("sc_credits", null, p => Btn("bt_closeCredits", p, "HideMe", 9, 0), typeof(UIControl));
    }

    // A slider: the track's ends (point0, point1), its peg and its fill.
    static void Slider(string name, GameObject parent, string function, Vector2 at)
    {
        GameObject go = Build.Obj(name, parent);
        go.layer = LayerMask.NameToLayer("UI");
        go.transform.localPosition = new Vector3(at.x, at.y, 0f);
        go.AddComponent<BoxCollider2D>().size = new Vector2(300f, 60f);
        GameObject p0 = Build.Obj("point0", go);
        p0.transform.localPosition = new Vector3(-150f, 0f, 0f);
        GameObject p1 = Build.Obj("point1", go);
        p1.transform.localPosition = new Vector3(150f, 0f, 0f);
        GameObject peg = Build.Obj("peg", go);
        GameObject fill = Build.Obj("fill", go, typeof(tk2dClippedSprite));
        UISlider s = go.AddComponent<UISlider>();
        s.function = function;
        s.point0 = p0.transform;
        s.point1 = p1.transform;
        s.peg = peg.transform;
        s.fill = fill.GetComponent<tk2dClippedSprite>();
    }

    // ---- the HUD of a run ----

    static void Hud()
    {
        // "hud": shown from the launch on.
        Page("hud_pucks", "hud", p =>
        {
            Build.Obj("highest", p).transform.localPosition = new Vector3(0f, 200f, 0f);
            Build.Obj("lowest", p).transform.localPosition = new Vector3(0f, -200f, 0f);
            Build.Obj("whiteFlashMe", p, typeof(tk2dSprite));
            PucksCollection pucks = p.GetComponent<PucksCollection>();
            pucks.puckPrefab = Puck("hud_pucks/puck", false);
            pucks.puckPrefab2 = Puck("hud_pucks/puckFajita", true);
            pucks.pucks = new Puck[0];
            pucks.total = 1f;
            pucks.valPerPuck = 1f;
            pucks.highest = p.transform.FindChild("highest");
            pucks.lowest = p.transform.FindChild("lowest");
        }, typeof(PucksCollection));
        Page("hud_currentSpeed", "hud", p => Build.Text("max", p), typeof(tk2dTextMesh), typeof(Speedometer));
        Page("hud_lengthThisRun", "hud", p =>
        {
            Build.Obj("leftPeg", p).transform.localPosition = new Vector3(-400f, 0f, 0f);
            Build.Obj("rightPeg", p).transform.localPosition = new Vector3(400f, 0f, 0f);
        }, typeof(DistanceLine));
        Page("hud_cashThisRun", "hud", p =>
        {
            Item("fieldRiftLevelHud", p, typeof(tk2dTextMesh));
            // The double money's time left, beside the run's cash.
            Build.Obj("doubleMoneyTimeLeft", p, typeof(tk2dTextMesh), typeof(ShowDoubleMoneyTimeLeft));
        }, typeof(tk2dTextMesh));
        // The pegs of the distance line (DistanceLine.AddPeg), by Resources path.
        Build.Prefab("Peg", null);
        Build.Prefab("PegHiDistance", null);
        Build.Prefab("PegCharacter", p => Build.Obj("char", p, typeof(tk2dSprite)));
        foreach (string nature in new[] { "UnlockPinata", "NewCharPineapple", "UnlockLuck", "UnlockCopControl", "UnlockStrength",
            "RatingFlowBeginning", "NewCharPollo", "ThirdDoorPassed", "UnlockLuckyGummy" })
            Build.Prefab("Peg" + nature, p => Build.Obj("hide", p, typeof(tk2dSprite)));
        // Where the stars of the run gather (NotificationStar), outside any page.
        Item("starTray", ui, typeof(CenterMe));

        // "pauseHud": the pause button, from the ring on.
        Page("hud_pause", "pauseHud", p =>
        {
            Btn("bt_pause", p, "TogglePause", 0, 0);
            MissionIcons(p);
        });
        // The pause menu: a main page, so leaving the run for the shop (sc_shop) or restarting it (BeginSession hides
        // the group) closes it. Its buttons answer through its control, so that the settings over it hold them.
        Page("sc_pause", "main", p =>
        {
            Btn("bt_resume", p, "ResumeGame", 5, 4);
            Btn("bt_restartFromPause", p, "RestartGameFromPause", 5, 5);
            Btn("bt_shopFromPause", p, "GotoShopFromPause", 5, 6);
            Btn("bt_settingsFromPause", p, "ShowSettings", 5, 7);
            MissionStrips(p);
        }, typeof(UIControl));

        // The ring's life bars: GameHelper.LoadOpponent fills them as the session starts, while the battle group
        // is still hidden, and a hidden page's parts are not found (GetComponentInChildren), so they are outside it.
        GameObject bars = Build.Obj("battleBars", ui);
        Meter(Item("opponentHealth", bars));
        Meter(Item("myHealth", bars));
        // "battleGroup": the ring's names and portraits, until the run is under way.
        Page("battleHud", "battleGroup", p =>
        {
            Item("opponentName", p, typeof(tk2dTextMesh), typeof(Localize));
            Item("opponents", p, typeof(DisplayItems)).GetComponent<DisplayItems>().sprites = new tk2dSprite[0];
            Item("allyName", p, typeof(tk2dTextMesh), typeof(Localize));
            DisplayItems allies = Item("allies", p, typeof(DisplayItems)).GetComponent<DisplayItems>();
            allies.sprites = new tk2dSprite[0];
            allies.isAllies = true;
        });
        Page("bossHealth", null, p =>
        {
            GameObject content = Build.Obj("content", p);
            Meter(content);
            Item("bossName", content, typeof(tk2dTextMesh), typeof(Localize));
        });

        // Flashes, pointers and the run's popups.
        foreach (string name in new[] { "RedFlash", "WhiteFade", "WhiteFlash", "WhiteFlash2", "SlidePointer", "hud_debriefCash" })
            Page(name, null);
        Hook(Page("pop_tutoStomp", null), "BeginStompListenForPopup", "");
        string[] tutos = { "Barrel", "Cactus", "Flappy", "Pollo", "PunchGlove", "Worm" };
        for (int i = 0; i < tutos.Length; i++)
        {
            string tuto = tutos[i];
            int col = 2 + i;
            Page("pop_tuto" + tuto, null, p => Btn("bt_okTuto" + tuto, p, "HideMe", col, 8));
        }
    }

    // A life bar: meter/fill and meter/fill2, clipped to the health left.
    static void Meter(GameObject parent)
    {
        GameObject meter = Build.Obj("meter", parent);
        Build.Obj("fill", meter, typeof(tk2dClippedSprite));
        Build.Obj("fill2", meter, typeof(tk2dClippedSprite));
    }

    // A piece of the stomp meter (PucksCollection): the fill, clipped to the value, over its background.
    static GameObject Puck(string path, bool fajita)
    {
        return Build.Prefab(path, p =>
        {
            Build.Obj("fill", p, typeof(tk2dClippedSprite));
            Build.Obj("fillBehind", p, typeof(tk2dSprite));
            p.GetComponent<StompPuck>().isFajita = fajita;
        }, typeof(MeshRenderer), typeof(StompPuck));
    }

    // ---- the debrief ----

    static void DebriefPages()
    {
        Hook(Page("sc_debrief", "debrief", p =>
        {
            Item("fieldCashThisRun", p, typeof(tk2dTextMesh)).transform.localPosition = new Vector3(0f, 300f, 0f);
            Item("pickpocketMultiplier", p, typeof(tk2dTextMesh));
            Item("fieldTotalMultiplier", p, typeof(tk2dTextMesh));
            Item("fieldTotalCashThisRun", Item("TotalCashThisRun", p), typeof(tk2dTextMesh));
            Item("fieldTotalCash", Item("startingCashField", p), typeof(tk2dTextMesh));
            Item("fieldRiftLevel", Item("riftLevel", p), typeof(tk2dTextMesh));
            // Skips the tally's animation.
            Btn("bt_fastForwardDebrief", p, "FastForwardDebrief", 9, 8);
            foreach (string card in new[] { "pickpocketCard", "timedDoubleCard", "permaDoubleCard" })
                PageIn<UIDebriefCard>(card, p, null);
            PageIn<UIPage>("allButtons", p, null, b =>
            {
                Btn("bt_GoToShopInDebrief", b, "GotoShopFromGameplayInDebrief", 9, 12);
                Btn("bt_restartInDebrief", b, "RestartGameInDebrief", 8, 12);
                Btn("bt_hiScoresInDebrief", b, "ShowHiScoresInDebrief", 7, 12);
            });
        }, typeof(UIControl)), "OnShowDebrief", "");

        // The screens of the debrief (Debrief.DecideNextDebriefScreen shows one at a time) are one group, so each
        // one shown closes the one before.
        // The missions screen: its Continue hides it, and hiding it goes on to the next debrief screen.
        UIPage missions = Page("sc_missionsInDebrief", "debrief", p =>
        {
            Btn("missionContinue", p, "ClickContinueMissionDebrief", 9, 11);
            MissionStrips(p);
        });
        missions.gameObject.AddComponent<MissionPageForDebrief>();
        Hook(missions, "VerifyIfMissionsCompleted", "DecideNextDebriefScreen");

        // The unlock popup, shown inside its clip (FPI.ShowUnlockPopup), its card hidden: the button's first tap
        // flashes white and reveals it, the second flashes, hides it and goes on to the next screen
        // (UIReactionShowLauncha, by FPI.ClickParent, which holds the button a while after each tap: a hold that the
        // button obeys under the card's control).
        GameObject clip = Build.Obj("pop_unlock", ui, typeof(GAFMovieClip), typeof(MovieClip));
        clip.GetComponent<MovieClip>().clip = clip.GetComponent<GAFMovieClip>();
        GameObject card = Build.Obj("card", clip);
        UIBBPopup unlock = PageIn<UIBBPopup>("pop_forDebrief", card, "debrief", p =>
        {
            Build.Obj("title", p, typeof(tk2dTextMesh), typeof(Localize));
            Build.Obj("cardTitle", p, typeof(tk2dTextMesh), typeof(Localize));
            Build.Obj("description", p, typeof(tk2dTextMesh), typeof(Localize));
            Build.Obj("icon", p, typeof(tk2dSprite));
            Btn("bt_closeUnlock", p, "ClickParent", 9, 10);
        }, typeof(UIControl));
        UIReactionShowLauncha launcha = unlock.gameObject.AddComponent<UIReactionShowLauncha>();
        launcha.trigger = ReactionTrigger.Show;
        launcha.whiteFlash = Build.Obj("whiteFlash", unlock.gameObject, typeof(tk2dSprite), typeof(MeshRenderer)).GetComponent<tk2dSprite>();
        launcha.hiddenGO = Build.Obj("hidden", unlock.gameObject);
        launcha.revealedGO = Build.Obj("revealed", unlock.gameObject);
        // The glow behind a new card: its reaction hides the page again once the glow has faded.
        UIPage glow = Page("card_glow", null, p =>
        {
            Build.Obj("rays", p, typeof(tk2dSprite));
            Build.Obj("glow", p, typeof(tk2dSprite));
        });
        glow.gameObject.AddComponent<UIReactionGlowMeOnShow>().trigger = ReactionTrigger.Show;
        // The rating flow (FPI.GoRatePop ... GoRateOnlineAfterThanks): asked whether the game is liked, yes asks for
        // a rating online and ends on the thanks, no asks for feedback; a no there ends on the sad end; "later" closes
        // it. Once it is hidden the debrief goes on (outside a run this does nothing); it is in no group, as the next
        // debrief screen would hide it a second time while it hides, and the debrief would go on twice.
        Hook(Page("pop_rateMe", null, p =>
        {
            Btn("bt_rateLike", p, "GoRatePop", 7, 9);
            Btn("bt_rateDislike", p, "GoFeedbackPop", 8, 9);
            Btn("bt_rateLater", p, "HideMe", 9, 9);
        }, typeof(UIControl)), "", "DecideNextDebriefScreen");
        Page("sc_rateGamePop", null, p =>
        {
            Btn("bt_rateOnline", p, "GoRateOnline", 7, 8);
            Btn("bt_rateNotNow", p, "HideRatingFlow", 8, 8);
        }, typeof(UIControl));
        Page("sc_feedbackGamePop", null, p => Btn("bt_closeFeedback", p, "HideRatingFlow", 6, 8), typeof(UIControl));
        Page("sc_sadRatingFlowEnd", null);
        Page("sc_thanksRatingFlowEnd", null, p => Btn("bt_closeThanks", p, "GoRateOnlineAfterThanks", 6, 10), typeof(UIControl));
    }

    // ---- the chest: reached from the hub (FPI.ShowChest), its gold collected by bt_getChestMoney ----

    static void Chest()
    {
        Btn("bt_hubToChest", UIChild("sc_hub/buttons"), "ShowChest", 9, 12);
        Hook(Page("sc_chest", "main", p =>
        {
            Item("NumToUpgrade", p, typeof(tk2dTextMesh));
            Item("fullClip", p);
            Item("chestMoney", p, typeof(tk2dTextMesh), typeof(ShowMoneyInChest)).GetComponent<ShowMoneyInChest>().mult = 1f;
            // The gold in the chest and its capacity (ChestInfos), over the gauge, which the panel moves out of itself.
            GameObject infos = Build.Obj("chestInfos", p);
            Build.Obj("gauge", Build.Obj("gaugeBG", infos), typeof(tk2dSlicedSprite), typeof(MeshRenderer));
            Build.Text("chestMoneyField", infos);
            Build.Text("chestTotalMoneyField", infos);
            infos.AddComponent<ChestInfos>();
            UIButton collect = Btn("bt_getChestMoney", p, "GetChestMoneyPop", 5, 10);
            Build.Obj("shader", collect.gameObject, typeof(MeshRenderer));
            Btn("bt_chestToHub", p, "GotoMainScreen", 0, 12);
            GameObject chests = Build.Obj("chests", p);
            Build.Obj("center", chests);
            ChestMaster master = chests.AddComponent<ChestMaster>();
            master.center = chests.transform.FindChild("center");
            // One chest clip per level from 2 up (ChestMaster.ShowCurrentChest: level - 2).
            master.allChests = new GameObject[8];
            for (int i = 0; i < master.allChests.Length; i++) master.allChests[i] = ChestClip("chests/chest" + (i + 2));
        }, typeof(UIControl)), "OnShowChest", "OnHideChest");
        // With a video to offer, the collect asks first: double it with an ad, or take the gold as it is.
        Page("pop_getChest", null, p =>
        {
            Btn("bt_chestTwiceAd", p, "ChestTwiceAd", 4, 9);
            Btn("bt_collectChest", p, "GetChestMoney", 6, 9);
        }, typeof(UIControl));
        foreach (string name in new[] { "pop_secondChance", "ShaderForChest" })
            Page(name, null);
        // What a chest level up announces (FPI.UpgradeChest2). These popups take the controls of the hub and shop
        // behind them until they close.
        Page("pop_pinataTimeUnlocked", null, p => Btn("bt_closePinataTimeUnlocked", p, "HideMe", 6, 11), typeof(UIControl));
        Page("pop_pinataUpgraded", null, p => Btn("bt_closePinataUpgraded", p, "HideMe", 7, 11), typeof(UIControl));
        Page("pop_chestUnlockFirst", null, p => Btn("bt_unlockChest", p, "UnlockFirstChest", 4, 11), typeof(UIControl));
        Page("pop_chestNeedMoreKeys", null, p => Btn("bt_closeNeedKeys", p, "HideMe", 3, 11), typeof(UIControl));
        // The coins the chest throws (ChestMaster.spawnCurrency) and the amount it pops (GiveMoneyPhase2).
        Build.Prefab("MainCharEffects/currencyInterface", null, typeof(Puppet), typeof(MeshRenderer), typeof(tk2dSprite), typeof(CurrencyForChest));
        Build.Prefab("ui/pop_chest", p => Build.Text("amount", p), typeof(Puppet), typeof(PopChest));
    }

    // A chest: its clip raises "open" in openNormal/openX2 (ChestMaster throws the coins then) and stops at their
    // ends, and stops at the end of closeNormal/closeX2; "upgrade" ends fadeToWhite. Children: where the coins
    // spring from and gather, and the shadow.
    static GameObject ChestClip(string path)
    {
        return Build.Prefab(path, go =>
        {
            go.GetComponent<GAFMovieClip>().asset = GafAsset(new[] { "idle", "openNormal", "openX2", "closeNormal", "closeX2", "fadeToWhite", "fadeFromWhite" },
                (asset, seq, start) =>
                {
                    if (seq.StartsWith("open")) ClipEvent(asset, start + 4, "open");
                    if (seq.StartsWith("fadeTo")) ClipEvent(asset, start + 9, "upgrade");
                    if (seq != "idle") ClipEvent(asset, start + 9, "stop");
                });
            go.GetComponent<MovieClip>().clip = go.GetComponent<GAFMovieClip>();
            foreach (string child in new[] { "leftSpawn", "rightSpawn", "popPoint", "2_13" })
                Build.Obj(child, go);
        }, typeof(GAFMovieClip), typeof(MovieClip));
    }

    // A clip's animation: the sequences of length frames each, one after the other; events(asset, sequence, its
    // first frame), if given, puts the frame events of each.
    internal static GAF.Assets.GAFAnimationAsset GafAsset(string[] sequences, Action<GAF.Assets.GAFAnimationAsset, string, uint> events,
        uint length = 10)
    {
        GAF.Assets.GAFAnimationAsset asset = ScriptableObject.CreateInstance<GAF.Assets.GAFAnimationAsset>();
        uint start = 1;
        foreach (string seq in sequences)
        {
            asset.sequences.Add(new GAFInternal.Data.GAFSequenceData { name = seq, startFrame = start, endFrame = start + length - 1 });
            if (events != null) events(asset, seq, start);
            start += length;
        }
        return asset;
    }

    internal static void ClipEvent(GAF.Assets.GAFAnimationAsset asset, uint frame, string name)
    {
        GAFInternal.Data.GAFFrameData data = asset.frames.Find(f => f.frameNumber == frame);
        if (data == null)
        {
            data = new GAFInternal.Data.GAFFrameData { frameNumber = frame };
            asset.frames.Add(data);
        }
        GAFInternal.Core.GAFBaseEvent ev = new GAFInternal.Core.GAFBaseEvent();
        ev.parameters.Add(name);
        data.events.Add(ev);
    }

    // ---- the consumables: a button per consumable in the consumables' section (ConsumableButton) ----

    static void Consumables(GameObject section)
    {
        ConsumableBtn("bt_buyPepper", section, "paparazziPepper", "paparazzi", 3, 3);
        ConsumableBtn("bt_buyFajita", section, "fuelFajita", "fuel", 4, 3);
        ConsumableBtn("bt_buyChili", section, "chiliBomb", "chili", 5, 3);
    }

    // A shop item that buys one more of the Progress field stat at the price ShopStats.<costLookup>[0].
    static void ConsumableBtn(string name, GameObject section, string stat, string costLookup, int col, int row)
    {
        UIButton b = Btn(name, section, "", col, row);
        b.gameObject.AddComponent<tk2dSprite>();
        Consumable(b.gameObject, stat, costLookup);
    }

    // The consumable's shop item; it answers the echo of its stat's name (a pinata's prize card asks it).
    static void Consumable(GameObject go, string stat, string costLookup)
    {
        Build.Obj("buyable", go);
        // The sprite's name ends in two parts, which a pinata's prize card takes for its large icon (PinataCard.UpdateGraphic).
        Build.Obj("graph", go, typeof(tk2dSprite)).GetComponent<tk2dSprite>().SetSprite("ui_consumable_" + stat);
        ConsumableButton c = go.AddComponent<ConsumableButton>();
        c.stat = stat;
        c.costLookup = costLookup;
        c.consumable = true;
        // Its title and description terms (a pinata's prize card shows them), chosen here.
        Build.Field(c, "title", new[] { stat + " title" });
        Build.Field(c, "description", new[] { stat + " desc" });
    }

    // ---- helpers ----

    // Buttons sit each in its own cell of a 12 x 13 grid over the 1920 x 1080 view, so no two overlap and a tap on
    // one never reaches another on a page behind it: column 0..11 from the left, row 0..12 from the top.
    static UIButton Btn(string name, GameObject parent, string function, int col, int row)
    {
        return Btn<UIButton>(name, parent, function, col, row);
    }

    static T Btn<T>(string name, GameObject parent, string function, int col, int row) where T : UIButton
    {
        return Build.Button<T>(name, parent, function, new Vector2(-880f + 160f * col, 480f - 80f * row), new Vector2(150f, 70f));
    }

    // A page under the UI root: its children (fill) and first components are made before the page itself, so they
    // wake before the page hides itself, as the code expects of items it reads while their page is hidden.
    static UIPage Page(string name, string group, Action<GameObject> fill = null, params Type[] first)
    {
        return Page<UIPage>(name, group, fill, first);
    }

    static T Page<T>(string name, string group, Action<GameObject> fill = null, params Type[] first) where T : UIPage
    {
        return PageIn<T>(name, ui, group, fill, first);
    }

    // A page inside another object (a page shown and hidden with its parent page).
    static T PageIn<T>(string name, GameObject parent, string group, Action<GameObject> fill = null, params Type[] first) where T : UIPage
    {
        GameObject go = Build.Obj(name, parent, first);
        if (fill != null) fill(go);
        return (T)Page(go, group, typeof(T));
    }

    static UIPage Page(GameObject go, string group, Type type = null)
    {
        UIPage page = (UIPage)go.AddComponent(type ?? typeof(UIPage));
        page.group = group ?? "";
        return page;
    }

    // The page-show hook: FPI handlers called when the page is shown and hidden.
    static void Hook(UIPage page, string show, string hide)
    {
        UIPageFunction f = page.gameObject.AddComponent<UIPageFunction>();
        f.showFunction = show;
        f.hideFunction = hide;
    }

    // An item found by name (UI.Get), with its components.
    static GameObject Item(string name, GameObject parent, params Type[] components)
    {
        GameObject go = Build.Obj(name, parent, components);
        go.AddComponent<UIItem>();
        return go;
    }
}
