/*
 * A reward card shown after a pinata opens. It shows a shop discount, a consumable or a cash
 * prize, and each Show* method picks one of three child "cores". Each card first plays an appear
 * animation face-down. When it is selected it flips, with an extra shake, glow and sparkles for
 * rare cards. Unopened cards answer the "pinataCard?" echo, and when none answer, the continue
 * button appears. Once the player has opened enough pinatas, a single selection broadcasts
 * "OpenAllCards" so that every card flips after its own random delay.
 */
using System;
using UnityEngine;
using DG.Tweening;
using I2.Loc;

public class PinataCard:UIButton
{
	public tk2dTextMesh discountText;
	public tk2dTextMesh descriptionText;
	public GameObject discountCore;
	public GameObject consumableCore;
	public GameObject cashCore;
	public tk2dSprite cardBG;
	ShopItem item;

	public Color[] colors;

	GameObject currentCore;

	Localize locoCardTitleText;
	Localize locoCardDescriptionText;

	tk2dSprite rays;
	tk2dBaseSprite glow;

	bool isDiscount = false;
	bool isRare = false;
	/// <summary>
	/// Guards against flipping twice. OnSelect sets it, and OnSelectOnAllCards clears it just
	/// before calling OnSelect so that call is not blocked.
	/// </summary>
	bool alreadyOPenedOnAllCards;
	public bool isMissionReward;

	protected override void Awake2 ()
	{
		base.Awake2 ();
		rays = transform.FindChild("core/back/rays").GetComponent<tk2dSprite>();
		glow = transform.FindChild("core/back/glow").GetComponent<tk2dBaseSprite>();

		// The choice of listener depends on isMissionReward as set before Awake2 runs. Mission
		// cards are destroyed on "rewardReceived" instead of joining "OpenAllCards".
		if(isMissionReward)
			Master.caller.Listen("rewardReceived",OnRewardReceived);
		else
			Master.caller.Listen("OpenAllCards",OnOpenAllCards);
	}

	void OnDisable()
	{
		Master.caller.CancelListen("rewardReceived",OnRewardReceived);
	}

	protected override void OnDestroy()
	{
		if(!isMissionReward)
			Master.caller.CancelListen("OpenAllCards",OnOpenAllCards);
		base.OnDestroy();
	}

	void OnRewardReceived()
	{
		Destroy(gameObject);
	}

	void OnOpenAllCards()
	{
		// The card that triggered the broadcast already has the flag set, so it is skipped here.
		// Every other card schedules its own flip after a random 5 to 19 ticks (Range with int
		// bounds excludes 20), which staggers the reveals.
		if(alreadyOPenedOnAllCards)
			return;
		alreadyOPenedOnAllCards = true;
		PuppetMaster.WaitToDo(OnSelectOnAllCards,UnityEngine.Random.Range(5,20));
	}
	void OnSelectOnAllCards()
	{
		alreadyOPenedOnAllCards = false;
		OnSelect();
	}

	internal void ShowDiscount(ShopItem item,float prize)
	{
		transform.rotation = new Quaternion();
		transform.localScale = new Vector3(1,1,1);
		cashCore.SetActive(false);
		isDiscount = true;

		consumableCore.SetActive(false);
		currentCore = discountCore;
		currentCore.SetActive(true);

		tk2dTextMesh textMesh = currentCore.transform.FindChild("Rebates/rebateParent/rebatePrice").GetComponent<tk2dTextMesh>();

		// Shows the amount saved, fullPrice minus neededMoney. For example, 1000 and 700 give 300.
		textMesh.text = UI.spacify(item.fullPrice-item.neededMoney);
		textMesh.Commit();
		textMesh.GetComponentInParent<CenterMe>().UpdateMe();

		this.item = item;


		// isDiscount is true only while UpdateMe runs, which makes it pick the red background and
		// tint the discount core's own frontBG. It is reset right after.
		UpdateMe();

		// Drops the fraction, so 0.375 shows "-37%". Prizes above 0.5 count as rare.
		discountText.text = "          -"+((int)(prize*100))+"%";

		isDiscount = false;
		discountText.transform.parent.gameObject.SetActive(false);
		isRare = prize>0.5f;
	}

	void UpdateMe()
	{

		alreadyOPenedOnAllCards = false;

		// Registers this card as unopened until OnSelect removes it again.
		Master.caller.ListenEcho("pinataCard?",OnCheckPinataCard);
		transform.FindChild("core/back").transform.localPosition = new Vector3(0,0,1);
		// The shop's parent object name chooses the card colour. A name not listed leaves the
		// sprite and colour as they were.
		string name = item.transform.parent.name;

		locoCardTitleText = currentCore.transform.FindChild("title").GetComponent<Localize>();
		if(currentCore.transform.FindChild("description"))
			locoCardDescriptionText = currentCore.transform.FindChild("description").GetComponent<Localize>();

		tk2dTextMesh titleMesh = currentCore.transform.FindChild("title").GetComponent<tk2dTextMesh>();
		tk2dSprite cardBGToTurnBack = cardBG;

		if(isDiscount)
		{
			cardBG.SetSprite("ui_card_large_full_red");
			// cardBG is swapped for a moment so the colour branches below tint frontBG. It is
			// restored afterwards.
			cardBG = currentCore.transform.FindChild("frontBG").GetComponent<tk2dSprite>();
		}

		if(name == "mainShop")
		{
			cardBG.SetSprite("ui_card_large_full_blue");
			titleMesh.color = colors[0];
		}
		else if(name == "opponentShop")
		{
			cardBG.SetSprite("ui_card_large_full_orange");
			titleMesh.color = colors[2];
		}
		else if(name == "enemyShop")
		{
			cardBG.SetSprite("ui_card_large_full_pink");
			titleMesh.color = colors[1];
		}
		else if(name == "consumableShop")
		{
			cardBG.SetSprite("ui_card_large_full_green");
			titleMesh.color = colors[3];
		}
		else if(name == "sc_BuyWithMoneySection3")
		{
			cardBG.SetSprite("ui_card_large_half_green");
			titleMesh.color = colors[3];
		}

		if(isDiscount)
			cardBG = cardBGToTurnBack;

		locoCardTitleText.SetTerm(item.curTitle);


		UpdateGraphic();

		if(Loto.isSuper)
			transform.localScale = new Vector3(0.75f,0.75f,0.75f);

		Begin();
		// Ends rotated 180 degrees on y, face-down; CardFlip's two 90-degree turns bring it back
		// around.
		transform.rotation = Quaternion.Euler(0,180,0);
	}

	bool OnCheckPinataCard()
	{
		return true;
	}

	void UpdateGraphic()
	{
		string defi = item.spriteDefinition;
		
		
		// Keeps the text from the second-to-last underscore onward. For example, "a_b_c_d" gives
		// "_c_d", and the icon becomes "ui_icon_large_c_d". The definition needs at least two
		// underscores.
		int x = defi.LastIndexOf('_');
		x = defi.LastIndexOf('_',x-1);
		defi = defi.Substring(x);
		
		
		currentCore.transform.FindChild("item").GetComponent<tk2dSprite>().SetSprite("ui_icon_large"+defi);
	}

	internal void ShowConsumable(string sprName)
	{
		transform.rotation = new Quaternion();
		transform.localScale = new Vector3(1,1,1);
		discountCore.SetActive(false);
		cashCore.SetActive(false);
		currentCore = consumableCore;
		currentCore.SetActive(true);

		try{
			// Asks the listeners for ShopItem replies under that name and uses the first one. If
			// the lookup throws, only an error is logged.
			item = Master.caller.Echo<ShopItem>(sprName)[0];
		}catch{ Debug.LogError(sprName+" NOT FOUND MOTHAFOCKA!"); }

		isRare = (sprName == "twiceMoney");

		UpdateMe();

		// Only the consumable core sets a description here. locoCardDescriptionText is found in
		// UpdateMe when the core has a "description" child.
		locoCardDescriptionText.SetTerm(item.curDescription);

	}

	void OnSelect()
 	{
		if(alreadyOPenedOnAllCards)
			return;
		alreadyOPenedOnAllCards = true;
		// Once the saved nP plus nSP reaches 3, Loto.bigBunch stays set, and every later first
		// selection opens all cards.
		if(SaveObject.Get<KongStats>().nP+SaveObject.Get<KongStats>().nSP>=3 || Loto.bigBunch)
		{
			Loto.bigBunch = true;
			Master.caller.Call("OpenAllCards");
		}


		if(isRare)
		{
			AudioController.Play("PercussionStinger_1");
			

			available = false;

			// Each shake is jumped to its end and played backwards. OnRewind then fires CardFlip
			// once the reversed shake reaches the start, about 0.9 s later. During that time the
			// glow fades in.
			var tween = transform.DOShakeRotation(0.9f,new Vector3(0,0,5),20,90).OnRewind(CardFlip);
			tween.Goto(0.9f);
			tween.PlayBackwards();

			tween = transform.DOShakePosition(1f,new Vector3(30,30,0),20,90);
			tween.Goto(1f);
			tween.PlayBackwards();


			glow.GetComponent<Renderer>().enabled = true;
			glow.color = new Color(1,1,1,0);
			glow.DOSpriteColor(new Color(1,1,1,1),0.9f).SetEase(Ease.InQuad);

		}else 
		{
			CardFlip();
		}
		
		// Removing this card's responder before the check means the last card opened sees nobody
		// left.
		Master.caller.CancelListenEcho("pinataCard?",OnCheckPinataCard);

		ShowNextIfNothingLeft();
 	}

	private void ShowNextIfNothingLeft()
	{
		// if there is some card left retunr
		if(CheckIfSomePinataCardLeft())
			return;

		// else there s nother to show
		// show the "coninue" button
		PuppetMaster.WaitToDo(ShowFinshPinataButton, 30);

	}

	void ShowFinshPinataButton()
	{
		if(!isMissionReward)
			// show the "coninue" button
			UI.GetButton("pinataContinue").gameObject.SetActive(true);
		else
			// show the "coninue" button
			UI.GetButton("missionContinue").gameObject.SetActive(true);
	}

	bool CheckIfSomePinataCardLeft()
	{
		// Returns the result of echoing "pinataCard?" to the cards that still have their responder
		// registered.
		return Master.caller.Echo("pinataCard?");
	}



	public void CardFlip()
	{
		AudioController.Play ("BB3_SFX_Card_Flips");

		available = false;

		float dur = UnityEngine.Random.Range(0.1f,0.15f);
		float dur2 = UnityEngine.Random.Range(0.1f,0.15f);
		// The two 90-degree local turns run back to back, with the second delayed by the first's
		// random duration, for 180 degrees in total. OnCardFlipTransition fires at the halfway
		// point, when the card is edge-on.
		transform.DORotate(new Vector3(0,90,0),dur,RotateMode.LocalAxisAdd).SetEase(Ease.InQuad).OnComplete(OnCardFlipTransition);
		transform.DORotate(new Vector3(0,90,0),dur2,RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad).SetDelay(dur);


		transform.FindChild("core").DOLocalMoveY(30,dur).SetEase(Ease.OutQuad);
		transform.FindChild("core").DOLocalMoveY(0,dur2).SetEase(Ease.InQuad).SetDelay(dur);
		
		if(isRare)
		{
			AudioController.Play("BB3_SFX_Card_Flip_Celebration_03");
			Puppet.instantiate("ui/cardSparkles",transform.position-new Vector3(0,0,70));
		}
	}

	void OnCardFlipTransition()
	{
		discountText.transform.parent.gameObject.SetActive(true);
		// The back layer's z goes from 1 to 10 while the card is edge-on, so the layer swap cannot
		// be seen.
		transform.FindChild("core/back").transform.localPosition = new Vector3(0,0,10);

		Vector3 rot = transform.FindChild("core").rotation.eulerAngles;;
		rot.z = UnityEngine.Random.Range(-2f,2f);
		transform.FindChild("core").rotation = Quaternion.Euler(rot);

		discountText.transform.parent.gameObject.SetActive(true);

		ShowCardFlipGlow();
	}

	void ShowCardFlipGlow()
	{
		//spark part
		rays.GetComponent<Renderer>().enabled = true;
		glow.GetComponent<Renderer>().enabled = true;


		rays.transform.rotation = new Quaternion();
		rays.transform.DORotate(new Vector3(0,0,120),1.1f,RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetDelay(0.1f);
		rays.transform.localScale = new Vector3(0,0,1);
		rays.transform.DOScale(1f,0.55f).SetEase(Ease.OutQuart);
		rays.transform.DOScale(0,0.55f).SetDelay(0.55f).SetEase(Ease.InQuart);


		glow.color = new Color(1,1,1,0);
		glow.DOSpriteColor(new Color(1,1,1,1),0.2f).SetEase(Ease.OutQuad);
		// At 0.75 s the glow dims to alpha 0.33 for rare cards, which then start the endless
		// pulse, or to 0 for others, which hide both glow and rays.
		glow.DOSpriteColor(new Color(1,1,1,isRare?0.33f:0f),0.75f).SetDelay(0.75f).SetEase(Ease.InQuad).OnComplete(delegate
         {
			if(isRare)
				BeginGlowBoucle();
			else
			{
				glow.GetComponent<Renderer>().enabled = false;
				rays.GetComponent<Renderer>().enabled = false;
			}
		});

	}

	void BeginGlowBoucle() 
	{
		glow.GetComponent<Renderer>().enabled = true;
		GlowBoucle1();

		
		rays.GetComponent<Renderer>().enabled = false;
	}

	void GlowBoucle2()
	{
		// Stops the pulse loop once the card is inactive. Otherwise GlowBoucle1 and GlowBoucle2
		// keep calling each other through OnComplete.
		if(!gameObject.activeInHierarchy)
			return;
		glow.DOSpriteColor(new Color(1,1,1,0.25f),1f).SetEase(Ease.InQuad).OnComplete(GlowBoucle1);
	}
	
	void GlowBoucle1()
	{

		if(!gameObject.activeInHierarchy)
			return;

		glow.DOSpriteColor(new Color(1,1,1,0.75f),0.75f).SetEase(Ease.OutQuad).OnComplete(GlowBoucle2);
	}

	internal void Begin()
	{
		alreadyOPenedOnAllCards = false;

		available = false;

		// Captures the target scale first, so the 0.75 scale set for Loto.isSuper is kept as the
		// end of the grow-in.
		Vector3 sc = transform.localScale;
		transform.localScale = new Vector3(0.25f,0.25f,1);
		transform.DOScale(sc,0.5f);

		rays.GetComponent<Renderer>().enabled = false;
		glow.GetComponent<Renderer>().enabled = true;

		glow.color = new Color(1,1,1,1);
		glow.DOSpriteColor(new Color(1,1,1,0),1f).SetDelay(0.55f).SetEase(Ease.OutQuad);

		// The card can't be selected until 25 ticks have passed, so a tap during the appear
		// animation does nothing.
		PuppetMaster.WaitToDo(delegate{
			available = true;
		},25);

		transform.DORotate(new Vector3(0,180,UnityEngine.Random.Range(-3f,3f)),0.4f);
	}

	internal void ShowGetMoney(int p)
	{
		alreadyOPenedOnAllCards = false;
		// p arrives 1-based. After decrementing, 2 marks the rare prize, and the value is clamped
		// into the current chest level's row. For example, p = 5 with a 3-entry row uses index 2.
		p--;
		transform.rotation = new Quaternion();
		transform.localScale = new Vector3(1,1,1);

		isRare = (p==2);

		consumableCore.SetActive(false);
		discountCore.SetActive(false);
		currentCore = cashCore;
		currentCore.SetActive(true);

		discountText.transform.parent.gameObject.SetActive(false);


		int golds = ShopStats.chestCash[SaveObject.Get<Progress>().chestLevel][Mathf.Clamp(p,0,ShopStats.chestCash[SaveObject.Get<Progress>().chestLevel].Length-1)];
		string spr = ShopStats.chestGraph[SaveObject.Get<Progress>().chestLevel][Mathf.Clamp(p,0,ShopStats.chestGraph[SaveObject.Get<Progress>().chestLevel].Length-1)];


		// The gold is added to the save when the card is shown, not when it is flipped.
		SaveObject.Get<Progress>().golds += golds;

		currentCore.transform.FindChild("discountSpr/discountText").GetComponent<tk2dTextMesh>().text = UI.spacify(golds);
		currentCore.transform.FindChild("discountSpr/discountText").GetComponent<tk2dTextMesh>().Commit();
		currentCore.transform.FindChild("discountSpr/discountText").GetComponentInParent<CenterMe>().UpdateMe();


		cardBG.SetSprite("ui_card_large_yellow");
		currentCore.transform.FindChild("item").GetComponent<tk2dSprite>().SetSprite(spr);

		transform.rotation = Quaternion.Euler(0,180,UnityEngine.Random.Range(0,2));
		if(Loto.isSuper)
			transform.localScale = new Vector3(0.75f,0.75f,0.75f);

		Begin();

		// The responder is registered after Begin here, whereas UpdateMe registers it before.
		Master.caller.ListenEcho("pinataCard?",OnCheckPinataCard);
	}
}
