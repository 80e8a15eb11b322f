/*
 * Connects the game to the Kongregate mobile SDK, Supersonic rewarded video, Google Play Games
 * sign-in and Unity IAP, through one persistent scene object reached by the static instance. Awake
 * loads the save, configures and starts each SDK, and registers analytics common properties that
 * read the saved Progress and KongStats. A purchase runs BuySomething, then BuyProductID, then
 * Unity IAP, then ProcessPurchase, which holds the product in mPendingPurchases and asks
 * Kongregate to verify the Google receipt. The verification-completed event then drives
 * OnReceiptVerificationComplete, which grants the item through ProductBoughtAfterVerification and
 * confirms the pending transaction. Ad and focus callbacks mute and restore the BGM audio category
 * and hand control back to FPI.inst callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.Purchasing;
using SupersonicJSON;
using GooglePlayGames;
using GooglePlayGames.BasicApi;


/// <summary>
/// Implements IStoreListener so Unity IAP reports initialization and purchase results here; static
/// helpers such as AddEvent read instance and kongregate, so Awake must have run before they are
/// used.
/// </summary>
public class KongregateGameObject : MonoBehaviour, IStoreListener
{
	private bool isKongregate=false;
	private int userId;
	
	public static KongregateAPI kongregate;
	
	/// <summary>
	/// Maps a Google order ID to the Product that ProcessPurchase returned as Pending, until
	/// Kongregate reports a final verification status for that order.
	/// </summary>
	static private Dictionary<string,Product> mPendingPurchases = new Dictionary<string, Product>();
	public static bool isExpoMode=false;

	/// <summary>
	/// Maps a short product ID such as t08_noad to the store's localized price string; filled by
	/// AddEntriesFromDictionary and ReceiveItemPrice.
	/// </summary>
	public Dictionary<string,string> prices=new Dictionary<string,string>();

	public static KongregateGameObject instance;
	string gameAuthToken = string.Empty;

	/// <summary>
	/// One-shot action that runs and is cleared the next time the application regains focus.
	/// </summary>
	public static System.Action nextFocusCallback;

	string uniqueUserId;
	public bool rewardedVideoAvailability;
	string appKey = "SUPERSONIC_APP_KEY";
	bool inventoryUpToDate = false;
	public bool hasGameInventory=false;
	public bool hasMobileGameInventory=false;

	Dictionary<string,object> mTransactionsInVerification = null;

	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

    //Main IAP items
    public static bool IAPInitialized=false;
	/// <summary>
	/// Consumable products, granted on purchase through OnPinataUse; both lists are registered with
	/// the store as bid plus the ID, and ProcessPurchase accepts only IDs found in them.
	/// </summary>
	public static string[] iapConsumableIDs = {
        //gems
		"t01_pinatas1_super",
		"t01_pinatas1",
		"t03_pinatas2",
		"t01_pinatas2_flash",
		"t02_pinatas2_flash",
		"t05_pinatas3",
		"t02_pinatas3_flash",
		"t04_pinatas3_flash",
		"t07_pinatas4",
		"t03_pinatas4_flash",
		"t05_pinatas4_flash",
		"t09_pinatas5",
		"t06_pinatas5_flash"
                                       };

    //Bonuses (chest doubler, remove ads, etc)
	public static string[] iapNonConsumableIDs = {
		"t10_doublegolds",
		"t04_doublegolds_flash",
		"t07_doublegolds_flash",
		"t08_noad",
		"t03_noad_flash",
		"t06_noad_flash",
		"t06_superpinatas",
		"t02_superpinatas_flash",	
		"t12_superpinatas",
		"t08_superpinatas_flash",
		"t05_doublechest",
		"t02_doublechest_flash"
                                           };

	private bool requesting=false;
	private bool requestingIAP;
	string bid;

	public static bool focused;
	bool rewarded = false;

	/// <summary>
	/// Uses bestDistanceRift when it is positive and otherwise bestDistance, scaling either by
	/// 0.01: a bestDistanceRift of 2500 gives 25, while a rift value of 0 and a bestDistance of 800
	/// give 8.
	/// </summary>
	public float maxDistance{
		get{
			float re=(float)SaveObject.Get<Progress>().bestDistanceRift>0f?(float)SaveObject.Get<Progress>().bestDistanceRift*.01f:(float)SaveObject.Get<Progress>().bestDistance*.01f;
			return (re);
		}
		
	}

	/// <summary>
	/// Adds numDoors to the rift value truncated to an int.
	/// </summary>
	public int numDoorsPassed{
		get{
			return (SaveObject.Get<Progress>().numDoors+(int)SaveObject.Get<Progress>().rift);
		}
	}

	/// <summary>
	/// Reads through the static kongregate, so it needs KongregateAPI.Initialize from Awake to have
	/// run.
	/// </summary>
	public string username{
		get{
			return (kongregate.Services.GetUsername());
		}
	}

	public long currencyBalance{
		get{
			long b=(long)SaveObject.Get<Progress>().golds;
			return (b);
		}
	}

	public long currencyEarn{
		get{
			long b=SaveObject.Get<KongStats>().earn;
			return (b);
		}
	}

	public long currencySpent{
		get{
			long b=SaveObject.Get<KongStats>().spent;
			return (b);
		}
	}

	public long currencyEarn2{
		get{
			long b=SaveObject.Get<Progress>().numKeys;
			return (b);
		}
	}

	public long currencySpent2{
		get{
			long b=ShopStats.keysForChest[(int)SaveObject.Get<Progress>().chestLevel];
			return (b);
		}
	}
	/// <summary>
	/// Keys held minus the key cost of the current chest level, looked up in ShopStats.keysForChest
	/// by chestLevel; 12 keys against a cost of 10 give 2, and the result goes negative when fewer
	/// keys are held than the chest costs.
	/// </summary>
	public long currencyBalance2{
		get{
			long b=SaveObject.Get<Progress>().numKeys-ShopStats.keysForChest[(int)SaveObject.Get<Progress>().chestLevel];
			return (b);
		}
	}

	static string platformIdentifierApple = "com.kongregate.mobile.burritobison3.";
	static string platformIdentifierAndroid = "com.kongregate.mobile.burritobison3.google.";
	// Use this for initialization
	void Awake () {
		// Each store product ID is this bundle identifier, a dot, and the short ID, so a bundle of
		// com.example.game turns t08_noad into com.example.game.t08_noad.
		bid=Application.bundleIdentifier+".";

		KongregateAPI.Settings.Debug = false;
		
		// Keeps one instance across scene loads: a later copy destroys its own GameObject before
		// it touches the save or any SDK, so the setup below runs once.
		if(KongregateGameObject.instance != null){
			Destroy(this.gameObject);
			return;
		}else{
			instance = this;
		}

		// The save has to be loaded before SocialLogin reads Settings.notRegistered below and
		// before any analytics property reads Progress or KongStats.
		SaveObject.Initialize("_save_");
		SaveObject.Load("player");
		
		DontDestroyOnLoad(this.gameObject);

		string tmpAndroidKey = "KONGREGATE_ANDROID_API_KEY";
		

		//ADJUST Initialization
		KongregateAPI.Settings.SwrveAppId = 0;
		KongregateAPI.Settings.SwrveApiKey = "SWRVE_API_KEY";

		KongregateAPI.Settings.AdjustEnvironment = "production";
		tmpAndroidKey = "KONGREGATE_ANDROID_API_KEY";
		KongregateAPI.Settings.AdjustAppToken = "ADJUST_APP_TOKEN";
		
		// initialize Adjust event hashtable
		Dictionary<string, object> tmpEventTokens = new Dictionary<string, object>();
		tmpEventTokens.Add("sale", "ADJUST_SALE_EVENT_TOKEN");
		tmpEventTokens.Add("session", "ADJUST_SESSION_EVENT_TOKEN");
		tmpEventTokens.Add("install", "ADJUST_INSTALL_EVENT_TOKEN");
		KongregateAPI.Settings.AdjustEventTokenMap = tmpEventTokens;

		// The device ID becomes the Supersonic rewarded-video user ID, so it has to be set before
		// StartSupersonic.
		uniqueUserId=DeviceID.id;

		// initialize KongregateAPI
		kongregate = KongregateAPI.Initialize(0, tmpAndroidKey);

		StartSupersonic();

		kongregate.Mobile.ButtonSetNativeRendering(false);

		//Google Play Initialization
		PlayGamesClientConfiguration config=new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled=true;
		PlayGamesPlatform.Activate();
		
		// Sign-in is attempted only while no earlier attempt has marked the player as not
		// registered; a failed Authenticate sets that flag, so later launches skip sign-in.
		if(!SaveObject.Get<Settings>().notRegistered){
			SocialLogin();
		}

		// If the API is already ready, the ready work runs now; otherwise the KONG_API_EVENT_READY
		// event routed by EventCallback2 triggers it.
		if(kongregate.IsReady())
		{
			OnAPIReady();
		}
		
		kongregate.SetEventBundleListener(this.gameObject, EventCallback2);

		// The lambda reads the save through the properties above each time it runs, not once here.
		KongregateAPI.GetAPI().Analytics.SetCommonPropsCallback(()=>{
			Dictionary<string,object> custom=new Dictionary<string,object>{{"game_username",username},{"doors_passed",numDoorsPassed},
				{"max_distance",maxDistance},{"soft_currency_balance",currencyBalance},
				{"soft_currency_spent",currencySpent},{"soft_currency_earned",currencyEarn},
				{"soft_currency_2_balance",currencyBalance2},{"soft_currency_2_spent",currencySpent2},
				{"soft_currency_2_earned",currencyEarn2}};
			return(custom);
		});
	}

	public void InitiatePurchasing(){
		InitializePurchasing( iapConsumableIDs, iapNonConsumableIDs );
	}

	/// <summary>
	/// On success it loads achievement descriptions, then loads achievements and resubmits every
	/// one through MissionMaster2, and clears notRegistered; on failure it sets the flag. The flag
	/// changes in memory only and reaches disk with the next SaveObject.Save.
	/// </summary>
	void SocialLogin(){
		// authenticate user:
		Social.localUser.Authenticate((bool success) => {
			if (success) {
				string str = "Username: " + Social.localUser.userName + "\nUser ID: " + Social.localUser.id + "\nIsUnderage: " + Social.localUser.underage;

				// request achievement descriptions:
				Social.LoadAchievementDescriptions((descriptions) => {
					if (descriptions.Length > 0) {
						string tmpStr = "Achievement Descriptions:\n";
						foreach (IAchievementDescription description in descriptions) {
							tmpStr += "\t" + description.id + " " + description.title + " " + description.unachievedDescription + "\n";
						}
					}
				});
				
				// request achievements from server and submit all achievements:
				Social.LoadAchievements((achievements) => {
					MissionMaster2.SubmitAllAchievements();
				});
				SaveObject.Get<Settings>().notRegistered = false;
			} else {
				Debug.Log("-----------------------Authentication failed   SaveObject.Get<Settings>().notRegistered =true");
				SaveObject.Get<Settings>().notRegistered = true;
			}
		});
	}
	void iosAchievementReportStatus (bool result)
	{
	}


	/// <summary>
	/// Registers every consumable and non-consumable under its bid-prefixed ID and starts Unity IAP
	/// asynchronously. It returns at once if the store is already set up or a request is in flight;
	/// requestingIAP stays true until OnInitialized or OnInitializeFailed clears it.
	/// </summary>
	public void InitializePurchasing (string[] iapC,string[] iapNC) {
		if(IsInitialized()||requestingIAP)return;
		
		var builder = ConfigurationBuilder.Instance( StandardPurchasingModule.Instance() );
		for (var i=0;i<iapC.Length;i++){
			builder.AddProduct(bid+iapC[i], ProductType.Consumable);
			
		}
		for (var i=0;i<iapNC.Length;i++){
			builder.AddProduct(bid+iapNC[i], ProductType.NonConsumable);
		}

		requestingIAP = true;
		UnityPurchasing.Initialize(this, builder);
	}


	/// <summary>
	/// OnInitialized stores the controller and the extension provider together, so if either is
	/// null, initialization has not succeeded.
	/// </summary>
	private bool IsInitialized(){
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	/// <summary>
	/// Starts Supersonic rewarded video with appKey and the device ID, then subscribes the handlers
	/// below; Awake calls it once, after the singleton check, so each handler is attached once.
	/// </summary>
	void StartSupersonic(){ 
		/* Initialize SDK */
		
		Supersonic.Agent.start();
		Supersonic.Agent.initRewardedVideo(appKey,uniqueUserId);
		
		/* Attach rewarded video overlay events */
		SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
		SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
		SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
		
		/* Attach playback events */
		SupersonicEvents.onVideoStartEvent += VideoStartEvent;
		SupersonicEvents.onVideoEndEvent += VideoEndEvent;
		CheckIfVideoAvailable();

		Supersonic.Agent.shouldTrackNetworkState(true);
		Supersonic.Agent.validateIntegration();
	}

	/// <summary>
	/// Expo mode reports a video as available without asking Supersonic, which lets ShowAd go
	/// straight to the reward; otherwise the SDK's current answer is cached in
	/// rewardedVideoAvailability and returned.
	/// </summary>
	public bool CheckIfVideoAvailable(){
		if(isExpoMode){
			rewardedVideoAvailability=true;
		}else{
			rewardedVideoAvailability = Supersonic.Agent.isRewardedVideoAvailable();
		}
		return	rewardedVideoAvailability;
	}

	void VideoEndEvent ()
	{
	}

	void VideoStartEvent ()
	{
	}

	/// <summary>
	/// Keeps the cached flag in step with Supersonic between explicit checks.
	/// </summary>
	void VideoAvailabilityChangedEvent (bool availability)
	{
		rewardedVideoAvailability = availability;
	}

	/// <summary>
	/// The rewarded event sets rewarded before the ad closes, so a completed view runs
	/// FPI.inst.afterAdCallback and resets the flag for the next ad; an ad closed without a reward
	/// only restores the BGM volume that RewardedVideoAdOpenedEvent muted.
	/// </summary>
	void RewardedVideoAdClosedEvent ()
	{
		if(rewarded){
			FPI.inst.afterAdCallback();
			rewarded = false;
		}else
			AudioController.SetCategoryVolume("BGM",1f);
	}
	
	void RewardedVideoAdRewardedEvent (SupersonicPlacement ssp)
	{
		rewarded = true;
	}
	
	void RewardedVideoAdOpenedEvent ()
	{
		AudioController.SetCategoryVolume("BGM",0);
	}	
	
	/// <summary>
	/// Restores BGM so a failed start does not leave the music muted.
	/// </summary>
	void RewardedVideoInitFailEvent (SupersonicError se)
	{
		AudioController.SetCategoryVolume("BGM",1f);
	}
	
	void RewardedVideoInitSuccessEvent ()
	{
	}

	/// <summary>
	/// Same dispatch as EventCallback2 but without the JSON argument; Awake registers only
	/// EventCallback2.
	/// </summary>
	void EventCallback(string eventName)
	{
		if( eventName == "KONG_API_EVENT_READY" ){
			OnAPIReady();
		}else if( eventName == "KONG_API_EVENT_USER_CHANGED")
		{
			OnUserChanged(false);
		}
		
		else if( eventName == "KONG_API_EVENT_USER_INVENTORY")
		{
			UpdateInventory();
		}
		else if( eventName == "KONG_API_EVENT_RECEIPT_VERIFICATION_COMPLETED")
		{
			OnReceiptVerificationComplete();
		
		}
		if(!hasGameInventory){
			GetGameInventory();
		}

	}
	/// <summary>
	/// Registered in Awake as the Kongregate event listener: it routes each event name to its
	/// handler and, after any event, requests the game inventory while hasGameInventory is still
	/// false. The event JSON is not read.
	/// </summary>
	void EventCallback2(string eventName, string eventJSON)
	{
		if( eventName == "KONG_API_EVENT_READY" ){
			OnAPIReady();
		}else if( eventName == "KONG_API_EVENT_USER_CHANGED")
		{
			OnUserChanged(false);
		}
		
		else if( eventName == "KONG_API_EVENT_USER_INVENTORY")
		{
			UpdateInventory();
		}
		else if( eventName == "KONG_API_EVENT_RECEIPT_VERIFICATION_COMPLETED")
		{
			OnReceiptVerificationComplete();
			
		}
		if(!hasGameInventory){
			GetGameInventory();
		}
		
	}
	public void GetGameInventory(){
	}
	
	//get game inventory for mobile
	public void GetGameInventoryMobile(){
		if(hasMobileGameInventory)return;
		if(Application.platform != RuntimePlatform.IPhonePlayer && 
		   Application.platform != RuntimePlatform.OSXPlayer &&
		   Application.platform != RuntimePlatform.Android
		   ){
			return;
		}
		if(!IAPInitialized)return;
	
		AddEntriesFromDictionary(iapConsumableIDs);
		AddEntriesFromDictionary(iapNonConsumableIDs);
	}
	/// <summary>
	/// Looks up each short ID under its bid-prefixed store ID and records the localized price under
	/// the short ID, skipping IDs the store does not return. Once one price is found,
	/// hasMobileGameInventory turns true and stops later calls, since Dictionary.Add throws on a
	/// duplicate key.
	/// </summary>
	void AddEntriesFromDictionary(string[] dic){
		
		for (int i=0;i<dic.Length;i++){
			string key=dic[i];

            Product p = m_StoreController.products.WithID (bid + key);
			if(p!=null){

                string value = p.metadata.localizedPriceString; //price
				prices.Add(key,value);
				hasMobileGameInventory=true;
			}
		}
	}
	void StopRequest(string nothing){
		requesting=false;
	}
	/// <summary>
	/// Splits an entry of the form key:price at the first colon, so t08_noad:1.99 gives key
	/// t08_noad and value 1.99, and a key already present keeps its first price. With no colon,
	/// IndexOf returns -1 and Substring throws.
	/// </summary>
	void ReceiveItemPrice(string item){
		hasGameInventory=true;
		int indexOfColon=item.IndexOf(':');
		string key=item.Substring(0,indexOfColon);
		if(prices.ContainsKey(key)){
			return;
		}
		string value=item.Substring(indexOfColon+1);
		prices.Add(key,value);
	}
	/// <summary>
	/// Recomputes each non-consumable flag from the items the Kongregate account owns, where owning
	/// any regular or flash ID of a product counts, then saves. The flags are recomputed rather
	/// than only set, so an item HasItem no longer reports clears its flag.
	/// </summary>
	void UpdateInventory(){
		inventoryUpToDate = true;
		bool wasAlready=(bool)SaveObject.Get<KongStats>().bc;
		
		SaveObject.Get<KongStats>().bc=kongregate.Mtx.HasItem("t02_doublechest_flash") || kongregate.Mtx.HasItem("t05_doublechest");
		// UpdateHasDoubleChestStatus and SuperPinataStateChanged go out only when bc or sp
		// actually changed, while updateNewPurchase below is always sent.
		if(wasAlready!=(bool)SaveObject.Get<KongStats>().bc){
			Master.caller.Call("UpdateHasDoubleChestStatus");
		}
		
		SaveObject.Get<KongStats>().bg=kongregate.Mtx.HasItem("t07_doublegolds_flash")
			|| kongregate.Mtx.HasItem("t04_doublegolds_flash")
				|| kongregate.Mtx.HasItem("t10_doublegolds");
		
		SaveObject.Get<KongStats>().na=kongregate.Mtx.HasItem("t03_noad_flash")
			|| kongregate.Mtx.HasItem("t08_noad")
				|| kongregate.Mtx.HasItem("t06_noad_flash");
		
		bool wasSP=(bool)SaveObject.Get<KongStats>().sp;
		SaveObject.Get<KongStats>().sp=kongregate.Mtx.HasItem("t02_superpinatas_flash")
			|| kongregate.Mtx.HasItem("t06_superpinatas")
				|| kongregate.Mtx.HasItem("t08_superpinatas_flash")
					|| kongregate.Mtx.HasItem("t12_superpinatas");

		if(wasSP!=(bool)SaveObject.Get<KongStats>().sp){
			Master.caller.Call("SuperPinataStateChanged");
		}

		// Each owned bonus is passed to FPI.inst.CheckFlashSale under its regular ID.
		if((bool)SaveObject.Get<KongStats>().bc){
			FPI.inst.CheckFlashSale("t05_doublechest");
		}
		if((bool)SaveObject.Get<KongStats>().na){
			FPI.inst.CheckFlashSale("t08_noad");
		}
		if((bool)SaveObject.Get<KongStats>().bg){
			FPI.inst.CheckFlashSale("t10_doublegolds");
		}
		if((bool)SaveObject.Get<KongStats>().sp){
			FPI.inst.CheckFlashSale("t12_superpinatas");
		}
		SaveObject.Save();
		Master.caller.Call("updateNewPurchase");
		// Last, asks the host page to use up items with remaining uses; each success comes back
		// through OnPinataUse.
		UsePinata();
	}
	
	public static bool adsAvailable=true;
	
	public void KongregateAdsAvailable(string param)
	{
		adsAvailable = true;
	}
	
	public void KongregateAdsUnavailable(string param)
	{
		adsAvailable = false;
	}
	
	/// <summary>
	/// Opening an ad shows the focus-lost screen, cancels the pending noAdLa wait for
	/// GameState.AD_FOCUS and mutes BGM; completion and abandonment both set BGM back to 1.
	/// </summary>
	public void KongregateAdOpened(string param)
	{	
		FPI.inst.ShowFocusLost();
		PuppetMaster.CancelWaitToDo("noAdLa",GameState.AD_FOCUS);
		AudioController.SetCategoryVolume("BGM",0f);
	}
	
	public void KongregateAdCompleted(string param)
	{
		FPI.inst.afterAdCallback();

		AudioController.SetCategoryVolume("BGM",1f);
	}
	
	public void KongregateAdAbandoned(string param)
	{
		// afterAdCallbackFailed is called only when afterAdCallbackFailed0 is non-null.
		if(FPI.inst.afterAdCallbackFailed0!=null){
			FPI.inst.afterAdCallbackFailed();

		}
		AudioController.SetCategoryVolume("BGM",1f);
	}
	
	public void OnUserChanged(bool uponRefresh)
	{
		
		
	}
	/// <summary>
	/// Through PuppetMaster.WaitToDo with a value of 10, defers an initialized analytics event
	/// carrying value 1 and an initialized stat of 1.
	/// </summary>
	private void OnAPIReady()
	{
		PuppetMaster.WaitToDo(()=>{
			string eventName="initialized";
			
			Dictionary<string,object> dic=new Dictionary<string, object>{
				{"value", 1}
			};
			AddEvent(eventName, dic);
			SubmitStat("initialized", 1L);
		},10);
	}
	
	/// <summary>
	/// Splits a pipe-separated user string, taking field 0 as userId and field 2 as the auth token,
	/// so 42|name|tok gives 42 and tok while field 1 is ignored. A non-numeric first field makes
	/// int.Parse throw, and fewer than three fields throw on the index.
	/// </summary>
	private void OnKongregateAPILoaded(string userInfoString) {
		// Get user info from parameters
		isKongregate = true;
		string[] parameters = userInfoString.Split(new char[] { '|' });
		userId = int.Parse(parameters[0]);
		gameAuthToken = parameters[2];
	}
	
	void OnApplicationFocus(bool focusStatus) {
		// focused is updated before the SDK check, so it tracks every focus change; the rest waits
		// until KongregateAPI exists.
		focused = focusStatus;
		if(KongregateAPI.GetAPI()==null){
			return;
		}
		// On resume, the FocusLost page is hidden after a delay of 3 if the UI is ready, both SDKs
		// are told to resume, and nextFocusCallback runs once and is cleared so a later resume
		// does not repeat it.
		if (focusStatus) {
			if(UI.ready){
				PuppetMaster.WaitToDo(()=>{
					UI.GetPage("FocusLost",true).Hide();
				},3);
			}
			// Inform Kongregate
			KongregateAPI.GetAPI().OnResume();
			Supersonic.Agent.onResume();
			if(nextFocusCallback!=null){
				nextFocusCallback.Invoke();
				nextFocusCallback=null;
			}
		}
		else{
			// Inform Kongregate
			KongregateAPI.GetAPI().OnPause();
			Supersonic.Agent.onPause();
		}
	}

	public void BuySomething(string toBuy){
		// hasMobileIAP is false here, so the local grant branch runs only in expo mode; every
		// other purchase goes through BuyProductID and Unity IAP.
		bool hasMobileIAP=false;

		if(isExpoMode||hasMobileIAP){
			bool wasAlready=(bool)SaveObject.Get<KongStats>().bc;
			if(toBuy=="t02_doublechest_flash" || toBuy=="t05_doublechest")
				SaveObject.Get<KongStats>().bc=true;

			// This compares only against the earlier value: UpdateHasDoubleChestStatus fires
			// whenever bc was false before, whatever was bought, and SuperPinataStateChanged below
			// works the same way with sp.
			if(!wasAlready){
				Master.caller.Call("UpdateHasDoubleChestStatus");
			}

			if(toBuy=="t07_doublegolds_flash" || toBuy=="t10_doublegolds")
				SaveObject.Get<KongStats>().bg=true;

			if(toBuy=="t06_noad_flash" || toBuy=="t08_noad")
				SaveObject.Get<KongStats>().na=true;
			
			bool wasSP=(bool)SaveObject.Get<KongStats>().sp;
			if(toBuy=="t08_superpinatas_flash" || toBuy=="t12_superpinatas")
				SaveObject.Get<KongStats>().sp=true;
			if(!wasSP){
				Master.caller.Call("SuperPinataStateChanged");
			}

			if((bool)SaveObject.Get<KongStats>().bc){
				FPI.inst.CheckFlashSale("t05_doublechest");
			}
			if((bool)SaveObject.Get<KongStats>().na){
				FPI.inst.CheckFlashSale("t08_noad");
			}
			if((bool)SaveObject.Get<KongStats>().bg){
				FPI.inst.CheckFlashSale("t10_doublegolds");
			}
			if((bool)SaveObject.Get<KongStats>().sp){
				FPI.inst.CheckFlashSale("t12_superpinatas");
			}
			// Consumable IDs grant pinatas here; non-consumable IDs match no case in OnPinataUse
			// and do nothing there.
			OnPinataUse(toBuy);
			Master.caller.Call("updateNewPurchase");
			SaveObject.Save();
		}else{
			Dictionary<string,object> gamePurchaseFields=new Dictionary<string, object>{{"type",toBuy}};

			BuyProductID(toBuy);
		}
	}
	
	void OnKredPurchaseResult(string result){
		// Asks Kongregate for the user's item list again; the result string itself is not read.
		kongregate.Mtx.RequestUserItemList();
	}
	
	Dictionary<string,object> getPurchaseFields(){
		return (new Dictionary<string, object>{
			{"type","double cash"},
		});
	}
	
	internal void Submit(string name,long value)
	{
		kongregate.Stats.Submit(name,value);
	}
	
	/// <summary>
	/// Sends an ad_start event and then plays a Supersonic rewarded video, or in expo mode grants
	/// the reward at once. With no video available, FPI.inst.NoAdAvailable runs instead and no
	/// event is sent. A reason of 3 labels the ad Retry, and any other value labels it Rewarded
	/// Video.
	/// </summary>
	internal void ShowAd(int reason)
	{
		if(CheckIfVideoAvailable()){
			//Send analytics information about to host
			string eventName="ad_start";
			// Delegate equality holds when afterAdCallback0 targets GetChestMoneyDoubleOnAd on the
			// same FPI object, which reports the double chest offer; any other callback is
			// reported as the pinata offer.
			if(FPI.inst.afterAdCallback0==new System.Action(FPI.inst.GetChestMoneyDoubleOnAd)){
				Dictionary<string,object> dic=new Dictionary<string, object>{{"is_optional",true},{"ad_type",(reason==3) ? "Retry":"Rewarded Video"},
					{"context_of_offer","Double chest offer"}};
				AddEvent(eventName, dic);
			}else{
				Dictionary<string,object> dic=new Dictionary<string, object>{{"is_optional",true},
					{"ad_type",(reason==3) ? "Retry":"Rewarded Video"},
					{"context_of_offer","Pinata offer"}};
				AddEvent(eventName, dic);
			}
			if(KongregateGameObject.isExpoMode){
				FPI.inst.afterAdCallback();
			}else{
				Supersonic.Agent.showRewardedVideo();
			}
		}else FPI.inst.NoAdAvailable();

	}

	//Use pinata, customized event
	public void UsePinata(){
		// Runs JavaScript in the host web page: it walks the user's item list from the end, uses
		// each item instance with remaining uses, and on each success sends OnPinataUse with the
		// item identifier to the GameObject named by this object's name, so the GameObject's name
		// must not change.
		Application.ExternalEval(@"kongregate.mtx.requestUserItemList( null ,function(result){
		if( result.success ){
			var i = result.data.length;
			while(i-- >0){
				var item = result.data[i];
				if(item.remaining_uses>0){
					var theItem = item;
					kongregate.mtx.useItemInstance(item.id, function(result){
						if(result.success){
							kongregateUnitySupport.getUnityObject().SendMessage('" + name + @"', 'OnPinataUse', theItem.identifier);
						}
					});
				}
			}
		}
	});");
	}
	public void OnPinataUse(string identifier){
		// Maps an identifier to FPI.inst.GetXPinatas arguments: the first tier gives (1, 0), and
		// tiers 2 to 5 give (0, 3), (0, 6), (0, 10) and (0, 15), with flash variants sharing their
		// tier; identifiers that match no case do nothing.
		switch(identifier){
		case "t01_pinatas1_super":
		case "t01_pinatas1_super_flash":
		case "t01_pinatas1":
		case "t01_pinatas1_flash":
			FPI.inst.GetXPinatas(1,0);
			break;
		case "t03_pinatas2":
		case "t01_pinatas2_flash":
		case "t02_pinatas2_flash":
			FPI.inst.GetXPinatas(0,3);
			break;
		case "t05_pinatas3":
		case "t02_pinatas3_flash":
		case "t04_pinatas3_flash":
			FPI.inst.GetXPinatas(0,6);
			break;
		case "t07_pinatas4":
		case "t03_pinatas4_flash":
		case "t05_pinatas4_flash":
			FPI.inst.GetXPinatas(0,10);
			break;
		case "t09_pinatas5":
		case "t06_pinatas5_flash":
			FPI.inst.GetXPinatas(0,15);
			break;
		}
	}

	//Adjust economy call
	public void TrackEconomyTransactions(string type,
	                                     string resources_summary,
	                                     int soft_currency_change,
	                                     string context_of_offer){
		// Goes through AddEvent so the common properties are attached to the economy event.
		string eventName="economy_transactions";
		Dictionary<string,object> dic=new Dictionary<string, object>{
			{"type",type},
			{"resources_summary",resources_summary},
			{"soft_currency_change",soft_currency_change},//the increase or decrease in gems as a result of this transaction
			{"context_of_offer",context_of_offer},//this should help identify which popup and if it had any special conditions(ex. this offer is on sale)
		};
		AddEvent(eventName, dic);
	}
	/// <summary>
	/// Reinstalls the common-properties callback before each event, reading through the static
	/// instance, so Awake must already have set instance.
	/// </summary>
	public static void AddEvent(string eventName, Dictionary<string,object> dict){
		KongregateAPI.GetAPI().Analytics.SetCommonPropsCallback(()=>{
			Dictionary<string,object> custom=new Dictionary<string,object>{{"game_username",instance.username},{"doors_passed",instance.numDoorsPassed},
				{"max_distance",instance.maxDistance},{"soft_currency_balance",instance.currencyBalance},
				{"soft_currency_spent",instance.currencySpent},{"soft_currency_earned",instance.currencyEarn},
				{"soft_currency_2_balance",instance.currencyBalance2},{"soft_currency_2_spent",instance.currencySpent2},
				{"soft_currency_2_earned",instance.currencyEarn2}};
			
			return(custom);
		});
			kongregate.Analytics.AddEvent(eventName, dict);
		}
	
	internal void scrollToMe()
	{
	}
	
	internal void SubmitStat(string stat,long value)
	{
		// Same forwarding as Submit; both pass the value straight to Kongregate stats.
		kongregate.Stats.Submit(stat,value);
	}

/////////////////purchasing

    /// <summary>
    /// Called when an attempted purchase fails.
    /// </summary>
	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason){
        // Closes the analytics purchase opened in BuyProductID as FAIL, with the failure reason.
        KongregateAPI.GetAPI().Analytics.FinishPurchase("FAIL",
                                                        product.transactionID, 
                                                        new Dictionary<string, object> { { "fail_reason", failureReason.ToString() } });
		
	}

    /// <summary>
    /// Called by Unity IAP when a purchase is made
    /// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        // Strips everything up to the last dot from the store ID, so com.example.game.t08_noad
        // becomes t08_noad, and accepts only IDs in the two lists. Known products return Pending,
        // which keeps the transaction open until ConfirmPendingPurchase in
        // OnReceiptVerificationComplete; unknown ones are reported as failed and completed at
        // once.
        string pid = args.purchasedProduct.definition.id;
        pid = pid.Substring(pid.LastIndexOf(".") + 1);
        if ((System.Array.IndexOf(iapNonConsumableIDs, pid) > -1) || (System.Array.IndexOf(iapConsumableIDs, pid) > -1)) {
			KongPurchaseProcess(args);
			return PurchaseProcessingResult.Pending;
		} else { 
            KongregateAPI.GetAPI().Analytics.FinishPurchase("FAIL", "Unrecognized product", new Dictionary<string, object> { { "type", "Gold Pack" } });
			return PurchaseProcessingResult.Complete;
		} 
	}

    /// <summary>
    /// Purchase Process. Kongregate
    /// Passes a json string to Kongregate
    /// </summary>
    void KongPurchaseProcess(PurchaseEventArgs args)
	{
        // The receipt is unwrapped three times: the outer JSON's Payload string, then that
        // payload's json string holding the store data, with the signature stored beside it.
        Dictionary<string, object> wrapper = SupersonicJSON.Json.Deserialize(args.purchasedProduct.receipt) as Dictionary<string, object>;
        Dictionary<string, object> payload = SupersonicJSON.Json.Deserialize(wrapper["Payload"] as string) as Dictionary<string, object>;
        Dictionary<string, object> store_data = SupersonicJSON.Json.Deserialize(payload["json"] as string) as Dictionary<string, object>;
        
        // A missing orderId falls back to an empty key, so two such purchases share one entry and
        // the later replaces the earlier.
        string orderId = store_data.ContainsKey("orderId") ? store_data["orderId"] as string : string.Empty;
        mPendingPurchases[orderId] = args.purchasedProduct;
        var receipt = payload["json"] as string;
        var signedData = payload["signature"] as string;
        // The result comes back later through the verification-completed event routed by
        // EventCallback2.
        KongregateAPI.GetAPI().Mtx.VerifyGoogleReceipt(receipt, signedData);
    }

    /// <summary>
    /// KongregateAPI calls this after verifications complete
    /// </summary>
    void OnReceiptVerificationComplete()
    {
		 // Entries that survive are collected in leftOvers and swapped in after the loop, because
		 // the dictionary cannot change while its keys are enumerated. PROCESSING entries wait for
		 // the next event; every other status is confirmed with the store and dropped, with VALID
		 // granting the product and reporting SUCCESS with the signature, INVALID reporting
		 // RECEIPT_FAIL, and any other status confirmed without a report.
		 var leftOvers = new Dictionary<string, Product>();
		foreach (var orderId in mPendingPurchases.Keys) {
			//report status of purchase failure/bought
			var status = KongregateAPI.GetAPI().Mtx.ReceiptVerificationStatus(orderId);
			if (status == "PROCESSING"){
				// skip the receipt reporting for now
				leftOvers[orderId] =  mPendingPurchases[orderId];
			} else {
				//if verification has come back
				var purchasedProduct = mPendingPurchases[orderId];
				var receiptJson = purchasedProduct.receipt;//get receipt
				//Deserialize receipt to extract
				var receiptData = SupersonicJSON.Json.Deserialize(receiptJson) as Dictionary<string, object>;
				var receiptPayload = SupersonicJSON.Json.Deserialize(receiptData["Payload"] as string) as Dictionary<string, object>;
				var finalReceipt = receiptPayload["json"] as string;
				var signedData = receiptPayload["signature"] as string;
				
				if (status == "VALID") {//if verification went through
					ProductBoughtAfterVerification(purchasedProduct);

					// purchaseFields still holds the context set by SetStoreAnalytics before the
					// purchase, unless a later call replaced it.
					KongregateAPI.GetAPI().Analytics.FinishPurchase("SUCCESS", finalReceipt, purchaseFields, signedData);
				} else if (status == "INVALID") {//verification was rejected and marked as invalid
					KongregateAPI.GetAPI().Analytics.FinishPurchase("RECEIPT_FAIL", finalReceipt, purchaseFields);
				}
				
				m_StoreController.ConfirmPendingPurchase(purchasedProduct);
			}
		}
		mPendingPurchases = leftOvers;
    }

	/// <summary>
	/// Strips the bundle prefix with the same last-dot rule as ProcessPurchase and sets the
	/// matching non-consumable flag by ordinal comparison. As in BuySomething, the change
	/// broadcasts compare only with the earlier flag; CheckFlashSale runs only when FPI.inst
	/// exists, and consumables are granted through OnPinataUse before the save.
	/// </summary>
	void ProductBoughtAfterVerification(Product purchasedProduct){

		bool areadyHadChest=(bool)SaveObject.Get<KongStats>().bc;
		
		var productId = purchasedProduct.definition.id;
		productId = productId.Substring(productId.LastIndexOf(".") + 1);
		if (string.Equals(productId, "t05_doublechest", StringComparison.Ordinal)
			|| string.Equals(productId, "t02_doublechest_flash", StringComparison.Ordinal)) {
			SaveObject.Get<KongStats>().bc=true;
		}

		if(!areadyHadChest){
			Master.caller.Call("UpdateHasDoubleChestStatus");
		}

		if (string.Equals(productId, "t10_doublegolds", StringComparison.Ordinal)
			|| string.Equals(productId, "t04_doublegolds_flash", StringComparison.Ordinal)
			|| string.Equals(productId, "t07_doublegolds_flash", StringComparison.Ordinal)) {
			SaveObject.Get<KongStats>().bg=true;
		}
		if (string.Equals(productId, "t08_noad", StringComparison.Ordinal)
			|| string.Equals(productId, "t03_noad_flash", StringComparison.Ordinal)
			|| string.Equals(productId, "t06_noad_flash", StringComparison.Ordinal)) {
			SaveObject.Get<KongStats>().na=true;
		}
		bool areadyHasSP=(bool)SaveObject.Get<KongStats>().sp;
		if (string.Equals(productId, "t06_superpinatas", StringComparison.Ordinal)
		    || string.Equals(productId, "t02_superpinatas_flash", StringComparison.Ordinal)
		    || string.Equals(productId, "t12_superpinatas", StringComparison.Ordinal)
		    || string.Equals(productId, "t08_superpinatas_flash", StringComparison.Ordinal)) {
			SaveObject.Get<KongStats>().sp=true;
		}
		if(!areadyHasSP){
			Master.caller.Call("SuperPinataStateChanged");
		}
		
		if(FPI.inst!=null){
			if((bool)SaveObject.Get<KongStats>().bc){
				FPI.inst.CheckFlashSale("t05_doublechest");
			}
			if((bool)SaveObject.Get<KongStats>().na){
				FPI.inst.CheckFlashSale("t08_noad");
			}
			if((bool)SaveObject.Get<KongStats>().bg){
				FPI.inst.CheckFlashSale("t10_doublegolds");
			}
			if((bool)SaveObject.Get<KongStats>().sp){
				FPI.inst.CheckFlashSale("t12_superpinatas");
			}
		}
		OnPinataUse(productId);
		Master.caller.Call("updateNewPurchase");
		SaveObject.Save();
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions){
		// With the controller and extensions stored, IsInitialized turns true, so further
		// InitializePurchasing calls return at once; prices are loaded right away.
		IAPInitialized=true;
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		requestingIAP = false;
		GetGameInventoryMobile();
	}

    /// <summary>
    /// If the IAP initialization failed.
    /// </summary>
	public void OnInitializeFailed (InitializationFailureReason error){
		// Clearing the flag lets a later InitiatePurchasing call try again.
		requestingIAP = false;
	}

    /// <summary>
    /// Sets analytics fields before a purchase. Need context and type
    /// </summary>
	public void SetStoreAnalytics(string context,string type)
	{
        // Call this before BuySomething: StartPurchase and every later FinishPurchase report read
        // this one dictionary, and its values stay until the next call overwrites them.
        purchaseFields["context_of_offer"] = context;
        purchaseFields["type"] = type;
	}
    private Dictionary<string,object> purchaseFields=new Dictionary<string, object>();

    /// <summary>
    /// Call purchasing from product ID (no ID extensions)
    /// </summary>
	void BuyProductID(string productId){
        // Takes a short ID and adds the bundle prefix. Every outcome that does not reach
        // InitiatePurchase, exceptions included, is reported to analytics as FAIL with its reason,
        // so no failure reaches the caller.
        productId = bid + productId;
        try {
			if (IsInitialized ()) {
                Product product = m_StoreController.products.WithID(productId);
					
				if (product != null && product.availableToPurchase) {
	                // StartPurchase is logged under the store-specific ID before the store dialog
	                // opens; the matching FinishPurchase comes from OnPurchaseFailed or
	                // OnReceiptVerificationComplete.
	                KongregateAPI.GetAPI().Analytics.StartPurchase(product.definition.storeSpecificId, 1, purchaseFields);
	                m_StoreController.InitiatePurchase(product);
				} else { 
                    KongregateAPI.GetAPI().Analytics.FinishPurchase("FAIL", "product not found or available", purchaseFields);
				} 
			} else { 
                KongregateAPI.GetAPI().Analytics.FinishPurchase("FAIL", "purchasing not initialized", purchaseFields);
			} 
        } catch (Exception exc) {
            KongregateAPI.GetAPI().Analytics.FinishPurchase("FAIL", exc.Message, purchaseFields);
		} 
	}

    /// <summary>
    /// restore purchases only on Apple platforms
    /// </summary>
	public void RestorePurchases() 
	{ 
		// Needs an initialized store and asks the Apple extension to restore only on iPhone or
		// macOS; the result callback ignores the outcome.
		if (!IsInitialized ()) { 
			Debug.Log ("RestorePurchases FAIL. Not initialized."); 
			return; 
		} 
		
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
		    Application.platform == RuntimePlatform.OSXPlayer) { 
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			apple.RestoreTransactions((result) => {
			});
		} else { 
			Debug.Log (
				"RestorePurchases FAIL. Not supported on this platform. Current = " + 
				Application.platform); 
		} 
	}
}
