/*
 * A shop card button that mirrors whichever ShopItem in the current shop section has the same
 * shopSlot. On a section-change message it unlinks the old item, searches FPI.currentSection for a
 * match, links the two through myProxy and sets available from the result. The immediate variant
 * redraws at once. The normal variant stores UpdateToNewProxy in flipAction, then either redraws
 * at once (x > 200) or asks FPI for a card flip after a delay based on position. FlipTransition
 * runs and clears the stored action. UpdateToNewProxy copies sprites, badges, lock and gauge from
 * the item, or hides everything when nothing matched.
 */
using UnityEngine;
using System;

public class ShopButtonProxy : UIButton {
	
	public int shopSlot;
	
	 ShopItem toProxy;
	System.Action flipAction;
	
	tk2dSprite buttonSprite;
	tk2dSprite mainSprite;
	Renderer highlightSprite;
	GameObject canBuySprite;
	
	bool transitting = false;
	
	public tk2dSprite gauge;
	public tk2dSlicedSprite gaugeInside;
	
	GameObject newSprite;
	
	Renderer shadow;
	
	Renderer locked;
	
	public bool instantMe=false;
	
	GameObject discountSprite;
	/// <summary>
	/// Children are looked up by fixed names (graph, highlight, gauge, gauge/gaugeInside, buyable,
	/// discount, new). If any of these is missing, FindChild returns null and the GetComponent or
	/// gameObject call after it throws.
	/// </summary>
	protected override void Awake2() {
		base.Awake2();
		Master.caller.Listen("changedShopSection", OnChangedShopSection);
		Master.caller.Listen("changedShopSectionImmediate", OnChangedShopSectionImmediate);
		
		buttonSprite = GetComponent<tk2dSprite>();
		mainSprite = transform.FindChild("graph").GetComponent<tk2dSprite>();
		// If the card has no lock child, this only logs and locked stays null. UpdateToNewProxy
		// skips locked when it is null.
		try {
		locked = mainSprite.transform.FindChild("lock").GetComponent<Renderer>();
			} catch {
			Debug.Log(transform.parent.name + "             HADHAHAHHHHHHHHHHH");
		}
		highlightSprite = transform.FindChild("highlight").GetComponent<Renderer>();
		gauge= transform.FindChild("gauge").GetComponent<tk2dSprite>();
		gaugeInside= transform.FindChild("gauge/gaugeInside").GetComponent<tk2dSlicedSprite>();
		highlightSprite.enabled=false;
		canBuySprite = transform.FindChild("buyable").gameObject;
		discountSprite =transform.FindChild("discount").gameObject;
		//shadow 
		if (transform.parent.FindChild("shadow")) {
			shadow = transform.parent.FindChild("shadow").GetComponent<Renderer>();
			shadow.transform.parent = transform.parent.parent;
			shadow.GetComponent<CardShadow>().toFollow = transform;
		}
		
		newSprite = transform.FindChild("new").gameObject;
		newSprite.SetActive(false);
		
		canBuySprite.SetActive(false);
		discountSprite.SetActive(false);
		
		// Local z offsets layer the children: the highlight sits just in front of the card, the
		// art and gauge at -20, the discount badge at -39, and the buyable and new badges at -40.
		placeZ(highlightSprite.transform, -0.1f);
		placeZ(mainSprite.transform, -20);
		placeZ(canBuySprite.transform, -40);
		placeZ(discountSprite.transform, -39);
		placeZ(gauge.transform, -20);
		placeZ(newSprite.transform, -40);
	}
	
	void OnChangedShopSectionImmediate() {
		transitting=true;
		ShopItem[] found = FPI.currentSection.GetComponentsInChildren<ShopItem>();
		int index = found.Length;
		// Clears the old item's back-link before searching, so that item no longer points at this
		// button.
		if (toProxy != null) {
			toProxy.myProxy=null;
		}
		toProxy = null;
		// Walks from the end without breaking, so when several items share this slot, the one with
		// the lowest index wins.
		while(index-->0) {
			if (found[index].shopSlot == shopSlot)
				toProxy = found[index];
		}
		if (toProxy != null) {
			toProxy.myProxy =this;
		}
		available = (toProxy!=null);
		
		int chargingTime = (int)((transform.position.x+700-transform.position.y)*.02f);
		UpdateToNewProxy();
	}
	
	public void placeZ(Transform toPlace, float z) {
		Vector3 temp = toPlace.transform.localPosition;
		temp.z = z;
		toPlace.transform.localPosition= temp;
	}
	
	void OnUpdateProxies() {
		
	}
	
	void OnChangedShopSection() {
		transitting = true;
		ShopItem[] found = FPI.currentSection.GetComponentsInChildren<ShopItem>();
		int index = found.Length;
		if (toProxy != null) {
			toProxy.myProxy = null;
		}
		toProxy = null;
		while(index-->0) {
			if (found[index].shopSlot == shopSlot) 
				toProxy=found[index];
		}
		if (toProxy != null) {
			toProxy.myProxy =this;
		}
		available = (toProxy != null);
		
		
		flipAction = UpdateToNewProxy;
		
		// Delay example: at position (100, 300) the delay is (100 + 700 - 300) * 0.02 = 10, so
		// cards further right or lower wait longer before PuppetMaster.WaitToDo triggers the flip.
		int chargingTime = (int)((transform.position.x+700-transform.position.y)*.02f);
		if (transform.position.x > 200f) 
			UpdateToNewProxy();
			else
			PuppetMaster.WaitToDo(()=>FPI.inst.CardFlip(this), chargingTime);
	}
	
	/// <summary>
	/// Clearing transitting here lets OnUpdateMyProxy refresh badges again after the switch.
	/// </summary>
	public void UpdateToNewProxy() {
		transitting = false;
		//flip me at the middle of the transition
		
		if (toProxy==null) {
			buttonSprite.GetComponent<Renderer>().enabled = false;
			mainSprite.GetComponent<Renderer>().enabled = false;
			
			
			canBuySprite.SetActive(false);
			discountSprite.SetActive(false);
			newSprite.SetActive(false);
			
			highlightSprite.enabled=false;
			gauge.gameObject.SetActive(false);
			if (locked)
				locked.enabled=false;
			if (shadow) 
				shadow.enabled=false;
		} else {
			buttonSprite.GetComponent<Renderer>().enabled= true;
			mainSprite.GetComponent<Renderer>().enabled = true;
			buttonSprite.SetSprite(toProxy.buttonSpr.CurrentSprite.name);
			mainSprite.SetSprite(toProxy.mainSpr.CurrentSprite.name);
			
			canBuySprite.SetActive(toProxy.canBeBought);
			discountSprite.SetActive(toProxy.discount>0);
			newSprite.SetActive(toProxy.isNew);
			//show gauge + fill + frame
			gauge.gameObject.SetActive(true);
			if (locked)
				locked.enabled= !toProxy.isAvailable;
			// The gauge background is chosen by the colour word in the button sprite name, checked
			// in order blue, green, pink, orange, and the first match wins. If no word matches,
			// the gauge keeps its previous sprite.
			if (toProxy.buttonSpr.CurrentSprite.name.Contains("blue")) {
				gauge.SetSprite("ui_card_levelbar_bg_blue");
			} else if (toProxy.buttonSpr.CurrentSprite.name.Contains("green")) {
				gauge.SetSprite("ui_card_levelbar_bg_green");
			} else if (toProxy.buttonSpr.CurrentSprite.name.Contains("pink")) {
				gauge.SetSprite("ui_card_levelbar_bg_pink");
			} else if (toProxy.buttonSpr.CurrentSprite.name.Contains("orange")) {
				gauge.SetSprite("ui_card_levelbar_bg_orange");
			}
			
			if (toProxy.selected) {
				highlightSprite.enabled=true;
				GroupSelectMe(true);	
			}
			
			updateGauge();
			

			if (shadow) {
				shadow.enabled = true;
				shadow.transform.rotation = transform.rotation;
			}
		}
		instantMe=false;
	}
	/// <summary>
	/// Fill width is level / maxLevel * 80, clamped to 6..80, with the level truncated to int. For
	/// example, level 3 of 10 gives 24x6, and level 1 of 100 gives 0.8, which is raised to 6. At
	/// level 0 the fill is hidden.
	/// </summary>
	void updateGauge() {
		if (toProxy.level>0) {
			gaugeInside.gameObject.SetActive(true);
			gaugeInside.dimensions = new Vector2(Mathf.Clamp(((int)toProxy.level)/(float)toProxy.maxLevel*80f,6,80),6);
		} else {
			gaugeInside.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Runs the pending action at most once and clears it, so further calls do nothing until a new
	/// action is stored.
	/// </summary>
	void FlipTransition() {
		if (flipAction!=null) {
			flipAction();
			flipAction=null;
		}
	}
	
	/// <summary>
	/// The selection is ignored when no item is linked (Unity's implicit bool also treats destroyed
	/// objects as none) or when the item's own button is unavailable. Otherwise the base selection
	/// runs and the item is shown in the shop extension.
	/// </summary>
	protected override void CleanSelect(bool instant) {
		if (toProxy) {
			if(!toProxy.myButton.available) {
				return;
			}
			base.CleanSelect(instant);
			FPI.shopItemExtension.showItem(toProxy);
		}
	}
	
	/// <summary>
	/// A non-instant select defers the highlight to the flip. A new item has its new flag cleared
	/// in the saved Progress, and shopUpdated is broadcast so listeners such as ShopNotification
	/// recheck.
	/// </summary>
	void OnSelect(bool instant) {
		if (instant) {
			highlightSprite.enabled=true;	
		} else {
			flipAction = ()=>highlightSprite.enabled=true;
			FPI.inst.CardFlip(this);
		}
		if (toProxy.isNew) {
			toProxy.newInfo.SetValue(SaveObject.Get<Progress>(), false);
			toProxy.isNew = false;
			Master.caller.Call("shopUpdated");
			newSprite.SetActive(false);
		}
	}
	
	void OnUnSelect(bool instant) {
		highlightSprite.enabled =false;
	}
	
	
	/// <summary>
	/// Skipped while transitting, so the badges and gauge do not change before the card has
	/// switched to its new item.
	/// </summary>
	internal void OnUpdateMyProxy() {
		if (!transitting) {
			canBuySprite.SetActive(toProxy.canBeBought);
			discountSprite.SetActive(toProxy.discount >0);
			updateGauge();
		}
	}
	
}
