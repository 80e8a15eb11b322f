/*
 * Drives one shop entry from saved progress. Awake resolves the cost table and the Progress fields
 * named by stat and availableVariable through reflection, and subscribes to the message bus on
 * Master.caller. UpdateMe reads the level, picks the next price, swaps in a locked sprite when the
 * entry is unavailable, and refreshes its ShopItemPart children and proxy. Discounts are stored
 * per stat in Progress, stack multiplicatively and are removed when a level is bought. Buy raises
 * the level, charges the price and broadcasts shopUpdated. OnDestroy removes the same
 * subscriptions that Awake made.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;

public class ShopItem : MonoBehaviour
{
    public int shopSlot;
    
    /// <summary>
    /// Name of the Progress field holding the level; it is also the discount key and the value
    /// tested against opponent2 in the tutorial.
    /// </summary>
    public string stat;
    
    /// <summary>
    /// When set, names a static ShopStats field whose int array replaces the serialized costs.
    /// </summary>
    public string costLookup;

    /// <summary>
    /// Names a bool Progress field for availability, and with New appended the new flag. Empty
    /// means availability is never re-read.
    /// </summary>
    public string availableVariable;

    [SerializeField]
    private string[] title;
    [SerializeField]
    private string[] description;
    [SerializeField]
    private string unavailableDescription;
    [SerializeField]
    private int[] costs;

    [System.NonSerialized]
    public bool isAvailable = true;
    [System.NonSerialized]
    public string spriteDefinition;
	
	public FieldInfo availableInfo;
	public FieldInfo newInfo;
	FieldInfo levelInfo;

	public int opponentNum = -1;
	
	[System.NonSerialized]
	public ObscuredInt level;
	[System.NonSerialized]
	public int cost;
    
    ShopItemPart[] childs;
	
	public bool consumable;
    
    Progress prog;
	
	public UIButton myButton;
	
	GameObject buyable;
	
	public tk2dSprite buttonSpr;
	public tk2dSprite mainSpr;
	public ShopButtonProxy myProxy;
	
	public bool selected;
	
	public bool isNew;

	GameObject newC;

	public ProxyForMoneyShop myProxy2;

	string baseSpriteDefinition;
    
    /// <summary>
    /// The cost lookup and reflection must come before the closing UpdateMe, which reads levelInfo
    /// and costs. The child named graph must exist, since its current sprite name becomes the base
    /// sprite.
    /// </summary>
    protected virtual void Awake()
    {
		if (!string.IsNullOrEmpty(costLookup))
		{
			costs = (System.Int32[])typeof(ShopStats).GetField(costLookup).GetValue(null);
		}
        myButton = GetComponent<UIButton>();
        prog = SaveObject.Get<Progress>();
        Master.caller.Listen("SaveUpdated", UpdateLinkToSaveObject);
        Master.caller.Listen("shopUpdated", UpdateMe);
        Master.caller.Listen("shopUpdatedFromTuto", UpdateMeFromTuto);
        Master.caller.ListenEcho("checkCanBeBought", canBeBoughtCallback);
        Master.caller.ListenEcho("checkCanBeBought" + transform.parent.name, canBeBoughtCallback);
        Master.caller.ListenEcho("checkCanBeBought" + transform.parent.name+"New", isNewCalback);
		
        Master.caller.ListenEcho<ShopItem>("getAvailableDiscounts", canBeDiscountedCallback);
        Master.caller.ListenEcho<Vector2>("checkBoughtAdvancement", OnCheckBought);
        
		levelInfo = typeof(Progress).GetField(stat);
		
		buyable = transform.FindChild("buyable").gameObject;
		
		if (!string.IsNullOrEmpty( availableVariable))
			availableInfo = typeof(Progress).GetField(availableVariable);
        if (!string.IsNullOrEmpty(availableVariable))
			newInfo = typeof(Progress).GetField(availableVariable+"New");
		
		childs = GetComponentsInChildren<ShopItemPart>();
        baseSpriteDefinition = spriteDefinition = transform.FindChild("graph").GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;

        for (int i = childs.Length; i-- > 0; )
		{
			childs[i].Initialize(this);
		}
		
		buttonSpr = GetComponent<tk2dSprite>();
        try
        {
            mainSpr = transform.FindChild("graph").GetComponent<tk2dSprite>();
        }
        catch
        {
        }

        UpdateMe();
    }

    /// <summary>
    /// Consumables report (0, 0); other entries report their level against the number of cost
    /// steps.
    /// </summary>
    private Vector2 OnCheckBought()
    {
        if (consumable)
            return new Vector2(0, 0);

        return new Vector2(level, maxLevel);
    }

    bool isNewCalback()
    {
        checkIfNew();

		return isNew;
    }

    void UpdateLinkToSaveObject()
    {
        prog = SaveObject.Get<Progress>();
        UpdateMe(true);
    }

    private void UpdateMeFromTuto()
    {
        UpdateMe(true);
    }
	
	public virtual void UpdateMe()
	{
		UpdateMe(false);
	}
	
	/// <summary>
	/// everybody forces a refresh even when the object is inactive. At max level the price is the
	/// last cost, a consumable always pays the first, and otherwise costs[level] is used: with
	/// three costs, level 2 pays costs[2], and level 3 is max and also shows costs[2].
	/// </summary>
	public virtual void UpdateMe(bool everybody)
	{
        if (!gameObject.activeInHierarchy && !everybody)
            return;

		try
        {
			// If the cast fails, an error is logged and the previous level is kept.
			level = (ObscuredInt)levelInfo.GetValue(prog);
		}
		catch
		{
			Debug.LogError(stat + " not converted");
		}



        checkIfAvailable();
        checkIfNew();

        if (isMaxLevel)
        {
            cost = costs[costs.Length - 1];
            MaxLevel();
        }
        else
        {

			if (consumable)
			{
				cost = costs[0];
			}
			else
			{
				cost = costs[level];
			}

			if (!hasEnoughMoney)
			{
				NotEnoughMoney();
			}
			else
			{
				Available();
			}
        }
		
		if (isAvailable)
		{
			spriteDefinition = baseSpriteDefinition;
		}
		else
		{
			// Falls back to the base sprite when the collection has no locked variant (id -1).
			spriteDefinition = baseSpriteDefinition + "_locked";
			if (transform.FindChild("graph").GetComponent<tk2dSprite>().Collection.GetSpriteIdByName(spriteDefinition) == -1)
				spriteDefinition = baseSpriteDefinition;
		}
		
        transform.FindChild("graph").GetComponent<tk2dSprite>().SetSprite(spriteDefinition);

        updateFields();

		if (myProxy != null)
			myProxy.OnUpdateMyProxy();
		
		// Follows canBeBoughtCallback, so it stays hidden for consumables.
		buyable.SetActive(canBeBoughtCallback());
    }

    private void checkIfNew()
    {
        if (newInfo != null)
        {
            isNew = (bool)newInfo.GetValue(SaveObject.Get<Progress>());
            if (isNew)
                makeNew();
            else
                makeUnNew();
        }
        else
        {
            makeUnNew();
        }
    }

    private void makeUnNew()
	{
	}

	private void makeNew()
	{
	}
	
	void checkIfAvailable()
	{
		if (!string.IsNullOrEmpty(availableVariable))
		{

			// Recolours only when the value changes; isAvailable starts as true.
			bool previouslyAvailable = isAvailable;
			isAvailable = (bool)availableInfo.GetValue(SaveObject.Get<Progress>());
			if (previouslyAvailable != isAvailable)
			{
				if (isAvailable)
					makeAvailable();
				else
					makeUnavailable();
			}
		}
	}

	private void makeUnavailable()
	{
		myButton.GetComponent<tk2dSprite>().color = new Color(1,1,1,0.3f);
	}

	private void makeAvailable()
	{
		myButton.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
	}
	
	/// <summary>
	/// Cost 1000 with a discount of 0.94 gives RoundToInt(60) = 60; with no discount the cost is
	/// returned unchanged.
	/// </summary>
	public int neededMoney
	{
		get
		{
			float disc = discount;
			if (disc == 0)
				return cost;
			
			return Mathf.RoundToInt(cost * (1 - Mathf.Max(0, disc)));
		}
	}
	
	public int fullPrice
	{
		get
		{
			return cost;
		}
	}
	
	/// <summary>
	/// Multiplies (1 - d) over the stat's discounts, rounds the product to two decimals and returns
	/// one minus it. Two 0.75 discounts give 0.0625, rounded to 0.06, so 0.94. Returns 0 when
	/// progress is not loaded or the stat has no discount list.
	/// </summary>
	public float discount
	{
		get
		{
			if (prog == null)
				return 0;

			if (!prog.discounts.ContainsKey(stat))
				return 0;
			
			if (prog.discounts.Count == 0)
				return 0;
			
			float discountTot = 1;
			List<float> discounts = prog.discounts[stat];
			int discountCount = discounts.Count;
			
			while(discountCount -- >0)
				discountTot *= 1 - discounts[discountCount];
			
			discountTot = Mathf.Round(discountTot*100) / 100;
			
			return 1-discountTot;
		}
	}
	
	public List<float> discounts
	{
		get
		{
			if (!prog.discounts.ContainsKey(stat))
				return new List<float>();
			
			return prog.discounts[stat];
		}
	}
	
	void updateFields()
	{
		for (int i = childs.Length; i-- > 0; )
		{
			childs[i].UpdateMe();
		}
	}
	
	/// <summary>
	/// Sets availability and sprite at once, then schedules a full UpdateMe through WaitToDo with a
	/// wait of 1.
	/// </summary>
	protected virtual void OnEnable()
	{
		checkIfAvailable();
		if (isAvailable)
		{
			spriteDefinition = baseSpriteDefinition;
		}
		else
		{
			spriteDefinition = baseSpriteDefinition + "_locked";
			if (transform.FindChild("graph").GetComponent<tk2dSprite>().Collection.GetSpriteIdByName(spriteDefinition) == -1)
				spriteDefinition = baseSpriteDefinition;
		}
		transform.FindChild("graph").GetComponent<tk2dSprite>().SetSprite(spriteDefinition);
		if (myProxy != null)
			myProxy.UpdateToNewProxy();

        if (!string.IsNullOrEmpty(spriteDefinition))
            PuppetMaster.WaitToDo(delegate { UpdateMe(); }, 1);
	}

	private void NotEnoughMoney()
	{
	}
	
	public bool hasEnoughMoney
	{
		get
		{
			return neededMoney <= SaveObject.Get<Progress>().golds;
		}
	}
	
	public bool isMaxLevel
	{
		get
		{
			if (consumable)
				return level >= 99;

			return level >= costs.Length;
		}
	}

	public int maxLevel {
		get {
			return costs.Length;
		}
	}
	
	public void Available()
	{
	}

	public void MaxLevel()
	{
	}
	
	public static bool somethingCanBeBought
	{
		get
		{
			return Master.caller.Echo("checkCanBeBought");
		}
	}
	
	/// <summary>
	/// During the first-opponent tutorial only opponent2 can be bought, regardless of money, level
	/// or availability.
	/// </summary>
	public bool canBeBought
	{
		get
		{	
			if (FPI.inst.firstOpponentTuto)
			{
				return stat == "opponent2";
			}
			
			return hasEnoughMoney && !isMaxLevel && isAvailable;
		}
	}
	
	public bool TryToBuy()
	{
		if (canBeBought)
		{
			Buy();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Order matters here. The charge reads neededMoney before the stat's discounts are removed and
	/// before UpdateMe changes cost, so the player pays the discounted price of the level just
	/// bought. myNeededMoney keeps that amount for the tracking call made after a wait of 10.
	/// </summary>
	void Buy()
	{
		bool fightItem = false;
		
		// Buying level 1 of an opponent marks it as the new opponent. For the current opponent,
		// health keeps the same fraction of CharacterStats.opponentHealth, which is read again
		// after the level change.
		if (opponentNum > -1)
		{
			fightItem = SaveObject.Get<Progress>().curOpponent == opponentNum;
			if (level == 0)
				SaveObject.Get<Progress>().newOpponent = opponentNum;
		}

		float ratio = 0;
		
		if (fightItem)
			ratio = SaveObject.Get<Progress>().curOpponentHealth / CharacterStats.opponentHealth;
		
		ObscuredInt myLevel = (ObscuredInt)levelInfo.GetValue(SaveObject.Get<Progress>());
		myLevel++;
		
		levelInfo.SetValue(SaveObject.Get<Progress>(), myLevel);
		
		if (fightItem)
			SaveObject.Get<Progress>().curOpponentHealth = CharacterStats.opponentHealth * ratio;
		
		Progress prog = SaveObject.Get<Progress>();
		prog.golds = prog.golds - neededMoney;
		SaveObject.Get<KongStats>().spent += neededMoney;
		int myNeededMoney = neededMoney;

		PuppetMaster.WaitToDo(delegate
		{
			KongregateGameObject.instance.TrackEconomyTransactions(transform.parent.name, "upgrade_"+stat, -myNeededMoney, "Shop Screen");
		}, 10);
		
		prog.discounts.Remove(stat);
		
		UpdateMe();
		FPI.saveMe = true;

		// The tutorial purchase refreshes entries with the everybody flag, re-enables buttons,
		// clears the flag and pools the pointer.
		if (FPI.inst.firstOpponentTuto)
		{
			Master.caller.Call ("shopUpdatedFromTuto");
			UIButton.RecoverFromDisableAll();
			FPI.inst.firstOpponentTuto = false;
			FPI.pointer.GetComponent<Puppet>().Pool();
			FPI.pointer = null;
		}

        Master.caller.Call ("shopUpdated");

        if (myProxy != null)
        {
			myProxy.OnUpdateMyProxy();
        }
        else
        {
            FPI.UpdateConsumableDisplay();
		}
		
		MissionMaster2.Check("buffedOut");

	}
	
	/// <summary>
	/// The index is clamped, so levels past the array reuse the last text; the title below follows
	/// the same rule.
	/// </summary>
	public string curDescription
	{
		get
		{
			if (isAvailable)
				return description[Mathf.Min(level, description.Length - 1)];
			else
				return unavailableDescription;
		}
	}
	
	public string curTitle
	{
		get
		{
			if (!isAvailable && !consumable)
				return "??????";
			
			return title[Mathf.Min(level, title.Length - 1)];
		}
	}
	
	void OnDestroy()
	{
        Master.caller.CancelListen("SaveUpdated", UpdateLinkToSaveObject);
        Master.caller.CancelListen("shopUpdated", UpdateMe);
        Master.caller.CancelListen("shopUpdatedFromTuto", UpdateMeFromTuto);
        Master.caller.CancelListenEcho("checkCanBeBought", canBeBoughtCallback);
        Master.caller.CancelListenEcho("checkCanBeBought" + transform.parent.name, canBeBoughtCallback);
        Master.caller.CancelListenEcho("checkCanBeBought" + transform.parent.name+"New", isNewCalback);
        Master.caller.CancelListenEcho<ShopItem>("getAvailableDiscounts", canBeDiscountedCallback);
        Master.caller.CancelListenEcho<Vector2>("checkBoughtAdvancement", OnCheckBought);
	}

	/// <summary>
	/// Creates the list on first use and appends to it, so repeated discounts stack instead of
	/// replacing each other.
	/// </summary>
	public static void AddDiscount(string product, float amount)
	{
		List<float> discounts;
		if (!SaveObject.Get<Progress>().discounts.TryGetValue(product, out discounts))
		{
			discounts = new List<float>();
			SaveObject.Get<Progress>().discounts[product] = discounts;
		}
		
		discounts.Add(amount);
	}

    /// <summary>
    /// Answers the checkCanBeBought echoes. Consumables never count, and availability is re-read
    /// before the test.
    /// </summary>
    public bool canBeBoughtCallback()
	{
		if (consumable)
			return false;
		
		checkIfAvailable();
		
		if (isAvailable)
			return canBeBought;
		
		return false;
	}

	/// <summary>
	/// Answers getAvailableDiscounts with this item when it is below max level and available, and
	/// null otherwise.
	/// </summary>
	protected virtual ShopItem canBeDiscountedCallback()
	{
		if (isMaxLevel)
			return null;
		
		checkIfAvailable();
		
		if (isAvailable)
			return this;
		
		return null;
	}
	
	void OnSelect(bool instant)
	{
		selected = true;
		if (instant && myProxy != null)
		{
			myProxy.Select(true);
		}
	}
	
	void OnUnSelect(bool instant)
	{
		selected = false;
	}
}
