// The pinatas: the pinata's pages and prize cards, the hub's timed pinata and its offers, the ad gummy's
// offer, and what they load from Resources. Their buttons sit in the cells of columns 0..3, rows 9..11, and (1,12)
// of the hub.
using GAF.Core;
using I2.Loc;
using UnityEngine;

public static partial class BootScene
{
    static void Pinatas()
    {
        PinataPages();
        TimedPinata();
        // The shop items that the prize cards ask for by name (PinataCard.ShowConsumable: a ConsumableButton answers
        // its stat). The shop's own wake only once its consumables' section is shown, so these, outside any page,
        // answer from the start, as a mission's reward card may ask before any pinata; the cash doubler
        // (LotoRewards.twiceMoney, priced by ShopStats.doubleMoney) is sold nowhere here.
        GameObject prizes = Build.Obj("pinataPrizes", ui);
        foreach (string[] c in new[] { new[] { "paparazziPepper", "paparazzi" }, new[] { "fuelFajita", "fuel" },
            new[] { "chiliBomb", "chili" }, new[] { "twiceMoney", "doubleMoney" } })
            Consumable(Build.Obj(c[0], prizes), c[0], c[1]);
    }

    // pop_getPinata is the pinata's clip (PinataPage) and the ad gummy's offer; sc_pinata holds the hits and the
    // prize cards (Loto.BeginPinata, by the show hook); "pinata" is shown with it. Both take the controls (UIControl)
    // from the pages behind, so a hit is not a tap on the title or the shop too.
    static void PinataPages()
    {
        Page("pop_getPinata", null, p =>
        {
            GameObject clip = Build.Obj("pinataClip", p, typeof(GAFMovieClip), typeof(MovieClip));
            // The offer waits on its show ("eastereggTimer"); the burst reaches "pinataExplosion" (the cards come);
            // darkHide, which the pinata's end plays, hides the page. Its other sequences (showPinataDirect,
            // askForHits, hit01..) have no events: the player's placeholders of missing art do.
            clip.GetComponent<GAFMovieClip>().asset = GafAsset(new[] { "show", "hide", "explode", "darkHide" }, (asset, seq, start) =>
            {
                if (seq == "show") ClipEvent(asset, start + 2, "eastereggTimer");
                if (seq == "explode") ClipEvent(asset, start + 4, "pinataExplosion");
                if (seq == "darkHide") ClipEvent(asset, start + 9, "darkHideFinish");
                ClipEvent(asset, start + 9, "stop");
            });
            clip.GetComponent<MovieClip>().clip = clip.GetComponent<GAFMovieClip>();
            p.GetComponent<PinataPage>().pinataPointer = Build.Obj("pinataPointer", p);
            // The ad gummy's offer: a video for the pinata, or not.
            Btn("bt_watchPinataAd", p, "ShowPinata", 1, 11);
            Btn("bt_noPinata", p, "NoPinata", 2, 11);
        }, typeof(PinataPage), typeof(UIControl));

        Hook(Page("sc_pinata", null, p =>
        {
            Btn("pinataButton", p, "HitPinata", 0, 9);
            UIButton next = Btn("pinataContinue", p, "PressFinishPinataButton", 0, 11);
            next.gameObject.AddComponent<tk2dTextMesh>();
            next.gameObject.AddComponent<Localize>();
            // The cards fly from the pinata to their places: 0..3 for a pinata's four, 4..10 for a super one's seven,
            // each in a cell of its own (chosen here).
            Build.Obj("bonusPlaceStart", p);
            int[] cols = { 0, 1, 2, 3, 1, 2, 3, 0, 1, 2, 3 };
            for (int i = 0; i <= 10; i++)
                Build.Obj("bonusPlace" + i, p).transform.localPosition = new Vector3(-880f + 160f * cols[i], i >= 4 && i <= 6 ? -240f : -320f, 0f);
            for (int i = 1; i <= 7; i++)
                Card(Build.Button<PinataCard>("bonusTicket" + i, p, "", Vector2.zero, new Vector2(150f, 70f)));
        }, typeof(UIControl)), "BeginPinata", "");
        Page("pinata", null);
        // The video that the offer (or the timed pinata's three) waits for is not there.
        Page("pop_noAdavailable", null, p => Btn("bt_closeNoAd", p, "HideMe", 0, 11), typeof(UIControl));
    }

    // A prize card's parts (PinataCard): the glow behind it, its background and the three faces it may show.
    static void Card(PinataCard card)
    {
        GameObject core = Build.Obj("core", card.gameObject);
        GameObject back = Build.Obj("back", core);
        Build.Obj("rays", back, typeof(tk2dSprite));
        Build.Obj("glow", back, typeof(tk2dSprite));
        card.cardBG = Build.Obj("cardBG", core, typeof(tk2dSprite)).GetComponent<tk2dSprite>();
        // The title's colour for each shop section (main, enemies, opponents, consumables), chosen here.
        card.colors = new[] { Color.white, Color.white, Color.white, Color.white };
        // A discount on a shop item: its title, icon and the saving; the cut shows once the card is turned.
        card.discountCore = CardFace("discountCore", core);
        Build.Obj("frontBG", card.discountCore, typeof(tk2dSprite));
        Build.Text("rebatePrice", Build.Obj("rebateParent", Build.Obj("Rebates", card.discountCore), typeof(CenterMe)));
        card.discountText = Build.Text("discountText", Build.Obj("discountSpr", card.discountCore));
        card.consumableCore = CardFace("consumableCore", core);
        // Gold: its icon and amount.
        card.cashCore = Build.Obj("cashCore", core);
        Build.Obj("item", card.cashCore, typeof(tk2dSprite));
        Build.Text("discountText", Build.Obj("discountSpr", card.cashCore, typeof(CenterMe)));
    }

    static GameObject CardFace(string name, GameObject core)
    {
        GameObject face = Build.Obj(name, core);
        Build.Obj("title", face, typeof(tk2dTextMesh), typeof(Localize));
        Build.Obj("description", face, typeof(tk2dTextMesh), typeof(Localize));
        Build.Obj("item", face, typeof(tk2dSprite));
        return face;
    }

    // The hub's timed pinata (PinataGetButton): its countdown, and when one is ready, the offer of one, three for a
    // video, or super pinatas for money; the first one taken asks about notifications.
    static void TimedPinata()
    {
        PinataGetButton get = Btn<PinataGetButton>("bt_timedPinata", ui.transform.FindChild("sc_hub").gameObject, "", 1, 12);
        get.normalContent = Build.Obj("normalContent", get.gameObject);
        get.timeText = Build.Text("timeText", get.normalContent);
        get.notEnoughContent = Build.Obj("notEnoughContent", get.gameObject);
        get.buttonContent = Build.Obj("buttonContent", get.gameObject);
        get.readyClip = Build.Obj("readyClip", get.gameObject);
        get.notReadyClip = Build.Obj("notReadyClip", get.gameObject);

        // The offer and its popups take the controls from the pages behind them.
        Page("sc_timedPinatas", null, p =>
        {
            Btn("bt_onePinata", p, "GetSinglePinataFromTimed", 0, 9);
            Btn("bt_threePinatasAd", p, "ThreePinatasAd", 1, 9);
            Btn("bt_closeTimedPinatas", p, "NoPinata", 0, 10);
            // The super pinatas' card mirrors their money-shop offer (updateFlash) and opens its price popup. A flash
            // card (chosen here) shows the offer's art and texts only; the price is in the popup.
            ProxyForMoneyShop super = MoneyCard("buySuperPinata", Build.Obj("superHolder", p), "PopupBuySuperPinata", 2, 9)
                .GetComponent<ProxyForMoneyShop>();
            super.isFlash = true;
            super.shopSlot = -1;
        }, typeof(UIControl));
        Page("pop_buySuper", null, p =>
        {
            Item("textForPinataBuy", p, typeof(tk2dTextMesh));
            Item("textDynamicForPinataBuy", p, typeof(TextMesh));
            Btn("bt_buySuperPinata", p, "BuySuperPinata", 1, 10);
            Btn("bt_closeBuySuper", p, "HideMe", 2, 10);
        }, typeof(UIControl));
        Page("pop_pinataUnavailable", null, p => Btn("bt_closePinataUnavailable", p, "HideMe", 0, 11), typeof(UIControl));
        Page("pop_pinataUnavailableTime", null, p => Btn("bt_closePinataUnavailableTime", p, "HideMe", 1, 11), typeof(UIControl));
        Page("pop_pushNotif", null, p =>
        {
            Btn("bt_yesPushNotif", p, "YesPushNotif0", 0, 9);
            Btn("bt_noPushNotif", p, "NoPushNotif0", 1, 9);
        }, typeof(UIControl));
    }
}

public static partial class Prefabs
{
    static void PinataPrefabs()
    {
        // A hit on the pinata: a smack that pops and pools itself.
        Build.Prefab("fairies/BigSmack", null, typeof(Puppet), typeof(tk2dSprite), typeof(Smack));
        // The bursts of a pinata, over the UI: they stay where they are (isGameplay off, chosen here).
        foreach (string burst in new[] { "ui/ConfettisForBigPinata", "ui/SuperPack" })
            Build.Prefab(burst, go => go.GetComponent<NormalParticleExplosion>().isGameplay = false, typeof(Puppet), typeof(NormalParticleExplosion));

        // The ad gummy (NormalSpawner, once Progress.adGummy): a hit grabs it (MainCharStatePinata), its pinata bag
        // pops into the pinata that follows the character to the debrief's offer.
        GameObject gummy = Enemy<EnemyPinata>("enemies/AdGummy", false, SpecialEnemyType.advertisement);
        Build.Obj("pinataParticler", gummy, typeof(ParticleSystem));
        Build.Obj("pinataPower", gummy, typeof(MeshRenderer));
        Build.Prefab("enemies/99_misc/pinataParticlerSuplex", null, typeof(Puppet), typeof(ParticleSystem));
        Build.Obj("power", Bag<PinataLikeCashbag>("MainCharEffects/PinataLikeCashbag"), typeof(MeshRenderer));
        Fairy<Pinata>("fairies/Pinata");
    }
}
