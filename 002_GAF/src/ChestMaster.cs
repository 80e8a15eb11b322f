/*
 * Shows the chest model for the player's chest level and plays its opening, coin burst and payout
 * sequence. GiveMoney starts an open animation, and the clip's "open" event calls spawnCurrency.
 * spawnCurrency spawns icons for the gold, then schedules closing, the pop-chest effect and the
 * payout as tick offsets after the burst. Upgrades fade the clip to white and rely on its
 * "upgrade" event to swap in the next chest. An isSecondary instance shows a silhouette and skips
 * opening until the bc flag on KongStats is set, and only a non-secondary instance fires the
 * shared calls and pays out.
 */
using UnityEngine;

public class ChestMaster : MonoBehaviour {

    public Transform center;
    public GameObject[] allChests;
    MovieClip currentClip;
    Transform leftSpawn;
    Transform rightSpawn;
    Transform popPoint;

    /// <summary>
    /// Gold the current opening represents, doubled when FPI.inst.doubleChest is set. spawnCurrency
    /// and GiveMoneyPhase2 read it.
    /// </summary>
    float toShow;

    public bool isSecondary;
    // Use this for initialization
    void Awake()
    {
        Master.caller.Listen("openChests", GiveMoney);
        Master.caller.Listen("updateUpgradeChest", UpgradeToNextChest);
        if (isSecondary)
        {
            Master.caller.Listen("UpdateHasDoubleChestStatus", OnUpdateChestDouble);
        }
    }




    /// <summary>
    /// When the bc flag turns on, a secondary chest still showing its silhouette switches to the
    /// normal idle animation.
    /// </summary>
    void OnUpdateChestDouble() {



        if (SaveObject.Get<KongStats>().bc == false) {
            return;
        }

        if (currentClip != null)
        {
            currentClip.gotoAndPlay("idle");
            
        }

    }
    public void ShowCurrentChest() {
        if (currentClip != null)
        {
            GameObject.Destroy(currentClip.gameObject);
        }

        // The first prefab is for level 2: level 2 shows allChests[0], level 3 shows allChests[1],
        // and level 1 or below shows nothing.
        if ((int)SaveObject.Get<Progress>().chestLevel > 1)
        {
            ShowChest((int)SaveObject.Get<Progress>().chestLevel - 2);
        }
    }

    public void ShowChest(int chest) {

        GameObject go = GameObject.Instantiate(allChests[chest]) as GameObject;
        go.transform.parent = this.transform;
        go.transform.localPosition = new Vector3();
        currentClip = go.GetComponent<MovieClip>();

        if (isSecondary && SaveObject.Get<KongStats>().bc == false)
        {
            currentClip.gotoAndPlay("idleSilhouette");
            currentClip.transform.localPosition = new Vector3(0, 0, 220.0f);
        }
        else
        {
            currentClip.gotoAndPlay("idle");
        }
        // These clip events drive the rest of the flow: "open" starts the currency burst and
        // "upgrade" swaps in the next chest.
        currentClip.Listen("open", spawnCurrency);
        currentClip.Listen("upgrade", OnNextChest);
        leftSpawn = currentClip.transform.FindChild("leftSpawn");
        rightSpawn = currentClip.transform.FindChild("rightSpawn");
        popPoint = currentClip.transform.FindChild("popPoint");
        // The shadow is found here; LateUpdate reads it every frame while a chest is showing.
        shadow = currentClip.transform.FindChild("2_13");
    }

    public void UpgradeToNextChest()
    {
        
        // Without a visible, unlocked clip there is no fade to play, so the current chest is shown
        // directly.
        if ((isSecondary && SaveObject.Get<KongStats>().bc == false) || currentClip == null)
        {
            ShowCurrentChest();
        }
        else
        {
            currentClip.gotoAndPlay("fadeToWhite");
        }
    }

    public void OnNextChest()
    {
        ShowCurrentChest();
        currentClip.gotoAndPlay("fadeFromWhite");

    }

    public void GiveMoney()
    {
        if (isSecondary && SaveObject.Get<KongStats>().bc == false)
        {
            return;
        }
        // Input stays off until GiveTheMoney restores it on the non-secondary chest.
        UIControl.canControl = false;
        toShow = (long)SaveObject.Get<Progress>().goldsInChest;
        if (FPI.inst.doubleChest)
        {
            

            toShow = (long)SaveObject.Get<Progress>().goldsInChest * 2;
            currentClip.gotoAndPlay("openX2");


            PuppetMaster.WaitToDo(delegate {
                UI.GetPage("ShaderForChest").Show();
            }, 15, "shadeChests");
        }
        else
        {

            currentClip.gotoAndPlay("openNormal");
        }
       
    }


    void spawnCurrency()
    {
        float valToRemove = toShow;
        float origVal = valToRemove;
        // Value of one icon per tier, each a scaled entry of FieldStats._groundGummyMoney.
        int normal = (int)(FieldStats._groundGummyMoney[0] * 0.8f);
        int silver = (int)(FieldStats._groundGummyMoney[1] * 0.9f);
        int gold = (int)(FieldStats._groundGummyMoney[2] * 1.05f);
        int diamond = (int)(FieldStats._groundGummyMoney[3] * 1.25f);
        int ruby = (int)(FieldStats._groundGummyMoney[4] * 1.5f);
        int emerald = (int)(FieldStats._groundGummyMoney[6] * 1.8f);
        int ultra = (int)(FieldStats._groundGummyMoney[8] * 2.15f);

        CurrencyForChest cfc = null;
        // Caps the burst at 120 icons. The loop also ends once the remaining value reaches zero or
        // below.
        int numLeft = 120;

        GameObject probe;

        float toWait = 0;
        while (numLeft-- > 0 && valToRemove > 0)
        {
            probe = Puppet.instantiate("MainCharEffects/currencyInterface", Vector3.Lerp(leftSpawn.position, rightSpawn.position, Random.value)) as GameObject;
            cfc = probe.GetComponent<CurrencyForChest>();
            // Each test rolls a fresh divisor from 10 to 29 and picks the first tier, largest
            // first, whose threshold the share exceeds. Example: with 10000 left and a roll of 20
            // the share is 500, which must be above the tested value to pick that tier; otherwise
            // the next test runs.
            if (valToRemove / (float)Random.Range(10, 30) > ultra)
            {
                valToRemove -= ultra;
                probe.GetComponent<tk2dSprite>().SetSprite("currency_006");
            }
            else if (valToRemove / (float)Random.Range(10, 30) > ruby)
            {
                valToRemove -= emerald;
                probe.GetComponent<tk2dSprite>().SetSprite("currency_005");
            }
            else if (valToRemove / (float)Random.Range(10, 30) > diamond)
            {
                valToRemove -= ruby;
                probe.GetComponent<tk2dSprite>().SetSprite("currency_004");
            }
            else if (valToRemove / (float)Random.Range(10, 30) > gold)
            {
                valToRemove -= diamond;
                probe.GetComponent<tk2dSprite>().SetSprite("currency_003");
            }
            else if (valToRemove / (float)Random.Range(10, 30) > silver)
            {
                valToRemove -= gold;
                probe.GetComponent<tk2dSprite>().SetSprite("currency_002");
            }
            else if (valToRemove / Random.Range(10, 30) > normal)
            {
                valToRemove -= silver;
                probe.GetComponent<tk2dSprite>().SetSprite("currency_001");
            }
            else
            {
                probe.GetComponent<tk2dSprite>().SetSprite("currency_000");
                valToRemove -= normal;

            }
            // The running count is each icon's index for init2 and also the length of the burst in
            // ticks for the timers below.
            toWait++;
            cfc.target = popPoint;
            cfc.init2((int)toWait);
            probe.transform.parent = this.transform;
        }

        // Timeline after n icons: close at n+1, pop-chest at n+20, then payout at n+60. When the
        // bc flag is set, centring runs at n+60 and payout at n+120. With 40 icons, payout lands
        // at 100 or 160.
        PuppetMaster.WaitToDo(delegate
        {

            CloseChest();
        }, (int)toWait + 1);

        PuppetMaster.WaitToDo(delegate
        {
            GiveMoneyPhase2();
        },(int) toWait + 20);

        if (SaveObject.Get<KongStats>().bc)
        {
            PuppetMaster.WaitToDo(delegate
            {
                MoneyPopPointsDouble();
            }, (int)toWait + 60);

            PuppetMaster.WaitToDo(delegate
            {
                GiveTheMoney();
            }, (int)toWait + 120);
        }
        else
        {
            PuppetMaster.WaitToDo(delegate
            {
                GiveTheMoney();
            }, (int)toWait + 60);
        }
    }


    void CloseChest() {
        if (FPI.inst.doubleChest)
        {
            currentClip.gotoAndPlay("closeX2");
        }
        else
        {
            currentClip.gotoAndPlay("closeNormal");
        }
    }

    void GiveTheMoney() {
        if (!isSecondary)
        {
            Master.caller.Call("closePopups");
            FPI.inst.GetChestMoney2(null);
			UIControl.canControl = true;
        }
    }

    void MoneyPopPointsDouble() {
        if (!isSecondary)
        {
            Master.caller.Call("ChestGoToCenter");
        }
    }

    //pop the popPoints
    void GiveMoneyPhase2()
    {
        if (!isSecondary)
        {
            Master.caller.Call("GoToPoint");
        }
        PuppetMaster.WaitToDo(delegate
        {
            UI.GetPage("ShaderForChest").Hide();
        }, 15, "shadeChests");

        // The pop-chest effect carries the whole toShow amount from popPoint toward center.
        PopChest pc = Puppet.instantiate("ui/pop_chest", popPoint.position).GetComponent<PopChest>();
        pc.pts = (int)toShow;
        pc.target = center.position;
    }



    Transform shadow;
    void OnEnable()
    {
        ShowCurrentChest();
    }


    /// <summary>
    /// Pins the shadow's z to 220 every frame, whatever the clip's animation sets.
    /// </summary>
    void LateUpdate() {
        if (shadow == null)
            return;
        Vector3 shadowPos = shadow.localPosition;
        shadowPos.z = 220;
        shadow.localPosition = shadowPos;
    }
    /// <summary>
    /// Paired with OnEnable rebuilding the clip, so each enable starts from the current chest
    /// level.
    /// </summary>
    void OnDisable()
    {
        if (currentClip == null)
            return;
        GameObject.Destroy(currentClip.gameObject);
        currentClip = null;
    }


}
