/*
 * Mirrors one shop slot of the current buy section onto a display card. On a section change it
 * looks for the ShopItem whose shopSlot matches, or failing that a matching BuyWithMoneyButton,
 * links it back to this card and then copies its sprites, texts, colours and price. An animated
 * change sets transitting, stores UpdateToNewProxy in flipAction and schedules a card flip delayed
 * by screen x; FlipTransition later runs the stored action once. The immediate variant refreshes
 * at once. Selecting the card forwards the select to the linked object.
 */
using UnityEngine;

public class ProxyForMoneyShop : UIButton {
    /// <summary>
    /// Coin-priced item, searched first; toProxy2 is only looked up when no item matches the slot.
    /// </summary>
    ShopItem toProxy1;
    /// <summary>
    /// Transform of whichever target is linked; null means the slot is empty and UpdateToNewProxy
    /// hides a normal card.
    /// </summary>
    Transform toProxy;
    BuyWithMoneyButton toProxy2;

    /// <summary>
    /// True from an animated section change until UpdateToNewProxy runs; OnUpdateMyProxy ignores
    /// calls meanwhile.
    /// </summary>
    bool transitting;

    public int shopSlot;
    /// <summary>
    /// Deferred UpdateToNewProxy, run and cleared by FlipTransition.
    /// </summary>
    System.Action flipAction;
    tk2dSprite mainSprite;
    new tk2dSprite buttonSprite;
    GameObject canBuySprite;
    GameObject flashSprite;
    tk2dTextMesh price;
    TextMesh priceDynamic;
    tk2dTextMesh description;
    tk2dTextMesh title;
    tk2dTextMesh flashPrice;
    TextMesh flashPriceDynamic;
    GameObject boughtClip;
    tk2dSprite currencySprite;
    new Renderer shadow;
    Renderer cantBuySprite;
    /// <summary>
    /// Flash cards skip the buyable, flash, shade, shadow, bought clip and currency parts in
    /// Awake2, so those fields stay null for them.
    /// </summary>
    public bool isFlash;

    protected override void Awake2() {
        base.Awake2();
        // Subscriptions for animated and immediate section switches and for shop updates.
        Master.caller.Listen("changedBuyWithMoneySection", OnChangedSection);
        Master.caller.Listen("changedBuyWithMoneySectionImmediate", OnChangedShopSectionImmediate);
        Master.caller.Listen("shopUpdated", OnShopUpdated);
        buttonSprite = GetComponent<tk2dSprite>();
        mainSprite = transform.FindChild("graph").GetComponent<tk2dSprite>();
        if (!isFlash) {
            canBuySprite = transform.FindChild("buyable").gameObject;
            flashSprite = transform.FindChild("price/myFlash").gameObject;
            flashPrice = flashSprite.GetComponentInChildren<tk2dTextMesh>();
            flashPriceDynamic = flashSprite.GetComponentInChildren<TextMesh>();
            cantBuySprite = transform.FindChild("price/cantbuyShade").GetComponent<Renderer>();
            cantBuySprite.enabled = false;
            flashSprite.SetActive(false);
            canBuySprite.SetActive(false);
            // The shadow, a sibling of the card, is moved up to the grandparent and set to follow
            // this transform.
            if (transform.parent.FindChild("shadow")) {
                shadow = transform.parent.FindChild("shadow").GetComponent<Renderer>();
                shadow.transform.parent = transform.parent.parent;
                shadow.GetComponent<CardShadow>().toFollow = transform;
            }
            var tempBoughtClip = transform.FindChild("boughtClip");
            if (tempBoughtClip) {
                boughtClip = tempBoughtClip.gameObject;
                boughtClip.SetActive(false);
            }
        }
        var meshes = GetComponentsInChildren<tk2dTextMesh>();
        // Walks from the end, so with duplicate names the lowest index, found last, wins.
        for (int i = meshes.Length; i-- > 0;) {
            var mesh = meshes[i];
            if (mesh.name == "title") {
                title = mesh;
            } else if (mesh.name == "description") {
                description = mesh;
            } else if (mesh.name == "price") {
                price = mesh;
            }
        }
        var meshFlashes = GetComponentsInChildren<TextMesh>();
        for (int i = meshFlashes.Length; i-- > 0;) {
            var mesh = meshFlashes[i];
            if (mesh.name == "priceDynamic") {
                priceDynamic = mesh;
            }
        }
        if (!isFlash) {
            currencySprite = price.transform.parent.FindChild("item").GetComponent<tk2dSprite>();
            // The price block is moved out to the grandparent, so deactivating this card no longer
            // hides it; UpdateToNewProxy has to toggle it separately.
            transform.FindChild("price").parent = transform.parent.parent;
            Master.caller.Listen("updateNewPurchase", OnNewPurchase);
        }
    }

    void OnShopUpdated() {
        // Only coin items are checked: the shade shows when neededMoney exceeds saved gold, e.g.
        // 1200 needed with 1000 gold shows it, 1000 needed does not.
        if (toProxy1 != null) {
            cantBuySprite.enabled = toProxy1.neededMoney > (long)SaveObject.Get<Progress>().golds;
        }
    }

    void OnNewPurchase() {
        // The bought clip reflects only a money purchase; with none linked it is cleared.
        if (toProxy2) {
            boughtClip.SetActive(toProxy2.bought);
        } else {
            boughtClip.SetActive(false);
        }
    }

    /// <summary>
    /// Replaces only the local z of toPlace, keeping x and y.
    /// </summary>
    public void placeZ(Transform toPlace, float z) {
        Vector3 temp = toPlace.transform.localPosition;
        temp.z = z;
        toPlace.transform.localPosition = temp;
    }

    void OnUpdateProxies() {
    }

    void OnChangedShopSectionImmediate() {
        // With no current section the old links stay and only the refresh runs.
        if (FPI.currentBuySection != null) {
            var items = FPI.currentBuySection.GetComponentsInChildren<ShopItem>();
            var purchases = FPI.currentBuySection.GetComponentsInChildren<BuyWithMoneyButton>();
            int c = items.Length;
            // Old targets are unlinked before the search so they no longer point back at this
            // card.
            if (toProxy1 != null) {
                toProxy1.myProxy2 = null;
            }
            toProxy1 = null;
            if (toProxy2 != null) {
                toProxy2.myProxy = null;
            }
            toProxy = null;
            toProxy2 = null;
            // Searched from the end, so with several items on the same slot the lowest index wins.
            while (c-- > 0) {
                if (items[c].shopSlot == shopSlot) {
                    toProxy1 = items[c];
                }
            }
            if (toProxy1 != null) {
                toProxy1.myProxy2 = this;
                toProxy = toProxy1.transform;
            } else {
                c = purchases.Length;
                while (c-- > 0)
                {
                    if (purchases[c].shopSlot == shopSlot) {
                        toProxy2 = purchases[c];
                    }
                }
                if (toProxy2 != null) {
                    toProxy2.myProxy = this;
                    toProxy = toProxy2.transform;
                }
            }
            available = toProxy1 != null && toProxy2 != null;
        }
        UpdateToNewProxy();
    }

    /// <summary>
    /// Same relinking as OnChangedShopSectionImmediate, but the visual refresh waits for the card
    /// flip.
    /// </summary>
    void OnChangedSection() {
        transitting = true;
        var items = FPI.currentBuySection.GetComponentsInChildren<ShopItem>();
        var purchases = FPI.currentBuySection.GetComponentsInChildren<BuyWithMoneyButton>();
        int c = items.Length;
        if (toProxy1 != null) {
            toProxy1.myProxy2 = null;
        }
        toProxy1 = null;
        if (toProxy2 != null) {
            toProxy2.myProxy = null;
        }
        toProxy = null;
        toProxy2 = null;
        while (c-- > 0) {
            if (items[c].shopSlot == shopSlot) {
                toProxy1 = items[c];
            }
        }
        if (toProxy1 != null) {
            toProxy1.myProxy2 = this;
            toProxy = toProxy1.transform;
        } else {
            c = purchases.Length;
            while (c-- > 0) {
                if (purchases[c].shopSlot == shopSlot) {
                    toProxy2 = purchases[c];
                }
            }
            if (toProxy2 != null) {
                toProxy2.myProxy = this;
                toProxy = toProxy2.transform;
            }
        }
        available = toProxy1 != null && toProxy2 != null;
        // Stored for FlipTransition, so the card's look changes at the flip rather than now.
        flipAction = UpdateToNewProxy;
        // Delay grows with screen x: a card at x = 600 gets (600 + 400) * 0.015 = 15, one at x =
        // -400 gets 0, so cards further right flip later.
        int time = (int)((transform.position.x + 400) * 0.015f);
        // Flash cards get no scheduled flip here.
        if (!isFlash) {
            PuppetMaster.WaitToDo(() => {
                FPI.inst.CardFlip2(this, true);
            }, time);
        }
    }

    public void updateFlash(string sale) {
        // Links the card straight to the money item registered under the sale key and refreshes at
        // once.
        toProxy2 = BuyWithMoneyButton.buyWithMoneyItems[sale];
        toProxy = toProxy2.transform;
        toProxy2.UpdateTexts();
        UpdateToNewProxy();
    }

    void UpdateToNewProxy() {
        // Clears transitting so OnUpdateMyProxy responds again.
        transitting = false;
        // No target: normal cards hide themselves and each detached part; flash cards keep their
        // last content.
        if (toProxy == null) {
            if (isFlash)
                return;
            gameObject.SetActive(false);
            canBuySprite.SetActive(false);
            flashSprite.SetActive(false);
            price.transform.parent.parent.gameObject.SetActive(false);
            cantBuySprite.enabled = false;
            if (shadow) {
                shadow.enabled = false;
            }
        } else {
            gameObject.SetActive(true);
            if (!isFlash) {
                price.transform.parent.parent.gameObject.SetActive(true);
                PuppetMaster.WaitToDo(() => gameObject.SetActive(true), 0);
            }
            // Only sprite names are copied; this card's sprites look them up in their own
            // collections.
            buttonSprite.SetSprite(toProxy.GetComponent<tk2dSprite>().CurrentSprite.name);
            mainSprite.SetSprite(toProxy.FindChild("graph").GetComponent<tk2dSprite>().CurrentSprite.name);

            // Texts are copied one step later and the TextMesh copies a step after that; each
            // callback re-checks toProxy because a section change may have cleared it in between.
            PuppetMaster.WaitToDo(() => {
                if (toProxy == null) {
                    return;
                }
                title.text = toProxy.FindChild("title").GetComponent<tk2dTextMesh>().text;
                PuppetMaster.WaitToDo(() => {
                    if (title.GetComponent<TextMesh>()) {
                        // A target without a TextMesh throws here, and the catch falls back to its
                        // tk2d text.
                        try {
                            title.GetComponent<TextMesh>().text = toProxy.FindChild("title").GetComponent<TextMesh>().text;
                        } catch {
                            title.GetComponent<TextMesh>().text = toProxy.FindChild("title").GetComponent<tk2dTextMesh>().text;
                        }
                    }
                }, 0);
            }, 1);
            PuppetMaster.WaitToDo(() => {
                if (toProxy == null) {
                    return;
                }
                description.text = toProxy.FindChild("description").GetComponent<tk2dTextMesh>().text;
                PuppetMaster.WaitToDo(() => {
                    if (description.GetComponent<TextMesh>()) {
                        try {
                            description.GetComponent<TextMesh>().text = toProxy.FindChild("description").GetComponent<TextMesh>().text;
                        } catch {
                            description.GetComponent<TextMesh>().text = toProxy.FindChild("description").GetComponent<tk2dTextMesh>().text;
                        }
                    }
                }, 0);
            }, 1);
            // With dynamic localisation the colour comes from the target's CustomColorIfForeign
            // two steps later, after the text copies; otherwise only the tk2d title colour is
            // copied.
            if (I2.Loc.Localize.nowNeedsDynamic) {
                PuppetMaster.WaitToDo(UpdateColor2, 2);
            } else {
                title.color = toProxy.FindChild("title").GetComponent<tk2dTextMesh>().color;
            }
            if (isFlash)
                return;
            cantBuySprite.enabled = false;
            // Coin item: the card is clickable and shows the coin cost, with the buyable sprite
            // and the shade set as opposites of canBeBought.
            if (toProxy1 != null) {
                var me = GetComponent<UIButton>();
                me.GetComponent<Collider2D>().enabled = me.available = true;
                price.gameObject.SetActive(true);
                currencySprite.gameObject.SetActive(true);
                priceDynamic.gameObject.SetActive(false);
                price.text = UI.spacify(toProxy1.cost);
                canBuySprite.SetActive(toProxy1.canBeBought);
                boughtClip.SetActive(false);
                cantBuySprite.enabled = !toProxy1.canBeBought;
                currencySprite.SetSprite("ui_fx_coin");
                flashSprite.SetActive(false);
            } else {
                canBuySprite.SetActive(false);
                priceDynamic.gameObject.SetActive(true);
                currencySprite.SetSprite("kred");
                currencySprite.gameObject.SetActive(false);
                price.gameObject.SetActive(false);
                boughtClip.SetActive(toProxy2.bought);
                var me = GetComponent<UIButton>();
                me.GetComponent<Collider2D>().enabled = me.available = !toProxy2.bought;
                flashSprite.SetActive(toProxy2.isInFlash);
                flashPrice.gameObject.SetActive(false);
                if (KongregateGameObject.instance.hasMobileGameInventory) {
                    if (KongregateGameObject.instance.prices.ContainsKey(toProxy2.myBuy)) {
                        priceDynamic.text = KongregateGameObject.instance.prices[toProxy2.myBuy].ToString();
                    } else {
                        priceDynamic.text = "??";
                    }
                    if (KongregateGameObject.instance.prices.ContainsKey(toProxy2.myBuyFlash)) {
                        flashPriceDynamic.text = KongregateGameObject.instance.prices[toProxy2.myBuyFlash].ToString();
                    } else {
                        flashPriceDynamic.text = "??";
                    }
                } else {
                    priceDynamic.text = "??";
                    flashPriceDynamic.text = "??";
                }
                price.GetComponentInParent<CenterMe>().UpdateMe();
                // Only this branch re-enables the shadow and matches its rotation to the card.
                if (shadow) {
                    shadow.enabled = true;
                    shadow.transform.rotation = transform.rotation;
                }
            }
        }
    }

    /// <summary>
    /// Gives both TextMeshes the target's colour; returns early when the title, its TextMesh or the
    /// target is missing.
    /// </summary>
    void UpdateColor2() {
        if (title == null || title.GetComponent<TextMesh>() == null || toProxy == null) {
            return;
        }
        var extText = title.GetComponent<TextMesh>();
        var id = toProxy.GetComponentInChildren<CustomColorIfForeign>().color;
        description.GetComponent<TextMesh>().color = id;
        extText.color = id;
    }

    /// <summary>
    /// Runs the deferred update once; later calls do nothing until OnChangedSection stores it
    /// again.
    /// </summary>
    void FlipTransition() {
        if (flipAction != null){
            flipAction();
            flipAction = null;
        }
    }

    protected override void CleanSelect(bool instant) {
        // Ignored while control is off, while the linked purchase is already bought, or while the
        // pinata is shown.
        if (!UIControl.canControl || (toProxy2 && toProxy2.bought)) {
            return;
        }
        if (Loto.pinataShown) {
            return;
        }
        // A card with its own function acts as a plain button; otherwise the select goes to the
        // linked target first, and with nothing linked nothing happens.
        if (!string.IsNullOrEmpty(function))
        {
            base.CleanSelect(instant);
            return;
        }
        if (toProxy1)
        {
            toProxy1.gameObject.SendMessage("CleanSelect", instant);
            base.CleanSelect(instant);
        }
        else if (toProxy2)
        {
            toProxy2.gameObject.SendMessage("CleanSelect", instant);
            base.CleanSelect(instant);
        }
    }

    internal void OnUpdateMyProxy() {
        // Skipped mid-transition so the pending flip decides the look; otherwise reads
        // toProxy1.canBeBought, so it needs a linked coin item.
        if (transitting)
            return;
        canBuySprite.SetActive(toProxy1.canBeBought);
    }

    void aec() {
        FPI.inst.CardFlip2(this, true);
    }
}
