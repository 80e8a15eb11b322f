/*
 * Runs a pinata reward round. BeginPinata finds the ticket cards and landing slots on the pinata
 * page and resets the counters. HitPinata counts clicks until the eighth one busts the pinata.
 * FinishPinata then uses up one owned pinata and deals four tickets, or seven for a super pinata.
 * Each ticket draws a weighted prize from the list held on FPI, and the weights are reshaped after
 * every draw. FinishFinishPinata closes the pages and, after a wait, starts the next owned pinata
 * or runs the finish callback.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

using DG.Tweening;

public class Loto
{
	/// <summary>
	/// Reset to 0 by BeginPinata. HitPinata ignores clicks once it reaches 8, and GetShownPercent
	/// displays it directly.
	/// </summary>
	public int numHits = 0;
	/// <summary>
	/// Reset to 180 by BeginPinata. GetShownTime divides it by 6 before formatting.
	/// </summary>
	public int time = 180;
	
	/// <summary>
	/// Looked up by child name in BeginPinata and null until then, so ShowPrize must only run after
	/// that setup.
	/// </summary>
	PinataCard bonusTicket4;
	PinataCard bonusTicket3;
	PinataCard bonusTicket2;
	PinataCard bonusTicket1;
	
	Transform bonusPlaceStart;
	Transform bonusPlace0;
	Transform bonusPlace1;
	Transform bonusPlace2;
	Transform bonusPlace3;
	
	/// <summary>
	/// Invoked once and then cleared, when FinishFinishPinata finds no further pinata to open.
	/// </summary>
	public System.Action finishPinataCallback;
	
	/// <summary>
	/// True for a seven-ticket round. BeginPinata keeps it true once set, and FinishFinishPinata
	/// sets or clears it for the next round.
	/// </summary>
	public static bool isSuper;
	
	/// <summary>
	/// Prize codes (the x of each drawn entry) dealt this round, in draw order; cleared by
	/// BeginPinata.
	/// </summary>
	public List<float> prevPrizes = new List<float>();
	
	PinataCard bonusTicket5;
	PinataCard bonusTicket6;
	PinataCard bonusTicket7;
	
	Transform bonusPlace4;
	Transform bonusPlace5;
	Transform bonusPlace6;
	Transform bonusPlace7;
	Transform bonusPlace8;
	Transform bonusPlace9;
	Transform bonusPlace10;
	
	public static bool pinataShown;
	
	/// <summary>
	/// Default prize table: x is the prize code and y its starting weight, and the y values sum to
	/// 100. Codes below 0.5 are money, 0.5 to under 1 are discounts, and 1 and above are
	/// LotoRewards values. It seeds the live list on FPI and supplies the base weights, looked up
	/// by the same index, in GetPrizeAndIncrementOthers.
	/// </summary>
	public static List<Vector2> bonusPercentAppear = new List<Vector2>()
	{
		new Vector2(0.1f, 31),
		new Vector2(0.2f, 21),
		new Vector2(0.3f, 7),
		new Vector2(0.75f, 3),
		new Vector2(2f, 5),
		new Vector2(3f, 11),
		new Vector2(4f, 11),
		new Vector2(5f, 11),
	};
	
	public static bool bigBunch;
	
	/// <summary>
	/// Seeds the live list from the defaults first when it is null or empty, so the added entry
	/// joins the defaults instead of standing alone.
	/// </summary>
	public static void AddItemInLoto(Vector2 bonusEntry)
	{
		initializeBonusPercents();
		FPI.bonusPercentAppear.Add(bonusEntry);
	}

	/// <summary>
	/// Fills the array from the last index down; each slot comes from its own draw, which reshapes
	/// the weights before the next draw.
	/// </summary>
	public Vector2[] GetXPrizes(int numPrizes)
	{
		Vector2[] results = new Vector2[numPrizes];
		while (numPrizes-- > 0)
			results[numPrizes] = GetPrizeAndIncrementOthers(false);
		
		return results;
	}

	/// <summary>
	/// After the draw, the drawn entry drops to 0.75 of its weight, capped at its default, and
	/// every other entry gains 0.075 of its default plus 0.15. With the defaults, drawing code 0.1
	/// takes it from 31 to 23.25, while code 0.3 rises from 7 to 7.675.
	/// </summary>
	public Vector2 GetPrizeAndIncrementOthers(bool noDiscount = false)
	{
		Vector2 result = GetAPrize(noDiscount);
		List<Vector2> stats2 = FPI.bonusPercentAppear;
		// IndexOf compares the whole vector, weight included, so among equal entries the first is
		// treated as the drawn one.
		int index = stats2.IndexOf(result);
		int statNum = stats2.Count;
		
		while (statNum-- > 0)
		{
			if (statNum == index)
				stats2[statNum] = new Vector2(stats2[statNum].x, Mathf.Min(bonusPercentAppear[statNum].y, 0.75f * stats2[statNum].y));
			else
				stats2[statNum] = new Vector2(stats2[statNum].x, stats2[statNum].y  +  0.075f * bonusPercentAppear[statNum].y  +  0.15f);
		}
		
		FPI.bonusPercentAppear = stats2;
		
		return result;
	}

	/// <summary>
	/// Weighted pick: sums the weights, draws a point in that range and walks the list from the end
	/// until the running sum reaches the point. With defaults (total 100), a draw of 40 passes
	/// codes 5, 4, 3 and 2 (sum 38) and lands on 0.75 at 41. With noDiscount, codes below 1 are
	/// left out of both the sum and the walk.
	/// </summary>
	public Vector2 GetAPrize(bool noDiscount = false)
	{
		initializeBonusPercents();
		List<Vector2> bonusPercentAppear = FPI.bonusPercentAppear;
		int statNum = bonusPercentAppear.Count;
		
		float bonusTotal = 0f;
		
		while (statNum-- > 0)
		{
			if (noDiscount)
			{
				if (bonusPercentAppear[statNum].x < 1f)
					continue;
			}
			
			bonusTotal += bonusPercentAppear[statNum].y;
		}
		
		float itemRnd = Random.Range(0f, bonusTotal);
		statNum = bonusPercentAppear.Count;
		float statCount = 0;
		
		while (statNum-- > 0)
		{
			Vector2 curStat = bonusPercentAppear[statNum]; 
			if (noDiscount && curStat.x < 1f)
				continue;
			statCount += curStat.y;
			if (statCount >= itemRnd)
			{
				return curStat;
			}
		}
		
		// Reached only when no kept entry brings the running sum up to the drawn point, for
		// example when noDiscount skips every entry.
		return bonusPercentAppear[0];
	}
	
	/// <summary>
	/// Copies the defaults, so later reweighting changes only the live list and never the default
	/// table.
	/// </summary>
	static void initializeBonusPercents()
	{
		if (FPI.bonusPercentAppear == null || FPI.bonusPercentAppear.Count == 0)
			FPI.bonusPercentAppear = new List<Vector2>(bonusPercentAppear);
	}

	/// <summary>
	/// numHits++ &gt; 6 tests the old value. Clicks one to seven therefore call HitPinata on the
	/// page, the eighth (numHits going from 7 to 8) calls PinataBusted, and later clicks stop at
	/// the guard.
	/// </summary>
	public void HitPinata()
	{
		if (numHits >= 8)
			return;
		
		Vector3 SmackPlace = Input.mousePosition;
		SmackPlace = UI.camera.ScreenToWorldPoint(SmackPlace);
		SmackPlace.z = -1400;
		AudioController.Play("PinataHit");
		Puppet.instantiate("fairies/BigSmack", SmackPlace);
		if (numHits ++ > 6)
		{
			UI.Get<PinataPage>("pop_getPinata").PinataBusted();
		}
		else
		{
			UI.Get<PinataPage>("pop_getPinata").HitPinata();
		}
	}
	
	/// <summary>
	/// A super pinata takes from nSP while it is above 0 and otherwise from nP; a normal pinata
	/// takes from nP. Saving happens only when there are no player stats or they hold no special
	/// events.
	/// </summary>
	public void FinishPinata()
	{
		AudioController.Play("BB3_SFX_Card_Stack");
		UI.PreloadPage("sc_BuyWithMoney");
		PuppetMaster.SetUpdate(null,"pinataUpdate");
		
		UI.GetButton("pinataButton").available = false;
			FPI.inst.blockNextDebrief = false;
		MissionMaster2.Increment("pinataOpened", 1);
		
		if (isSuper)
        {
			if (SaveObject.Get<KongStats>().nSP > 0)
				SaveObject.Get<KongStats>().nSP--;
			else
				SaveObject.Get<KongStats>().nP--;

            int itemId = -100;

            // Super slots 4 to 7 reuse cards 1 to 4 at their own places, and slots 8 to 10 use
            // cards 5 to 7.
            ShowPrize(4, itemId == 4);
            ShowPrize(5, itemId == 5);
            ShowPrize(6, itemId == 6);
            ShowPrize(7, itemId == 7);
            ShowPrize(8, itemId == 8);
            ShowPrize(9, itemId == 9);
            ShowPrize(10, itemId == 10);
        }
        else
        {
            int itemId = -100;

        	ShowPrize(0, itemId == 0);
			ShowPrize(1, itemId == 1);
			ShowPrize(2, itemId == 2);
			ShowPrize(3, itemId == 3);

			SaveObject.Get<KongStats>().nP--;
		}

        if (GameMaster.playerStats == null || GameMaster.playerStats.specialEvents.Count == 0)
			SaveObject.Save();
	}
	
	/// <summary>
	/// After the delay of 20 given to WaitToDo, an owned normal pinata is started first, then a
	/// super one. With none left, the music volume is restored, the callback fires once and the
	/// super and bigBunch flags are cleared.
	/// </summary>
	public void FinishFinishPinata()
	{
		UI.GetPage("sc_pinata").Hide();
        UI.GetPage("pinata").Hide();
        Master.caller.Call ("shopUpdated");
		UIControl.canControl = false;
		if (FPI.shopShown)
			FPI.UpdateConsumableDisplay();
		RealTimeClock.stopDoublemoneyDecrease = false;
		PuppetMaster.WaitToDo(new System.Action(()=>
		{
			pinataShown = false;
			UIControl.canControl = true;
			
			if (SaveObject.Get<KongStats>().nP > 0)
			{
				isSuper = false;
				FPI.inst.BeginPinataBought(false);
				
				pinataShown = true;
			}
			else if (SaveObject.Get<KongStats>().nSP > 0)
			{
				isSuper = true;
				FPI.inst.BeginPinataBought(true);
                pinataShown = true;
			}
			else
			{
				AudioController.SetCategoryVolume("BGM", 1);
				if (finishPinataCallback != null)
				{
					finishPinataCallback();
					finishPinataCallback = null;
				}
				isSuper = false;
				bigBunch = false;
			}
		}), 20);
	}
	
	/// <summary>
	/// Only queues a doubler; BeginTwiceMoneyForRealReal later turns each queued one into doubler
	/// time.
	/// </summary>
	void BeginTwiceMoney()
    {
        RealTimeClock.Initialize();
        SaveObject.Get<Progress>().willDoubleMoney++;

    }
	
	/// <summary>
	/// A negative remainder counts as 0 before adding 60 * cashDoublerTime, so -5 left with
	/// cashDoublerTime 10 becomes 600.
	/// </summary>
	public static void BeginTwiceMoneyForReal()
	{
		SaveObject.Get<Times>().lastDoubleMoneyUpdate = SaveObject.Get<Times>().now;
		SaveObject.Get<Times>().doubleMoneyTimeLeft = Mathf.Max(0, SaveObject.Get<Times>().doubleMoneyTimeLeft) + 60 * CharacterStats.cashDoublerTime;
		Master.caller.Call("doubleMoneyBegin");
	}

	/// <summary>
	/// p 0 to 3 serves a normal pinata and 4 to 10 a super one; any other value is treated as 10.
	/// The card is activated, tweened over 0.35 s from the start point to its slot, and given a
	/// freshly drawn prize that is also logged.
	/// </summary>
	void ShowPrize(int p, bool noDiscount = false)
	{
		PinataCard pinataTicket = null;
		
		if (p == 0)
			pinataTicket = bonusTicket1;
		else if (p == 1)
			pinataTicket = bonusTicket2;
		else if (p == 2)
			pinataTicket = bonusTicket3;
		else if (p == 3)
			pinataTicket = bonusTicket4;
		else if (p == 4)
			pinataTicket = bonusTicket1;
		else if (p == 5)
			pinataTicket = bonusTicket2;
		else if (p == 6)
			pinataTicket = bonusTicket3;
		else if (p == 7)
			pinataTicket = bonusTicket4;
		else if (p == 8)
			pinataTicket = bonusTicket5;
		else if (p == 9)
			pinataTicket = bonusTicket6;
		else
			pinataTicket = bonusTicket7;

		Transform entryTo = null;
		
		if (p == 0)
			entryTo = bonusPlace0;
		else if (p == 1)
			entryTo = bonusPlace1;
		else if (p == 2)
			entryTo = bonusPlace2;
		else if (p == 3)
			entryTo = bonusPlace3;
		else if (p == 4)
			entryTo = bonusPlace4;
		else if (p == 5)
			entryTo = bonusPlace5;
		else if (p == 6)
			entryTo = bonusPlace6;
		else if (p == 7)
			entryTo = bonusPlace7;
		else if (p == 8)
			entryTo = bonusPlace8;
		else if (p == 9)
			entryTo = bonusPlace9;
		else
			entryTo = bonusPlace10;
		
		pinataTicket.gameObject.SetActive(true);
		pinataTicket.transform.position = bonusPlaceStart.position;
		pinataTicket.transform.DOMove(entryTo.position, 0.35f).SetEase(Ease.OutQuad);
        var prize = GetPrizeAndIncrementOthers(noDiscount).x;
		prevPrizes.Add(prize);
		SetSpriteAndPrize(pinataTicket, prize);
	}

	/// <summary>
	/// Same draw and logging as ShowPrize, but it neither activates the card nor places it at the
	/// start point first.
	/// </summary>
	public void ShowPrizeModular(PinataCard ticket, Vector3 target)
	{
		ticket.transform.DOMove(target, 0.35f).SetEase(Ease.OutQuad);
		
		var prize = GetPrizeAndIncrementOthers().x;
		prevPrizes.Add(prize);
		SetSpriteAndPrize(ticket, prize);
	}
	
	/// <summary>
	/// Codes are truncated to int: 2 queues a money doubler, and 3, 4 and 5 each add one saved
	/// consumable.
	/// </summary>
	void SetPrize(float prize)
	{
		switch((int)prize)
		{
		case 2:
			BeginTwiceMoney();
			break;
		case 3:
			SaveObject.Get<Progress>().chiliBomb++;
			break;
		case 4:
			SaveObject.Get<Progress>().fuelFajita++;
			break;
		case 5:
			SaveObject.Get<Progress>().paparazziPepper++; break;
		}
	}
	
	/// <summary>
	/// Codes below 0.5 pass ten times the code to ShowGetMoney, so 0.2 shows 2. Codes from 0.5 to
	/// under 1 discount a random shop item by that fraction; with no such item, it redraws among
	/// codes of 1 or more, without reweighting, and recurses.
	/// </summary>
	void SetSpriteAndPrize(PinataCard spr, float prize)
	{	
		if (prize < 1)
		{
			if (prize >= 0.5)
			{
				ShopItem product = GetProductToDiscount();
				if (product == null)
				{
					SetSpriteAndPrize(spr, GetAPrize(true).x);
					return;
				}
				SetDiscount(product.stat, prize);
				spr.ShowDiscount(product, prize);
			}
			else
			{
				spr.ShowGetMoney((int)(prize * 10));
			}
			return;
		}

		string doIt = ((LotoRewards)(int)prize).ToString();
		
		SetPrize(prize);
		spr.ShowConsumable(doIt);
	}
	
	void SetDiscount(string product, float prize)
	{
		ShopItem.AddDiscount(product, prize);
	}
	
	ShopItem GetProductToDiscount()
	{
		ShopItem[] stats = Master.caller.Echo<ShopItem>("getAvailableDiscounts");
		int length = stats.Length;
		if (length == 0)
			return null;
		int rnd = Random.Range(0, length);
		return stats[rnd];
	}
	
	void UpdateStatText()
	{
	}
	
	/// <summary>
	/// If the pinata page is hidden, this only shows it and returns; the setup below runs on a call
	/// made while the page is shown.
	/// </summary>
	internal void BeginPinata(bool forceSuper = false)
	{
		if (!isSuper)
			isSuper = SaveObject.Get<KongStats>().sp || forceSuper;
		
		PinataPage.isSuper = isSuper;
		
		if (!UI.GetPage("sc_pinata").isShown)
		{
			UI.GetPage("sc_pinata").Show();
			return;
		}
		
		prevPrizes.Clear();

		UI.GetButton("pinataButton").available = true;
		UI.GetButton("pinataContinue").gameObject.SetActive(false);

		UI.GetPage("pinata").Show();
		numHits = 0;
		time = 180;
		Transform pinataPage = UI.GetPage("sc_pinata").transform;
		bonusTicket1 = pinataPage.FindChild("bonusTicket1").GetComponent<PinataCard>();
		bonusTicket2 = pinataPage.FindChild("bonusTicket2").GetComponent<PinataCard>();
		bonusTicket3 = pinataPage.FindChild("bonusTicket3").GetComponent<PinataCard>();
		bonusTicket4 = pinataPage.FindChild("bonusTicket4").GetComponent<PinataCard>();

		bonusTicket5 = pinataPage.FindChild("bonusTicket5").GetComponent<PinataCard>();
		bonusTicket6 = pinataPage.FindChild("bonusTicket6").GetComponent<PinataCard>();
		bonusTicket7 = pinataPage.FindChild("bonusTicket7").GetComponent<PinataCard>();

		
		bonusTicket1.gameObject.SetActive(false);
		bonusTicket2.gameObject.SetActive(false);
		bonusTicket3.gameObject.SetActive(false);
		bonusTicket4.gameObject.SetActive(false);

		bonusTicket5.gameObject.SetActive(false);
		bonusTicket6.gameObject.SetActive(false);
		bonusTicket7.gameObject.SetActive(false);

		bonusPlaceStart = pinataPage.FindChild("bonusPlaceStart");
		bonusPlace0 = pinataPage.FindChild("bonusPlace0");
		bonusPlace1 = pinataPage.FindChild("bonusPlace1");
		bonusPlace2 = pinataPage.FindChild("bonusPlace2");
		bonusPlace3 = pinataPage.FindChild("bonusPlace3");
		
		bonusPlace4 = pinataPage.FindChild("bonusPlace4");
		bonusPlace5 = pinataPage.FindChild("bonusPlace5");
		bonusPlace6 = pinataPage.FindChild("bonusPlace6");
		bonusPlace7 = pinataPage.FindChild("bonusPlace7");
		bonusPlace8 = pinataPage.FindChild("bonusPlace8");
		bonusPlace9 = pinataPage.FindChild("bonusPlace9");
		bonusPlace10 = pinataPage.FindChild("bonusPlace10");
		
		UpdateStatText();
		
		UI.PreloadPage("sc_shop");
	}
	
	public string GetShownTime()
	{
		// Integer division, so time 180 gives 30.
		return UI.TimifyTenths(time/6);
	}
	
	public string GetShownPercent()
	{
		return Mathf.CeilToInt(numHits).ToString();
	}
	
	public string GetWholeMessage()
	{
		return GetShownPercent() + "% CHANCES TO GET SECOND REWARD IN\n" + GetShownTime() + "SECONDS";
	}

	/// <summary>
	/// Drains the queue, decrementing before each grant, so two queued doublers add the doubler
	/// time twice.
	/// </summary>
	internal static void BeginTwiceMoneyForRealReal()
	{
		while (SaveObject.Get<Progress>().willDoubleMoney > 0)
        {
            SaveObject.Get<Progress>().willDoubleMoney--;
			BeginTwiceMoneyForReal();
        }
	}
}
