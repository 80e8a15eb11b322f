/*
 * A single scene-wide MonoBehaviour, reachable through the static inst, whose public methods
 * taking a UIItem serve as button and page callbacks. They show or hide UI pages, change the
 * persisted Progress, Settings, Times and KongStats objects through SaveObject.Get, and broadcast
 * named events on Master.caller. Awake wires the event listeners. Start brings up the clock, the
 * title screen, the language, purchasing and the save load, and OnSaveRefresh re-syncs language,
 * volumes and missions whenever the save changes. Scene changes go through TransitTo, which runs
 * an action behind the Transition page and then either saves or reloads the save while carrying
 * selected fields over. Ad offers share three callback fields, which each offer fills in before
 * calling ShowAd.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using DG;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.SimpleAndroidNotifications;
using UnityEngine.Networking;


/// <summary>
/// Most methods assume this one instance exists and that the named UI pages are present in the
/// scene.
/// </summary>
public class FPI : MonoBehaviour {
	public Caller caller=new Caller();
	/// <summary>
	/// Set in Awake. Static helpers and other callers reach this instance through it.
	/// </summary>
	public static FPI inst;
	public Loto loto;
	public bool firstOpponentTuto;

	/// <summary>
	/// Run by afterAdCallback once a rewarded ad finishes. Each ad offer (chest, pinata, timed
	/// pinatas) assigns it just before ShowAd, and it is never cleared, so the last assignment
	/// stays until the next offer replaces it.
	/// </summary>
	public System.Action afterAdCallback0;
	/// <summary>
	/// Run by afterAdCallbackFailed. Offers usually point it at AdFailed, sometimes after hiding
	/// their own page first.
	/// </summary>
	public System.Action afterAdCallbackFailed0;
	/// <summary>
	/// Invoked without a null check by NegativeSecondChance, so any flow that can reach the
	/// second-chance popup must assign it first.
	/// </summary>
	public System.Action afterAdUnavailable;
	
	/// <summary>
	/// Settings.language stores an index into this array, so the order must stay fixed for existing
	/// saves to keep their language. Each entry is both an I2 localization language name and the
	/// suffix of a settings button named "btChangeLanguage" plus the entry.
	/// </summary>
	string[] languages={
		"English",
		"French",
		"Italian (Italy)",
		"Portuguese (Brazil)",
		"Spanish (Castilian)",
		"German (Germany)",
		"Russian",
		"Japanese",
		"Korean",
		"Chinese (Traditional)",
		"Chinese (Simplified)",
	};

	/// <summary>
	/// Both tables map the same shared key to a per-platform leaderboard identifier.
	/// </summary>
	public Dictionary<string,string> iosLeaderboardDictionairy=new Dictionary<string, string>(){
		{"leaderboard_01","01_LB_BestDistances"},
	};
	public Dictionary<string,string> androidLeaderboardDictionairy=new Dictionary<string, string>(){
		{"leaderboard_01","YOUR_ANDROID_LEADERBOARD_ID"},
	};

	/// <summary>
	/// Becomes true once the title-screen transition has run, or immediately in Start when already
	/// in game. GetXPinatas starts a pinata only while it is true.
	/// </summary>
	public bool ready;
	public static string PlayFabId;
	public long previousGold;
	/// <summary>
	/// Read by TransitTo once the transition ends. When set (and not in the opponent tutorial) the
	/// save is written, and the flag is cleared in every case.
	/// </summary>
	public static bool saveMe;
	/// <summary>
	/// Makes the next TransitTo reload the save and restore the fields it carries over, unless
	/// saveMe takes priority.
	/// </summary>
	public bool resetMe;
	/// <summary>
	/// A one-shot doubling of the next chest payout, consumed and cleared by GetChestMoney2.
	/// </summary>
	public bool doubleChest;

	/// <summary>
	/// While the game lacks focus, the method stores itself as the next focus callback and returns,
	/// so the reward runs only once the player is back. It re-enables the double-money countdown
	/// before invoking the stored reward.
	/// </summary>
	public void afterAdCallback(){
		if(!KongregateGameObject.focused){
			KongregateGameObject.nextFocusCallback=afterAdCallback;
			return;
		}
		RealTimeClock.stopDoublemoneyDecrease=false;
		if(afterAdCallback0!=null) afterAdCallback0();
	}

	/// <summary>
	/// Mirrors afterAdCallback for the failure path, with the same deferral until focus returns.
	/// </summary>
	public void afterAdCallbackFailed(){
		if(!KongregateGameObject.focused){
			KongregateGameObject.nextFocusCallback=afterAdCallbackFailed;
			return;
		}
		RealTimeClock.stopDoublemoneyDecrease=false;
		if(afterAdCallbackFailed0!=null) afterAdCallbackFailed0();
	}
	
	/// <summary>
	/// inst is assigned first, so listeners that fire during initialisation can already use
	/// FPI.inst. Master must be initialised before its caller accepts listeners.
	/// </summary>
	void Awake(){
		inst=this;
		loto=new Loto();
		
		Master.MandatoryInitialize();
		Master.caller.Listen("PauseGame",OnPauseGame);
		Master.caller.Listen("ResumeGame",OnResumeGame);
		Master.caller.Listen("endGameplay",OnEndGameplay);
		SaveObject.SetRefreshCallback(OnSaveRefresh);
		Master.caller.Listen("updateNewPurchase",OnPurchase);
		Master.caller.Listen("AudioReady",OnAudioReady);
		
		// cheatmetoday is polled on every update under the id "cheat".
		PuppetMaster.SetUpdate(cheatmetoday,"cheat");
		PuppetMaster.GetStaticPuppet().RegisterControl(InputPhase.buttonDown,KeyCode.Escape,ConfirmPage,"quitMe",30,15);

		// Audio may not be ready yet. Any exception is swallowed here, and the "AudioReady"
		// listener applies the volumes later.
		try{
			OnAudioReady();
		}catch{
		}

	}

	/// <summary>
	/// Runs on Escape. The minimize popup is shown only when Master.caller.Echo("return") yields
	/// false.
	/// </summary>
	void ConfirmPage(){
		if(!Master.caller.Echo("return")) StartMinimize();
	}

	void StartMinimize(){
		UI.GetPage("pop_minimizeMe").Show(false,false);
	}

	/// <summary>
	/// Hides the popup, then uses the Android Java bridge to move the current activity to the
	/// background. This works only on an Android player.
	/// </summary>
	public void Minimize(UIItem itm){
		HideMe(itm);
		AndroidJavaClass classtype = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject obj_Activity = classtype.GetStatic<AndroidJavaObject> ("currentActivity");
		obj_Activity.Call<bool> ("moveTaskToBack", true);
	}

	/// <summary>
	/// Checked every update. While C, H, E, A and T are all held, the gold is raised each frame:
	/// 1000 is added, then a tenth of the new total (5000 becomes 6000, then 6600). OnSaveRefresh
	/// then pushes the change to listeners.
	/// </summary>
	void cheatmetoday(){
		if(Input.GetKey(KeyCode.C) && Input.GetKey(KeyCode.H) && Input.GetKey(KeyCode.E) && Input.GetKey(KeyCode.A) && Input.GetKey(KeyCode.T)){
			SaveObject.Get<Progress>().golds+=1000;
			SaveObject.Get<Progress>().golds+=SaveObject.Get<Progress>().golds/10;
			OnSaveRefresh();
		}
	}

	void OnAudioReady(){
		SetVolumes();
	}


	/// <summary>
	/// Any exception, such as settings or the audio controller not yet being available, is
	/// swallowed, and the volumes stay as they were.
	/// </summary>
	void SetVolumes(){
		try{
			AudioController.SetCategoryVolume("SFXMaster",SaveObject.Get<Settings>().SFXVol);
			AudioController.SetCategoryVolume("BGMMaster",SaveObject.Get<Settings>().BGMVol);
		}catch{
		}
	}

	/// <summary>
	/// Runs on an unset (-1) or out-of-range saved index, or when forced. The system language is
	/// matched to a table entry by its enum name, and a miss (-1) is clamped to 0, which is English.
	/// </summary>
	void StartLanguage(bool force=false){
		if(SaveObject.Get<Settings>().language==-1 || SaveObject.Get<Settings>().language>=languages.Length || force) SaveObject.Get<Settings>().language=Mathf.Max(0,SystemLanguageIndex());
		SetLanguage();
	}

	/// <summary>
	/// Returns the languages index for the device language, or -1. Unity reports names like
	/// "ChineseSimplified", which are rewritten as "Chinese (Simplified)" to match exactly. Other
	/// names match an entry exactly ("French" gives 1) or as a prefix before " (": "Portuguese"
	/// gives 3, and a plain "Chinese", which is too short to rewrite, matches "Chinese (" and gives
	/// 9.
	/// </summary>
	int SystemLanguageIndex(){
		string s=Application.systemLanguage.ToString();
		if(s.StartsWith("Chinese") && s.Length>7) s="Chinese ("+s.Substring(7)+")";
		for(int i=0;i<languages.Length;i++){
			if(languages[i]==s || languages[i].StartsWith(s+" (")) return i;
		}
		return -1;
	}

	void OnPurchase(){
		UI.GetPage("sc_newSale").Hide(false,false);
	}

	/// <summary>
	/// The order matters. The clock is started before anything reads Times. The title screen is set
	/// up only outside gameplay. The UI-dependent steps (missions, language, push toggle, restore
	/// button) run before the save is loaded at the end.
	/// </summary>
	void Start () {
		RealTimeClock.Initialize();
		// On "TimeHasPassed" the game performs a real reset back to the title screen via
		// NormalStart2.
		Master.caller.Listen("TimeHasPassed",NormalStart2);
		PuppetMaster.WaitToDo(GameHelper.SetupAdSpawnTime,10);
		if(!Master.ingame){
			NormalStart();
			PuppetMaster.gameState=GameState.title;
		}else{
			ready=true;
		}
		StartMissions();
		UI.PreloadPage("sc_achievements");
		StartDoubleCashVerify();
		StartLanguage();
		SetPushNotificationsOnStart();
		IsRestorePurchasesButtonRequired();
		Master.caller.Listen("updateUpgradeChest",ShowChestKeyStats);
		KongregateGameObject.instance.InitiatePurchasing();
		SaveObject.Load(string.Empty);
	}

	/// <summary>
	/// Forces the next TransitTo, issued by GotoTitleScreen, to run synchronously and take the
	/// reset branch. realReset keeps the consumable counts from the reloaded save instead of the
	/// old ones. Clearing saveMe stops the save branch from winning.
	/// </summary>
	void NormalStart2(){
		resetMe=realReset=true;
		immediate=true;
		saveMe=false;
		NormalStart();
	}

	void StartDoubleCashVerify(){
		Master.caller.Listen("",OnBeginDoubleCash);
		Master.caller.Listen("",OnEndDoubleCash);
	}

	void OnEndDoubleCash(){
	}

	void OnBeginDoubleCash(){
	}

	void StartMissions(){
		FPM.StartMissions();
	}

	/// <summary>
	/// Music starts after a WaitToDo delay of 2, once the title transition has been queued.
	/// </summary>
	void NormalStart(){
		GotoTitleScreen();
		PuppetMaster.WaitToDo(()=>{
			AudioController.PlayMusic("gameplay1");
		},2);
	}


	/// <summary>
	/// Marks that the player has left the first screen, and destroys the title item rather than
	/// only hiding it.
	/// </summary>
	public void OnHideTitleScreen(UIItem itm){
		RealTimeClock.instance.fartherThanFirstScreen=true;
		Destroy(itm.gameObject);
	}
	public void OnShowTitleScreen(UIItem itm){
		UI.Get<I2.Loc.Localize>("text_to_play").SetTerm("button start touch");
	}

	/// <summary>
	/// Called when the save is refreshed. It first broadcasts so that UI listeners redraw. It then
	/// re-applies the language (StartLanguage also fixes an invalid index), runs the version
	/// migration, restores the volumes, and rebuilds the mission state from the saved lists.
	/// </summary>
	void OnSaveRefresh(){
		SaveObject.Get<Progress>().PatchForWebGLFuck();
		Master.caller.Call("SaveUpdated");
		Master.caller.Call("UpdateHasDoubleChestStatus");
		Master.caller.Call("SuperPinataStateChanged");
		Master.caller.Call("shopUpdated");
		KongregateGameObject.instance.OnUserChanged(true);
		StartLanguage();
		CheckIfLatestVersion();
		SetVolumes();
		MissionMaster2.Reload(SaveObject.Get<MissionSave>().activeMissions,SaveObject.Get<MissionSave>().finishedIds,SaveObject.Get<MissionSave>().unlocks,SaveObject.Get<Progress>().missionsUnlocked);
	}

	/// <summary>
	/// Runs on each refresh. The bonus list is cleared only when the stored version differs from
	/// Master.version, and the version is then updated so this happens once.
	/// </summary>
	void CheckIfLatestVersion(){
		if(SaveObject.Get<KongStats>().version!=Master.version){
			bonusPercentAppear=new List<Vector2>();

			// For stored versions from 1 to 3, the pinata timer keeps its offset from now across
			// the clock update. With lastPinataTick 1000 and now 400 the offset is 600, so if the
			// update moves now to 900, the tick becomes 1500.
			if(SaveObject.Get<KongStats>().version<4 && SaveObject.Get<KongStats>().version!=0){
				float timeDiff=(float)SaveObject.Get<Times>().lastPinataTick-SaveObject.Get<Times>().now;
				RealTimeClock.instance.UpdateTimeInside();
				SaveObject.Get<Times>().lastPinataTick=SaveObject.Get<Times>().now+timeDiff;
			}

			SaveObject.Get<KongStats>().version=Master.version;

		}

		// Applied on every refresh. A pinata tick more than 3600 beyond now is pulled back to now
		// and the pinata is marked ready.
		if(SaveObject.Get<Times>().lastPinataTick > SaveObject.Get<Times>().now + 3600){
			SaveObject.Get<Times>().lastPinataTick = SaveObject.Get<Times>().now;
			SaveObject.Get<Times>().pinataReady = true;
		}
	}


	/// <summary>
	/// Stored as two parallel float lists, x values in bonusPercentAppear1 and y values in
	/// bonusPercentAppear2. The getter pairs them by index over the first list's length, so the
	/// second must be at least as long. The getter builds a fresh list on each call, so edits to
	/// the returned list are kept only by assigning it back through the setter.
	/// </summary>
	public static List<Vector2> bonusPercentAppear{
		get{
			List<Vector2> returnMe=new List<Vector2>();
			for(int i=0;i<SaveObject.Get<Progress>().bonusPercentAppear1.Count;i++) returnMe.Add(new Vector2(SaveObject.Get<Progress>().bonusPercentAppear1[i],SaveObject.Get<Progress>().bonusPercentAppear2[i]));
			return returnMe;
		}
		// Replaces both saved lists and refills them from value. Assigning an empty list clears
		// them.
		set{
			List<Vector2> smth=value;
			SaveObject.Get<Progress>().bonusPercentAppear1=new List<float>();
			SaveObject.Get<Progress>().bonusPercentAppear2=new List<float>();
			for(int i=0;i<smth.Count;i++){
				SaveObject.Get<Progress>().bonusPercentAppear1.Add(smth[i].x);
				SaveObject.Get<Progress>().bonusPercentAppear2.Add(smth[i].y);
			}
		}
	}

	void OnEndGameplay(){
		MissionMaster2.EndGameplaySession();
		UI.GetPage("sc_debrief").Hide(true);
		UI.HideGroup("hud",true);
		UI.HideGroup("pauseHud",true);
		UI.HideGroup("battleGroup",true);
		UI.GetPage("bossHealth").Hide(true);
		UI.GetPage("hud_debriefCash").Hide(true);
	}

	/// <summary>
	/// BGM drops to a third. The playing SFX objects are remembered so that OnResumeGame unpauses
	/// exactly the same ones.
	/// </summary>
	void OnPauseGame(){
		Master.caller.Call("ShowMissionStrips");
		UI.GetPage("sc_pause").Show();
		MissionMaster2.PauseGameplaySession();
		AudioController.SetCategoryVolume("BGM",.33f);
		pausedAudios=AudioController.GetPlayingAudioObjectsInCategory("SFX",false);
		int i=pausedAudios.Count;
		while(i-->0)pausedAudios[i].Pause();
	}

	/// <summary>
	/// Expects OnPauseGame to have run first, because pausedAudios is assigned only there.
	/// </summary>
	void OnResumeGame(){
		UI.GetPage("sc_pause").Hide();
		MissionMaster2.ResumeGameplaySession();
		AudioController.SetCategoryVolume("BGM",1f);
		int i=pausedAudios.Count;
		while(i-->0)pausedAudios[i].Unpause();
	}

	List<AudioObject> pausedAudios;

	/// <summary>
	/// The music is stopped only when no transition is on screen. A first launch goes to the
	/// opening comic with the shop preloaded, and any other launch goes to the hub.
	/// </summary>
	public void TitleScreenStart(UIItem itm){
		if(SaveObject.Get<Progress>().firstLaunch){
			if(transitionAvailable)AudioController.StopMusic();
			TransitTo(()=>{
				UI.PreloadPage("sc_shop");
				AudioController.PlayMusic("shop");
				UI.GetPage("comicStrip_begin1").Show(true);
				UI.GetPage("sc_titleScreen").Hide();
			});
		}else{
			if(transitionAvailable)AudioController.StopMusic();
			TransitTo(GoToHub);
		}
	}
	void GoToHub(){
		AudioController.PlayMusic("shop");
		UI.GetPage("sc_mainBG").Show();
		UI.GetPage("sc_shop").Show(true);
		UpdateRecipeNumber();
	}


	/// <summary>
	/// Arms blockNextDebrief so the next DecideNextDebriefScreen call is swallowed once. Max(n,
	/// stored + n) keeps a negative stored count from absorbing the grant: a stored -2 plus 1 gives
	/// max(1, -1) = 1.
	/// </summary>
	public void GetXPinatas(int numPinatas, int numSuperPinatas){
		FPI.inst.blockNextDebrief = true;
		KongStats kongStats = SaveObject.Get<KongStats> ();
		kongStats.nP=Mathf.Max (numPinatas,kongStats.nP + numPinatas);
		kongStats.nSP=Mathf.Max (numSuperPinatas,kongStats.nSP + numSuperPinatas);
		// The save is delayed by 2 and skipped entirely while a gameplay special event is pending.
		if(GameMaster.playerStats==null || GameMaster.playerStats.specialEvents.Count==0) PuppetMaster.WaitToDo(SaveObject.Save,2);

		// When both counts are positive, a regular pinata is shown first. A super pinata starts
		// only when no regular ones were granted.
		if(!Loto.pinataShown && ready){
			if(numPinatas <= 0){
				if(numSuperPinatas > 0) BeginPinataBought (true);
			}else{
				BeginPinataBought (false);
			}


		}
		Master.caller.Call("updateNewPurchase");
	}
	
	public void GetGameInventory(UIItem itm){
		KongregateGameObject.instance.GetGameInventoryMobile();
		if(!KongregateGameObject.IAPInitialized){
			KongregateGameObject.instance.InitiatePurchasing();
		}
		Master.caller.Call("changedBuyWithMoneySectionImmediate");
	}

	System.Action immediateCallback;
	/// <summary>
	/// Every screen change passes through here. callMe runs the action, re-enables control after
	/// 30, applies a pending rift advance, and then either saves or performs a reset. When
	/// immediate is set, callMe runs synchronously and the flag is consumed. Otherwise the
	/// Transition page runs callMe, and input is disabled only if that page is not already showing.
	/// </summary>
	public void TransitTo(System.Action act){
		System.Action callMe=()=>{
			act();
			PuppetMaster.WaitToDo(()=>{
				UIControl.canControl=true;
			},30);
			// One rift advance per transition. The run's distance is added to the cumulative best,
			// and two distinct gummy colours are drawn. Random.Range with ints excludes the
			// maximum, so both come from 5 to 13 and the loop redraws until the second differs
			// from the first.
			if(resetRiftDistance){
				SaveObject.Get<Progress>().rift+=1;
				Progress prog=SaveObject.Get<Progress>();
				prog.bestDistanceCumulated+=inst.totalDistance;
				resetRiftDistance=false;
				SaveObject.Get<Progress>().riftGummyColor1=UnityEngine.Random.Range(5,14);
				do{
					SaveObject.Get<Progress>().riftGummyColor2=UnityEngine.Random.Range(5,14);
				}while(SaveObject.Get<Progress>().riftGummyColor1==SaveObject.Get<Progress>().riftGummyColor2);
			}
			// Saving takes priority. During the first-opponent tutorial no save is written, and
			// control falls through to the reset check.
			if(saveMe && !firstOpponentTuto){
				SaveObject.Save();
			}else if(resetMe){
				// Set before the reload so the clock does not treat the reload as a new session.
				RealTimeClock.instance.doNotNewSession=true;
				KongStats kongStats=SaveObject.Get<KongStats>();
				Progress progress=SaveObject.Get<Progress>();
				Times times=SaveObject.Get<Times>();
				Settings settings=SaveObject.Get<Settings>();
				int p=(int)progress.paparazziPepper;
				int f=(int)progress.fuelFajita;
				int c=(int)progress.chiliBomb;
				int now=times.now;
				float adTime=times.adTime;
				float adBias=times.adBias;
				float lastChestUpdate=times.lastChestUpdate;
				float lastDoubleMoneyUpdate=times.lastDoubleMoneyUpdate;
				float doubleMoneyTimeleft=times.doubleMoneyTimeLeft;
				float lastChestOpened=times.lastChestOpened;
				float lastPinataTick=times.lastPinataTick;
				float nextSale=times.nextSale;
				float lastNextSaleUpdate=times.lastNextSaleUpdate;
				float saleFinish=times.saleFinish;
				float lastSaleFinishUpdate=times.lastSaleFinishUpdate;
				float lastTotalTimeUpdate=times.lastTotalTimeUpdate;
				bool inSale=times.inSale;
				int quality=settings.quality;
				int language=settings.language;
				float SFXVol=settings.SFXVol;
				float BGMVol=settings.BGMVol;
				float addedTime=times.addedTime;
				int tempSoFlo=(int)progress.willDoubleMoney;
				bool bg=kongStats.bg;
				bool na=kongStats.na;
				bool sp=kongStats.sp;
				bool pd=times.pinataReady;
				SaveObject.Load(string.Empty);
				progress=SaveObject.Get<Progress>();
				times=SaveObject.Get<Times>();
				settings=SaveObject.Get<Settings>();
				kongStats=SaveObject.Get<KongStats>();
				kongStats.bg=bg;
				kongStats.na=na;
				kongStats.sp=sp;
				progress.willDoubleMoney=tempSoFlo;
				times.lastTotalTimeUpdate=lastTotalTimeUpdate;
				times.inSale=inSale;
				times.lastSaleFinishUpdate=lastSaleFinishUpdate;
				times.saleFinish=saleFinish;
				times.lastPinataTick=lastPinataTick;
				times.lastNextSaleUpdate=lastNextSaleUpdate;
				times.nextSale=nextSale;
				times.lastChestOpened=lastChestOpened;
				times.doubleMoneyTimeLeft=doubleMoneyTimeleft;
				times.lastDoubleMoneyUpdate=lastDoubleMoneyUpdate;
				times.lastChestUpdate=lastChestUpdate;
				times.adBias=adBias;
				times.adTime=adTime;
				times.now=now;
				times.addedTime=addedTime;
				times.pinataReady=pd;
				settings.quality=quality;
				// The localization is switched only when the reloaded language differs from the
				// kept one, which avoids a redundant switch.
				bool changedLanguage = settings.language!=language;
				settings.language=language;
				if(changedLanguage) SetLanguage();
				settings.SFXVol=SFXVol;
				settings.BGMVol=BGMVol;
				// Consumables are restored only on a soft reset. A real reset keeps whatever the
				// reloaded save holds.
				if(!realReset){
					progress.paparazziPepper=p;
					progress.fuelFajita=f;
					progress.chiliBomb=c;
				}
			}
			// All reset flags are cleared whichever branch ran, so each request affects only one
			// transition.
			realReset=resetMe=false;
			saveMe=false;
		};
		if(immediate){
				callMe();
				immediate=false;
		}else{
			if(!UI.GetPage("Transition").isShown){
				UIControl.canControl=false;
			}
			UI.Get<Transition>("Transition").TransitTo(callMe);
		}
	}

	/// <summary>
	/// True when the Transition page is not showing, which means a new transition would start a
	/// fresh animation.
	/// </summary>
	public bool transitionAvailable{get{
		return !UI.Get<Transition>("Transition").isShown;
	}}
	
	public void GotoShopT(UIItem itm=null){
		
	}
	
	/// <summary>
	/// ready becomes true inside the transition, so pinata grants wait until the title is on
	/// screen. Pending pinatas stored in KongStats are replayed after a delay of 10 with control
	/// locked, and a super pinata is used only when no regular ones remain.
	/// </summary>
	public void GotoTitleScreen(UIItem itm=null){
		RealTimeClock.instance.fartherThanFirstScreen=false;
		TransitTo(()=>{
				ready=true;
				UI.caller.Call("hideEverything");
				if(GameMaster.ingame) GameMaster.EndSession();
				AudioController.PlayMusic("gameplay1");
				UI.GetPage("sc_titleScreen").Show();
				Master.caller.Call("Transition");
				AudioController.SetCategoryVolume("BGM",1f);
				if((int)SaveObject.Get<KongStats>().nP>0 || (int)SaveObject.Get<KongStats>().nSP>0){
					UIControl.canControl=false;
					PuppetMaster.WaitToDo(()=>{
						UIControl.canControl=true;
						if((int)SaveObject.Get<KongStats>().nP<=0)BeginPinataBought(true);
						else BeginPinataBought(false);
					},10);
				}
			});
	}

	public void UpdateShop(UIItem itm=null){
		Master.caller.Call("shopUpdated");
	}

	/// <summary>
	/// Looked up in the shop page's children on first use, then cached for the life of the static.
	/// </summary>
	static ShopItemExtension _shopItemExtension;
	public static ShopItemExtension shopItemExtension{get{
		if(_shopItemExtension!=null) return _shopItemExtension;
		else return _shopItemExtension = UI.GetPage("sc_shop").GetComponentInChildren<ShopItemExtension>();
	}}
	
	public void PlayGame(UIItem itm=null){
		AudioController.StopMusic();
		TransitTo(()=>{
			GameMaster.BeginSession();
		});
	}

	public void CanPauseFalse(UIItem itm=null){
		canPause=false;
	}

	public void CanPauseTrue(UIItem itm=null){
		canPause=true;
	}

	/// <summary>
	/// Toggled by UI callbacks. CallPause ignores requests while it is false, but TogglePause does
	/// not consult it.
	/// </summary>
	public bool canPause=true;
	public void CallPause(UIItem itm){
		if(!canPause)return;
		GameMaster.Pause();
	}
	
	public void ResumeGame(UIItem itm){
		GameMaster.Resume();
	}
	
	/// <summary>
	/// Ignored while the settings page is open, so closing settings cannot also resume play.
	/// </summary>
	public void TogglePause(UIItem itm){
		if(UI.GetPage("sc_settings").isShown) return;
		if(GameMaster.paused) GameMaster.Resume();
		else GameMaster.Pause();
	}
	
	/// <summary>
	/// While a debrief is playing, the first press only fast-forwards it, and a second press
	/// restarts. The other InDebrief wrappers behave the same way.
	/// </summary>
	public void RestartGameInDebrief(UIItem itm){
		if(Debrief.inst.InDebrief) Debrief.inst.FinishDebrief();
		else RestartGame(itm);
	}

	public void RestartGame(UIItem itm){
		TransitTo(GameMaster.Restart);
	}

	public void EndGame(UIItem itm=null){
		GameMaster.EndSession();
	}
	
	/// <summary>
	/// resetMe makes the transition reload the save. Unsaved run progress is therefore replaced,
	/// except for the fields TransitTo carries over.
	/// </summary>
	public void GotoShopFromPause(UIItem itm){
		resetMe = true;
		AudioController.StopMusic();
		TransitTo(GotoShopFromGameplayT);
	}
	
	/// <summary>
	/// During the first-opponent tutorial the shop opens with a pointer on the opponent tab and
	/// every other button disabled.
	/// </summary>
	public void GotoShopFromGameplay(UIItem itm){
		if(!inst.firstOpponentTuto)	TransitTo(GotoShopFromGameplayT);
		else TransitTo(GotoShopFromGameplayTuto);
	}

	void GotoShopFromGameplayTuto(){
		AudioController.PlayMusic("shop");
		GotoShopFromGameplayT();
		UI.PointTo("tabOpponent",pointer);
		UIButton.DisableAllBut("tabOpponent","bt_yesQuit","bt_noQuit");
	}

	void GotoShopFromGameplayT(){
		AudioController.PlayMusic("shop");
		EndGame();
		UI.GetPage("sc_mainBG").Show();
		UI.GetPage("sc_shop").Show(true);
	}
	
	public void SelectMe(UIItem itm){
		Debug.Log("select me "+itm);
	}
	
	public void UnSelectMe(UIItem itm){
		Debug.Log("unselect me "+itm);
	}
	
	internal void ShowDebrief(){
		UI.GetPage("sc_debrief").Show();
	}
	
	public void OnShowDebrief(UIItem itm){
		Debrief.inst.OnShowDebrief();
	}
	
	public void ShowShopMain(UIItem itm){
		UI.GetPage("mainShop").Show();
	}
	
	public void ShowShopMainInstant(UIItem itm){
		UI.GetPage("mainShop").Show(true);
	}
	
	public void ShowShopEnemies(UIItem itm){
		UI.GetPage("enemyShop").Show();
	}

	[HideInInspector]
	public static bool shopShown;
	/// <summary>
	/// Refreshes every shop display. The double-money check and the clock update run here so that
	/// the values shown are current.
	/// </summary>
	public void OnShowShop(UIItem itm){
		shopShown=true;
		UpdateConsumableDisplay();
		UpdateShop();
		ShowChestKeyStats();
		Loto.BeginTwiceMoneyForRealReal();
		RealTimeClock.instance.UpdateTimeInside();
		UpdateRecipeNumber();
		UpdateRecipeButton();
		AudioController.SetCategoryVolume("BGM",1f);
	}

	/// <summary>
	/// The locked and unlocked recipe sections are toggled as a pair, so exactly one is active.
	/// </summary>
	void UpdateRecipeButton(){
		if(!SaveObject.Get<Progress>().reachedBag){
			UI.Get("recipeSectionLocked").gameObject.SetActive(true);
			UI.Get("recipeSection").gameObject.SetActive(false);
		}else{
			UI.Get("recipeSectionLocked").gameObject.SetActive(false);
			UI.Get("recipeSection").gameObject.SetActive(true);
		}
	}

	public void showComicStripBegin2(UIItem itm){
		AudioController.Play("BB3_SFX_Comic_Page_Flip");
		UI.GetPage("comicStrip_begin2").Show();
	}
	public void showComicStripBegin3(UIItem itm){
		AudioController.Play("BB3_SFX_Comic_Page_Flip");
		UI.GetPage("comicStrip_begin3").Show();
	}
	public void showComicStripEnd2(UIItem itm){
		AudioController.Play("BB3_SFX_Comic_Page_Flip");
		UI.GetPage("comicStrip_end2").Show();
	}
	public void endComicEnd(UIItem itm){
		RestartGame(itm);
	}
	
	public void OnHideShop(UIItem itm){
		shopShown=false;
	}

	public void CallNewChar(UIItem itm){
		GameHelper.instance.CallNewChar();
	}

	
	public void ShowTabConsumables(UIItem itm){
		UI.GetPage("consumableShop").Show();
	}
	
	public void HideMe2(UIItem itm){
		
	}
	
	/// <summary>
	/// Does nothing while a pinata is on screen or when no item is given. Otherwise it hides the
	/// nearest UIPage above the item.
	/// </summary>
	public void HideMe(UIItem itm){
		if(Loto.pinataShown) return;
		if(itm==null) return;
		itm.GetComponentInParent<UIPage>().Hide();
	}
	
	public void Flash(){
		UI.GetPage("WhiteFlash").Show(false,true);
	}
	
	/// <summary>
	/// Hides the HUD and requests ad type 0. The result comes back through afterAdCallback or
	/// afterAdCallbackFailed.
	/// </summary>
	public void ShowAd(UIItem itm=null){
		UI.HideGroup("hud");
		KongregateGameObject.instance.ShowAd(0);
	}

	/// <summary>
	/// Requests ad type 3 and schedules NoAdAvailable after 60 under the id "noAdLa".
	/// </summary>
	public void JustShowAd(UIItem itm=null){
		KongregateGameObject.instance.ShowAd(3);
		UI.GetPage("pop_secondChance").Hide();
		PuppetMaster.WaitToDo(NoAdAvailable,60,"noAdLa");
	}

	/// <summary>
	/// The pinata-offer ad flow: a reward shows the pinata, unavailability declines it, and
	/// finishing the pinata returns to the title screen.
	/// </summary>
	public void ShowAdTest(UIItem itm=null){
		afterAdCallback0=() => {
			ShowPinata2(null,false);
		};
		inst.afterAdUnavailable=() => {
			inst.NoPinata(null);
		};
		afterAdCallbackFailed0=() => {
			AdFailed();
		};
		ShowAd(null);
		loto.finishPinataCallback=() => {
			GotoTitleScreen();
		};
	}

	/// <summary>
	/// After a delay of 3, shows the no-ad popup if ads are unavailable, or the second-chance popup
	/// if they are.
	/// </summary>
	public void AdFailed(){
		UI.GetPage("FocusLost").Hide();
		if(!KongregateGameObject.adsAvailable){
			PuppetMaster.WaitToDo(NoAdAvailable,3);
		}else{
			PuppetMaster.WaitToDo(()=>{
				UI.GetPage("pop_secondChance").Show(false,true);
			},3);
		}
	}

	public void NoAdAvailable(){
		UI.GetPage("pop_secondChance").Hide();
		UI.GetPage("pop_noAdavailable").Show();
	}
	
	public void ShowPinataAfter(UIItem itm=null){
		ShowPinata(itm);
		HideMe(itm);
	}

	/// <summary>
	/// The pinata is super if requested or if the KongStats sp flag is set.
	/// </summary>
	public void BeginPinataBought(bool isSuper){
		PinataPage.isSuper=isSuper || SaveObject.Get<KongStats>().sp;
		UI.Get<PinataPage>("pop_getPinata").ShowPinataDirect();
	}
	
	public void BeginPinata(UIItem itm){
		loto.BeginPinata(false);
		UI.Get<I2.Loc.Localize>("pinataContinue").SetTerm("click to continue mobile");
	}

	public void BeginSuperPinata(UIItem itm){
		loto.BeginPinata(true);
	}
	
	public void HitPinata(UIItem itm){
		loto.HitPinata();
	}

	/// <summary>
	/// Ends the loto's pinata state before telling the page that it has finished.
	/// </summary>
	public void PressFinishPinataButton(UIItem itm){
		loto.FinishFinishPinata();
		UI.Get<PinataPage>("pop_getPinata").FinishedPinata();
	}

	internal void ChestMax(){
		UI.Get("fullClip").gameObject.SetActive(true);
	}

	/// <summary>
	/// Only broadcasts "openChests" and closes the popups. The gold payout itself happens in that
	/// event's listeners.
	/// </summary>
	public void GetChestMoney(UIItem itm){
		Master.caller.Call("openChests");
		UI.GetPage("pop_getChest").Hide();
		UI.GetPage("pop_secondChance").Hide();
	}

	/// <summary>
	/// Pays out the chest. The stored amount is capped at chestMax and rounded, then multiplied by
	/// 2 for a pending doubleChest (which is consumed) and by 2 again if bc is set. For example,
	/// 123.4 with both flags pays 123 × 4 = 492. The chest is then emptied, its timer restarted, a
	/// pending upgrade applied, and the save written.
	/// </summary>
	public void GetChestMoney2(UIItem itm){
		SaveObject.Get<Times>().lastChestUpdate=SaveObject.Get<Times>().now;
		if((long)SaveObject.Get<Progress>().goldsInChest>=RealTimeClock.chestMax)SaveObject.Get<Progress>().goldsInChest=RealTimeClock.chestMax;
		int multiplier=1;
		if(doubleChest){
			multiplier*=2;
			doubleChest=false;
		}
		if((bool)SaveObject.Get<KongStats>().bc){
			multiplier*=2;
		}
		long moneySent=Mathf.RoundToInt(SaveObject.Get<Progress>().goldsInChest)*multiplier;
		SaveObject.Get<Progress>().golds+=moneySent;
		SaveObject.Get<KongStats>().earn+=moneySent;
		SaveObject.Get<Progress>().goldsInChest=0;
		RealTimeClock.resetChest();
		UpdateChestMoney();
		UI.Get("fullClip").gameObject.SetActive(false);
		Master.caller.Call("shopUpdated");
		Master.caller.Call("ResetChests");
		if(onUpgradeChest){
			UpgradeChest2();
		}
		SaveObject.Get<KongStats>().numCollectedChests++;
		SaveObject.Save();
	}

	public void UpdateChestMoney(){
		Master.caller.Call("UpdateChestMoney");
	}

	/// <summary>
	/// Chest levels 0 and 1 do not open the chest page. They show either the unlock popup or the
	/// need-more-keys popup, depending on the key count.
	/// </summary>
	public void ShowChest(UIItem itm){
		if((int)SaveObject.Get<Progress>().chestLevel<=1){
			if(ChestCanBeUpgraded())
			UI.GetPage("pop_chestUnlockFirst").Show();
			else UI.GetPage("pop_chestNeedMoreKeys").Show();
		}else{
			UI.GetPage("sc_chest").Show();
		}
	}

	/// <summary>
	/// The save is written right away so the upgrade is not lost.
	/// </summary>
	public void UnlockFirstChest(UIItem itm){
		UpgradeChest(itm);
		SaveObject.Save();
		HideMe(itm);
	}

	public void ShowAchievements(UIItem itm){
		UI.GetPage("sc_achievements").Show();
	}
	
	/// <summary>
	/// In the first-opponent tutorial, points at the inner object of Slot2 and disables all buttons
	/// except the first unknown opponent and the quit confirmations.
	/// </summary>
	public void ShowTabOpponents(UIItem itm){
		UI.GetPage("opponentShop").Show();
		if(inst.firstOpponentTuto){
			UI.PointTo(GameObject.Find("Slot2").transform.FindChild("inside").gameObject,pointer);
			UIButton.DisableAllBut("OpponentUnknown1","bt_yesQuit","bt_noQuit");
		}
	}
	
	public void RestartGameFromPause(UIItem itm){
		resetMe=true;
		RestartGame(itm);
	}
	
	public void ResetGame(UIItem itm){
		HideMe(itm);
		UI.GetPage("sc_settings").Hide();
		if(GameMaster.ingame) GameMaster.EndSession();
		GotoTitleScreen();
		SaveObject.NewGame();
	}

	/// <summary>
	/// Sets stomp points to 100 so the stomp the popup explains is available at once, and clears
	/// firstLaunch.
	/// </summary>
	internal void ShowTutoPopupStomp(UIItem itm=null){
		UI.GetPage("pop_tutoStomp").Show();
		MainChar.instance.stompPoints=100;
		SaveObject.Get<Progress>().firstLaunch=false;
		UI.ShowGroup("hud",false);
	}

	/// <summary>
	/// The Mouse0 handler removes itself on first use, so the popup closes on a single click.
	/// </summary>
	public void BeginStompListenForPopup(UIItem itm){
		Inputs.RegisterControl(InputPhase.buttonDown,ControllerButton.Mouse0,1,ClosePopupAndStomp,15,10);
	}

	/// <summary>
	/// Starts a stomp with slow motion only if the character is not already stomping.
	/// </summary>
	void ClosePopupAndStomp(){
		Inputs.UnRegisterControl(InputPhase.buttonDown,ControllerButton.Mouse0,1,ClosePopupAndStomp);
		UI.GetPage("pop_tutoStomp").Hide();
		UI.ShowGroup("pauseHud",false);
		if(!MainChar.instance.stomping){
			MainChar.instance.stompPoints=100;
			MainChar.instance.TryToStompOnInput();
			MainChar.instance.SlowMoInstant(.2f,10,.2f);
		}
	}
	
	public void OnPressKong(UIItem itm){
		KongregateAPI.GetAPI().Mobile.OpenKongregateWindow();
	}

	public void ShowHiScores(UIItem itm){
		KongregateAPI.GetAPI().Mobile.OpenKongregateWindow("high_scores");
	}
	
	/// <summary>
	/// The clock is initialised again and flagged as viewing the chest before the update, so the
	/// shown values are current.
	/// </summary>
	public void OnShowChest(UIItem itm){
		RealTimeClock.Initialize();
		RealTimeClock.seeingChest=true;
		RealTimeClock.instance.UpdateTimeInside();
		UI.Get<tk2dTextMesh>("NumToUpgrade").text=GetNumKeysTargetToShow().ToString();
		
	}
	
	public void OnHideChest(UIItem itm){
		RealTimeClock.seeingChest=false;
	}
	
	/// <summary>
	/// With na set the chest is doubled without an ad. With no video available it pays normally.
	/// Otherwise the player is offered the popup.
	/// </summary>
	public void GetChestMoneyPop(UIItem itm){
		if(SaveObject.Get<KongStats>().na){
			doubleChest=true;
			GetChestMoney(null);
		}else if(!KongregateGameObject.instance.CheckIfVideoAvailable()){
			GetChestMoney(null);
		}else{
			UI.GetPage("pop_getChest").Show();
		}
	}
	
	/// <summary>
	/// Reward doubles the chest, failure goes to AdFailed, and unavailability pays the normal
	/// amount.
	/// </summary>
	public void ChestTwiceAd(UIItem itm){
		afterAdCallback0=GetChestMoneyDoubleOnAd;
		afterAdCallbackFailed0=() => {
			AdFailed();
		};
		afterAdUnavailable = () => {
			GetChestMoney(null);
		};
		ShowAd(null);
	}

	public void GetChestMoneyDoubleOnAd(){
		GetChestMoneyDouble(null);
		Dictionary<string,object> dict=new Dictionary<string, object>();
		dict.Add("reward","Double chest money");
		dict.Add("ad_type","Rewarded Video");
		dict.Add("context_of_offer","Double chest offer");
		KongregateGameObject.AddEvent ("ad_end", dict);
	}

	/// <summary>
	/// The chest poster is always shown. The recipe posters follow reachedBag.
	/// </summary>
	public void OnShowHub(UIItem itm){
		UI.Get("showChestPoster").gameObject.SetActive(true);
		UI.Get("noChestPoster").gameObject.SetActive(false);
		UI.Get("showRecipePoster").gameObject.SetActive(SaveObject.Get<Progress>().reachedBag);
		UI.Get("noRecipePoster").gameObject.SetActive(!SaveObject.Get<Progress>().reachedBag);
		UpdateRecipeNumber();
	}
	
	/// <summary>
	/// Raises adTime to at least a random value between 80 and 160, and never lowers it.
	/// </summary>
	public void GetChestMoneyDouble(UIItem itm){
		doubleChest=true;
		SaveObject.Get<KongStats>().adsWatchedChest++;
		SaveObject.Get<Times>().adTime=Mathf.Max(SaveObject.Get<Times>().adTime,UnityEngine.Random.Range(80f,160f));
		GetChestMoney(itm);
	}

	public void ShowConsumableBuy(UIItem itm){
		UI.GetPage("pop_consumableBuy").Show();
	}
	
	public static GameObject pointer;

	bool onUpgradeChest;
	
	public static Transform currentSection;
	public static Transform currentBuySection;
	public bool realReset;

	bool immediate;
	
	public bool OnCooldown;

	public bool resetRiftDistance;
	public float totalDistance;
	bool wasCanControl;
	bool showNotifPushPopup;

	/// <summary>
	/// Blocks toggles for 50 update ticks on the gameplay puppet, then flips portalOpen and opens
	/// or closes the portal to match.
	/// </summary>
	public void TogglePortal(UIItem itm){
		if(OnCooldown) return;
		OnCooldown=true;
		GameMaster.allPlaysPuppet.WaitToDo(()=>{
			OnCooldown=false;
		},50,null,UpdatePhase.update);
		SaveObject.Get<Progress>().portalOpen=!SaveObject.Get<Progress>().portalOpen;
		if(SaveObject.Get<Progress>().portalOpen) GameHelper.instance.OpenPortal();
		else GameHelper.instance.ClosePortal();
	}

	/// <summary>
	/// Unlike cheatmetoday, the tenth is taken from the old total in one expression: 5000 becomes
	/// 6500. SaveObject.Refresh then notifies the listeners.
	/// </summary>
	public void AddCash(UIItem itm){
		Progress prog = SaveObject.Get<Progress>();
		prog.golds+=(1000+SaveObject.Get<Progress>().golds/10);
		SaveObject.Refresh();
	}
	
	/// <summary>
	/// Pushes an Ad special event and spawns the fairy as a test. playerStats must exist.
	/// </summary>
	public void ShowPinataAskTest(UIItem itm=null){
		UI.GetPage("sc_settings").Hide();
		GameMaster.playerStats.specialEvents.Add(SpecialEvent.Ad);
		MainChar.instance.SpawnPinataFairy();
	}
	
	/// <summary>
	/// With na set, the pinata starts directly and the next debrief screen follows after 10.
	/// Otherwise the offer popup is shown, as super if sp is set.
	/// </summary>
	public void ShowPinataAsk(UIItem itm=null){
		if(SaveObject.Get<KongStats>().na){
			inst.loto.finishPinataCallback=()=>{
				PuppetMaster.WaitToDo(Debrief.inst.DecideNextDebriefScreen,10);
			};
			inst.BeginPinataBought(false);
		}else{
			PinataPage.isSuper=SaveObject.Get<KongStats>().sp;
			UI.GetPage("pop_getPinata").Show();
		}
	}

	public void ShowPinata(UIItem itm){
		Debrief.inst.ShowAdFromGummy();
	}

	/// <summary>
	/// Closes the offer pages, then runs afterAdUnavailable, which the active offer must have
	/// assigned.
	/// </summary>
	public void NegativeSecondChance(UIItem itm){
		HideMe(itm);
		UI.GetPage("pop_getPinata").Hide();
		UI.GetPage("pop_secondChance").Hide();
		afterAdUnavailable();
	}

	/// <summary>
	/// In gameplay, control is locked for 15, the popups close, and the debrief advances after 45
	/// under the id "nextDebriefOnPinata". Outside gameplay only the timed-pinata page closes.
	/// </summary>
	public void NoPinata(UIItem itm=null){
		if(GameMaster.ingame){
			UIControl.canControl=false;
			PuppetMaster.WaitToDo(()=>{
				UIControl.canControl=true;
			},15);
			HideMe(itm);
			UI.GetPage("pop_getPinata").Hide();
			UI.GetPage("pop_secondChance").Hide();
			PuppetMaster.WaitToDo(()=>{
				Debrief.inst.DecideNextDebriefScreen();
			},45,"nextDebriefOnPinata");
		}else{
			HideMe(itm);
			UI.GetPage("sc_timedPinatas").Hide();
		}
	}

	public void ContinueToAfterAd(UIItem itm){
		afterAdCallback();
	}

	/// <summary>
	/// Finishing the pinata advances the debrief. The forIntro flag skips the analytics event.
	/// </summary>
	public void ShowAdIntro(UIItem itm=null){
		inst.loto.finishPinataCallback=Debrief.inst.DecideNextDebriefScreen;
		ShowPinata2(null,true);
	}
	
	/// <summary>
	/// An "ad_end" analytics event is sent only for a rewarded (non-intro) viewing.
	/// </summary>
	public void ShowPinata2(UIItem itm=null,bool forIntro=false){
		UI.GetPage("pop_secondChance").Hide();
		UI.Get<PinataPage>("pop_getPinata").continueAfterAd();
		if(!forIntro){
			Dictionary<string,object> dict=new Dictionary<string, object>();
			dict.Add("reward","Pinata cards");
			dict.Add("ad_type","Rewarded Video");
			dict.Add("context_of_offer","Pinata offer");
			KongregateGameObject.AddEvent ("ad_end", dict);
		}
	}
	
	public void OnShowCantBuy(UIItem itm){
		UI.GetPage("sc_BuyWithMoney").Hide();
	}
	
	public void OnHideCantBuy(UIItem itm){
		
	}
	
	public void buyFajita(UIItem itm){
		
	}
	
	public void BuyChili(UIItem itm){
		
	}
	
	public void BuyPaparazzi(UIItem itm){
		
	}
	
	/// <summary>
	/// The language is read from the item name after "Language": "btChangeLanguageFrench" gives
	/// "French", which is index 1. A name with no match falls back to 0.
	/// </summary>
	public void ChangeLanguage(UIItem itm){
		string language=itm.name;
		string removeMe="Language";
		language=language.Substring(language.IndexOf(removeMe)+removeMe.Length);
		SaveObject.Get<Settings>().language=Array.IndexOf(languages,language);
		if(SaveObject.Get<Settings>().language<0) SaveObject.Get<Settings>().language=0;
		SetLanguage();
	}

	/// <summary>
	/// Expects Settings.language to be a valid index. StartLanguage and ChangeLanguage clamp it
	/// before calling.
	/// </summary>
	void SetLanguage(){
		string l=languages[SaveObject.Get<Settings>().language];
		I2.Loc.LocalizationManager.CurrentLanguage=l;
	}
	
	public bool blockNextDebrief;
		/// <summary>
		/// A one-shot gate. When blockNextDebrief is set, one call is consumed and cleared, and
		/// outside gameplay nothing happens.
		/// </summary>
		public void DecideNextDebriefScreen(UIItem itm=null){
		if(blockNextDebrief) {
			blockNextDebrief = false;
			return;
		}
		if(GameMaster.ingame) Debrief.inst.DecideNextDebriefScreen();
	}

	public void FinishGameClose(UIItem itm){
		DecideNextDebriefScreen();
	}

	/// <summary>
	/// No key appears once the chest is at its last level. At level 0 the key is counted at once.
	/// Otherwise a key object is spawned at pos offset by -400 on z. Control stays disabled until
	/// OnSpawnKeyFinished runs.
	/// </summary>
	internal void SpawnKey(Vector3 pos){
		if((int)SaveObject.Get<Progress>().chestLevel>=ShopStats.keysForChest.Length-1) return;
		UIControl.canControl=false;
		if((int)SaveObject.Get<Progress>().chestLevel==0){
			OnSpawnKeyFinished();
		}else{
			Puppet.instantiate("KeyForChest",pos+new Vector3(0,0,-400f));
		}
	}

	/// <summary>
	/// Upgrades at most once per key. If the keys still cover the next level afterwards, the unlock
	/// popup is shown so the player can upgrade again.
	/// </summary>
	public void OnSpawnKeyFinished(){
		ShowChestKeyStats();
		UIControl.canControl=true;
		if(ChestCanBeUpgraded()){
			UpgradeChest2();
			RealTimeClock.instance.UpdateTimeInside();
		}
		if(ChestCanBeUpgraded()) UI.GetPage("pop_chestUnlockFirst").Show();
	}

	/// <summary>
	/// Shows keys earned within the current level against the keys that level needs. With level
	/// thresholds of 3 and 8 and 5 keys held, both texts read "2 / 5". At the last level it shows
	/// "max", and KeyText2 is written only if it exists.
	/// </summary>
	void ShowChestKeyStats(){
		if((int)SaveObject.Get<Progress>().chestLevel<ShopStats.keysForChest.Length-1){
			UI.Get<tk2dTextMesh>("KeyText1").text=GetNumKeysToShow().ToString()+" / "+GetNumKeysTargetToShow().ToString();
			if(UI.Get("KeyText2",true))UI.Get<tk2dTextMesh>("KeyText2").text=GetNumKeysToShow().ToString()+" / "+GetNumKeysTargetToShow().ToString();
		}else{
			UI.Get<tk2dTextMesh>("KeyText1").text="max";
		}
	}

	/// <summary>
	/// False at the last level. Otherwise true when the held keys reach the next level's threshold.
	/// </summary>
	public bool ChestCanBeUpgraded(){
		if((int)SaveObject.Get<Progress>().chestLevel>=ShopStats.keysForChest.Length-1) return false;
		return SaveObject.Get<Progress>().numKeys>=ShopStats.keysForChest[(int)SaveObject.Get<Progress>().chestLevel+1];
	}

	int GetNumKeysToShow(){
		return SaveObject.Get<Progress>().numKeys-ShopStats.keysForChest[(int)SaveObject.Get<Progress>().chestLevel];
	}

	/// <summary>
	/// Returns 0 at the last level, so the divisor shown on the chest page cannot index past the
	/// table.
	/// </summary>
	int GetNumKeysTargetToShow(){
		if((int)SaveObject.Get<Progress>().chestLevel>=ShopStats.keysForChest.Length-1) return 0;
		int goal=ShopStats.keysForChest[(int)SaveObject.Get<Progress>().chestLevel+1]-ShopStats.keysForChest[(int)SaveObject.Get<Progress>().chestLevel];
		return goal;
	}

	public void UpgradeChest(UIItem itm){
		UpgradeChest2();
	}

	/// <summary>
	/// Clears the pending-upgrade flag and broadcasts so that the key texts redraw. Reaching level
	/// 2 shows its own popup, and every other level shows the generic one.
	/// </summary>
	public void UpgradeChest2(UIItem itm=null){
		SaveObject.Get<Progress>().chestLevel++;
		onUpgradeChest=false;
		Master.caller.Call("updateUpgradeChest");
		if((int)SaveObject.Get<Progress>().chestLevel==2){
			UI.GetPage("pop_pinataTimeUnlocked").Show();
		}else{
			UI.GetPage("pop_pinataUpgraded").Show();
		}
	}

	internal static void EnterFlashSale(){
		FlashSale.DecideForADiscount();
	}

	static void DecideForADiscount(){
	}

	internal static void FinishSale(){
		FlashSale.FinishSale();
	}

	public void ShowMoneySection1(UIItem itm){
		UI.GetPage("sc_BuyWithMoneySection1").Show();
	}
	public void ShowMoneySection2(UIItem itm){
		UI.GetPage("sc_BuyWithMoneySection2").Show();
	}
	public void ShowMoneySection2Instant(UIItem itm){
		UI.GetPage("sc_BuyWithMoneySection2").Show(true);
	}
	public void ShowBuyWithMoney(UIItem itm){
		UI.GetPage("sc_BuyWithMoney").Show();
	}
	public void ShowMoneySection3(UIItem itm){
		UI.GetPage("sc_BuyWithMoneySection3").Show();
	}

	public void GotoFlash(UIItem itm){
		AudioController.SetCategoryVolume("BGM",.5f);
		TransitTo(()=>{
			GotoShopFromGameplayT();
			UI.GetPage("sc_BuyWithMoney").Show();
		});
	}

	public void ShowSettings(UIItem itm){
		UI.GetPage("sc_settings").Show();
	}
	public void OnSFXSliderUpdated(UISlider slider){
		SaveObject.Get<Settings>().SFXVol=slider.percent;
		AudioController.SetCategoryVolume("SFXMaster",SaveObject.Get<Settings>().SFXVol);
	}
	public void OnBGMSliderUpdated(UISlider slider){
		SaveObject.Get<Settings>().BGMVol=slider.percent;
		AudioController.SetCategoryVolume("BGMMaster",SaveObject.Get<Settings>().BGMVol);
	}
	public void OnShowSettings(UIItem itm){
		UI.Get<UISlider>("SFXSlider").percent=SaveObject.Get<Settings>().SFXVol;
		UI.Get<UISlider>("BGMSlider").percent=SaveObject.Get<Settings>().BGMVol;
		try{UI.Get<UIButton>("btChangeLanguage"+languages[SaveObject.Get<Settings>().language]).Select(true);}catch{
			StartLanguage(true);
			UI.Get<UIButton>("btChangeLanguage"+languages[SaveObject.Get<Settings>().language]).Select(true);
		}
	}
	public void ResetGameMaybePopup(UIItem itm){
		UI.GetPage("sc_reallyReset").Show();
	}
	public void CreditPopup(UIItem itm){
		UI.GetPage("sc_credits").Show();
	}
	public void pinataPack4(UIItem itm){
		GetXPinatas(0,10);
	}
	public void pinataPack3(UIItem itm){
		GetXPinatas(0,5);
	}
	public void pinataPack2(UIItem itm){
		GetXPinatas(0,3);
	}
	public void pinataPack1(UIItem itm){
		GetXPinatas(1,0);
	}
	
	public void CardFlip(Component card){
		CardFlip2(card,false);
	}
	
	/// <summary>
	/// The flip has two tweens on the parent. It turns to edge-on (90, or 270 when already past
	/// 170), swaps the face in OnCardFlipTransition, then lands at 180 or 360 after the first
	/// tween's duration. The collider is off for the whole flip so it cannot be clicked twice. The
	/// card lifts 10 (30 if large) and drops back in step. The sound is skipped while
	/// CardFlipPrevent is set.
	/// </summary>
	public void CardFlip2(Component card, bool isLarge){
		if(!CardFlipPrevent)AudioController.Play("BB3_SFX_Card_Flips");
		Collider2D col=card.GetComponent<Collider2D>();
		float timeToOpen=UnityEngine.Random.Range(.1f,.15f);
		float timeToLand=UnityEngine.Random.Range(.1f,.15f);
		if(col)col.enabled=false;
		if(card.transform.parent.rotation.eulerAngles.y<170)card.transform.parent.DORotate(new Vector3(0,90,0),timeToOpen,RotateMode.FastBeyond360).SetEase(Ease.InQuad).OnComplete(()=>{
			OnCardFlipTransition(card,false);
		});
		else card.transform.parent.DORotate(new Vector3(0,270,0),timeToOpen,RotateMode.FastBeyond360).SetEase(Ease.InQuad).OnComplete(()=>{
			OnCardFlipTransition(card,true);
		});
		if(card.transform.parent.rotation.eulerAngles.y<170)card.transform.parent.DORotate(new Vector3(0,180,0),timeToLand,RotateMode.FastBeyond360).SetEase(Ease.OutQuad).SetDelay(timeToOpen).OnComplete(()=>{
			if(col)col.enabled=true;
		});
		else card.transform.parent.DORotate(new Vector3(0,360,0),timeToLand,RotateMode.FastBeyond360).SetEase(Ease.OutQuad).SetDelay(timeToOpen).OnComplete(()=>{
			if(col)col.enabled=true;
		});
		card.transform.DOLocalMoveY(10+(isLarge?20:0),timeToOpen).SetEase(Ease.OutQuad);
		card.transform.DOLocalMoveY(0,timeToLand).SetEase(Ease.InQuad).SetDelay(timeToOpen);
	}
	
	/// <summary>
	/// Called at the edge-on moment. The parent's scale is made positive, then negated on x and z
	/// for the non-straight side, which mirrors the face. The card gets a random tilt between -2
	/// and 2 degrees. An inactive card is briefly activated so that FlipTransition reaches it, then
	/// deactivated again.
	/// </summary>
	void OnCardFlipTransition(Component card, bool straight){
		Vector3 objScale=card.transform.parent.localScale;
		objScale.x=Mathf.Abs(objScale.x);
		objScale.z=Mathf.Abs(objScale.z);
		if(!straight){
			objScale.x*=-1;
			objScale.z*=-1;
		}
		Vector3 newRotation=card.transform.rotation.eulerAngles;
		newRotation.z=UnityEngine.Random.Range(-2f,2f);
		card.transform.rotation=Quaternion.Euler(newRotation);
		card.transform.parent.localScale=objScale;
		bool wasActive=card.gameObject.activeSelf;
		if(!wasActive)card.gameObject.SetActive(true);
		card.SendMessage("FlipTransition",SendMessageOptions.DontRequireReceiver);
		if(!wasActive)card.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Stores the section before broadcasting, because listeners read currentSection.
	/// </summary>
	public void OnShowShopSection(UIItem section){
		currentSection=section.transform;
		Master.caller.Call("changedShopSection");
	}
	public void OnShowShopSectionImmediate(UIItem section){
		currentSection=section.transform;
		Master.caller.Call("changedShopSectionImmediate");
	}
	
	public void OnShowShopBuySection(UIItem section){
		currentBuySection=section.transform;
		Master.caller.Call("changedBuyWithMoneySection");
	}

	public void OnShowShopBuySectionImmediate(UIItem section){
		currentBuySection=section.transform;
		Master.caller.Call("changedBuyWithMoneySectionImmediate");
	}

	/// <summary>
	/// Cycles the quality from 0 to 5, then wraps back to 0.
	/// </summary>
	public void ChangeQuality(UIItem itm){
		SaveObject.Get<Settings>().quality++;
		if(SaveObject.Get<Settings>().quality>5)SaveObject.Get<Settings>().quality=0;
		itm.GetComponentInChildren<tk2dTextMesh>().text=SaveObject.Get<Settings>().quality.ToString();
	}

	/// <summary>
	/// Suppresses the flip sound for 25 so that selecting a card does not also play it.
	/// </summary>
	public void ShowMySelectClip(UIItem itm){
		itm.transform.FindChild("selected").GetComponent<Renderer>().enabled=true;
		CardFlipPrevent=true;
		PuppetMaster.WaitToDo(()=>{
			CardFlipPrevent=false;
		},25,"cardFlipPrevent");
	}

	public void HideMySelectClip(UIItem itm){
		itm.transform.FindChild("selected").GetComponent<Renderer>().enabled=false;
	}

	public bool CardFlipPrevent;

	/// <summary>
	/// Adds the running time left, floored at 0, to the pending doublers times cashDoublerTime ×
	/// 60. For example, 90 left, 2 pending and a cashDoublerTime of 30 give 90 + 3600 = 3690. Zero
	/// shows "--:--".
	/// </summary>
	public static void UpdateConsumableDisplay(){
		int doubleMinutes=Mathf.Max(0,(int)(float)SaveObject.Get<Times>().doubleMoneyTimeLeft)+(int)((int)SaveObject.Get<Progress>().willDoubleMoney*CharacterStats.cashDoublerTime*60);

		if(doubleMinutes>0) UI.Get<tk2dTextMesh>("doubleMoneyText").text=UI.Timify(doubleMinutes);
		else UI.Get<tk2dTextMesh>("doubleMoneyText").text="--:--";
		UI.Get<tk2dTextMesh>("tacoText").text=SaveObject.Get<Progress>().paparazziPepper.ToString();
		UI.Get<tk2dTextMesh>("bombText").text=SaveObject.Get<Progress>().chiliBomb.ToString();
		UI.Get<tk2dTextMesh>("rocketText").text=SaveObject.Get<Progress>().fuelFajita.ToString();
	}
	
	/// <summary>
	/// Shows "??" until the store price for the product id is known. A matching current sale
	/// switches to the flash product id.
	/// </summary>
	public void GetSecondChestFromChestPage(UIItem itm){
		UI.GetPage("pop_buyChest").Show();
		tk2dTextMesh text=UI.Get<tk2dTextMesh>("textForChestBuy");
		text.text="??";
		bool inSale=SaveObject.Get<Progress>().currentSale=="t05_doublechest";
		if(inSale){
			if(KongregateGameObject.instance.prices.ContainsKey("t02_doublechest_flash")) text.text=KongregateGameObject.instance.prices["t02_doublechest_flash"].ToString();
		}else{
			if(KongregateGameObject.instance.prices.ContainsKey("t05_doublechest")) text.text=KongregateGameObject.instance.prices["t05_doublechest"].ToString();
		}
	}
	
	public void BuySecondChest(UIItem itm){
		bool inSale=SaveObject.Get<Progress>().currentSale=="t05_doublechest";
		KongregateGameObject.instance.BuySomething(inSale?"t02_doublechest_flash":"t05_doublechest");
		HideMe(itm);
	}
	
	public void ShowPinataTest(UIItem itm){
		HideMe(itm);
		UI.GetPage("sc_pinata").Show();
	}
	
	public void GotoShopFromHub(UIItem itm){
		UI.GetPage("sc_shop").Show();
	}
	
	/// <summary>
	/// The shop is shown instantly so the default tab and launch button can be selected, then
	/// hidden again.
	/// </summary>
	internal static void ResetSelectionInShop(){
		UI.GetPage("sc_shop").Show(true);
		UI.Get<UIButton>("tabMainchar").Select();
		UI.Get<UIButton>("launch").Select();
		UI.GetPage("sc_shop").Hide(true);
	}
	
	/// <summary>
	/// Adds 4 × 60 × 60 = 14400 to addedTime and refreshes the save listeners.
	/// </summary>
	public void AddTime(UIItem itm){
		SaveObject.Get<Times>().addedTime+=4*60*60;
		SaveObject.Refresh();
	}
	
	internal void ShowLastBossLifebar(){
		UI.Get<DisplayItems>("opponents").ShowLastBoss();
		UI.GetPage("bossHealth").Show();
		UI.GetPage("bossHealth").transform.FindChild("content").localPosition=new Vector3();
	}
	
	/// <summary>
	/// Finishing the bought pinata advances the debrief. Analytics label the sale as a pinata pack
	/// when its id contains "_pinatas".
	/// </summary>
	public void BuyInFlashSale(UIItem itm){
		loto.finishPinataCallback=()=>{
			DecideNextDebriefScreen();
		};
		KongregateGameObject.instance.SetStoreAnalytics("flash_pop",SaveObject.Get<Progress>().currentSale.Contains("_pinatas")?"pinata pack":"permanent premium");
		KongregateGameObject.instance.BuySomething(BuyWithMoneyButton.buyWithMoneyItems[SaveObject.Get<Progress>().currentSale].myBuyFlash);
	}
		
	public void RestartGameDebrief(UIItem itm){
	}

	public void FastForwardDebrief(UIItem itm){
		Debrief.inst.FinishDebrief();
	}
		
	public void GotoShopFromGameplayInDebrief(UIItem itm){
		if(Debrief.inst.InDebrief) Debrief.inst.FinishDebrief();
		else GotoShopFromGameplay(itm);
	}
	
	public void ShowHiScoresInDebrief(UIItem itm){
		if(Debrief.inst.InDebrief) Debrief.inst.FinishDebrief();
		else ShowHiScores(itm);
	}
	
	/// <summary>
	/// Ends the sale only if p is the current sale and one was active. saleFinish is set to -10
	/// before FlashSale finalises.
	/// </summary>
	internal void CheckFlashSale(string p){
		if(SaveObject.Get<Progress>().currentSale==p && SaveObject.Get<Progress>().wasInSale){
			Master.caller.Call("NoMoreSale");
			SaveObject.Get<Times>().saleFinish=-10;
			FlashSale.FinishSaleForReal();
		}
	}
	
	/// <summary>
	/// The item is re-parented under the popup, with scale and position reset so it sits at the
	/// popup's origin.
	/// </summary>
	public void PutMeInPinataAnim(UIItem itm){
		UI.GetPage("sc_pinataEntity").Show();
		UI.Get<MovieClip> ("sc_pinataEntity").gotoAndPlay("show");
		itm.transform.parent=UI.GetPage("sc_pinataEntity").transform.FindChild("popuptest/popup");
		itm.transform.localScale=new Vector3(1,1,1);
		itm.transform.localPosition=new Vector3();
	}
	
	public void SpawnFlashSale(UIItem itm){
		EnterFlashSale();
	}
	
	public void GotoMainScreen(UIItem itm){
		UI.GetPage("sc_hub").transform.localPosition=new Vector3(-2020,0,0);
		UI.GetPage("sc_hub").Show();
	}
	
	/// <summary>
	/// Picks two distinct rift colours from 5 to 13, as TransitTo does, then restarts after 60.
	/// </summary>
	public void FinishedGameRestart(UIItem itm){
		HideMe(itm);
		SaveObject.Get<Progress>().riftGummyColor1=UnityEngine.Random.Range(5,14);
		do{
			SaveObject.Get<Progress>().riftGummyColor2=UnityEngine.Random.Range(5,14);
		}while(SaveObject.Get<Progress>().riftGummyColor1==SaveObject.Get<Progress>().riftGummyColor2);
		PuppetMaster.WaitToDo(()=>{
			RestartGame(itm);
		},60);
	}
	
	internal void ShowFocusLost(){
		UI.GetPage("FocusLost").Show();
	}
	internal void HideFocusLost(){
		UI.GetPage("FocusLost").Hide();
	}
	
	public void ShowClickMe(UIItem itm){
		UIControl.canControl=false;
	}
	public void HideClickMe(UIItem itm){
		PuppetMaster.WaitToDo(()=>{
			UIControl.canControl=true;
		},3);
	}
	
	public void FullScreen(UIItem itm){
		Screen.fullScreen=!Screen.fullScreen;
	}

	/// <summary>
	/// Restarts and stops the clip, then keeps the object hidden for 40 update ticks. The extra
	/// stops after 1 and 2 hold it still. It is then shown, played, advanced 0.4 into the clip, and
	/// the card glow appears.
	/// </summary>
	internal void ShowUnlockPopup(){
		UI.Get("pop_forDebrief",true).transform.parent.parent.gameObject.SetActive(true);
		MovieClip clp = UI.Get("pop_forDebrief",true).transform.parent.parent.GetComponent<MovieClip>();
		clp.clip.stop();
		clp.clip.play();
		clp.gameObject.SetActive(false);
		PuppetMaster.WaitToDo(()=>{
			clp.clip.stop();
		},1);
		PuppetMaster.WaitToDo(()=>{
			clp.clip.stop();
		},2);
		PuppetMaster.WaitToDo(()=>{
			clp.gameObject.SetActive(true);
			clp.Play();
			clp.clip.OnUpdate(.4f);
			UI.GetPage("card_glow").Show();
		},40,null,UpdatePhase.update);
	}

	/// <summary>
	/// Disables the button for 120 so repeated clicks cannot trigger the launcher again.
	/// </summary>
	public void ClickParent(UIItem itm){
		itm.GetComponentInParent<UIReactionShowLauncha>().OnClick();
		itm.GetComponent<UIButton>().available=false;
		PuppetMaster.WaitToDo(()=>{
			itm.GetComponent<UIButton>().available=true;
		},120);
	}

	public void OnRecipesOpen(UIItem itm=null){
		UpdateRecipeNumber();
		Master.caller.Call("UpdateRecipesUnlocked");
	}

	/// <summary>
	/// The chained assignment writes the same value to all three texts: the piece count once the
	/// bag is reached, "--" before that.
	/// </summary>
	public void UpdateRecipeNumber(){
		if(SaveObject.Get<Progress>().reachedBag){
			UI.Get<tk2dTextMesh>("numRecipesInMain1").text=UI.Get<tk2dTextMesh>("nbPieces").text=UI.Get<tk2dTextMesh>("numRecipesInMain").text=SaveObject.Get<Progress>().recipePieces.ToString();
		}else{
			UI.Get<tk2dTextMesh>("numRecipesInMain1").text=UI.Get<tk2dTextMesh>("nbPieces").text=UI.Get<tk2dTextMesh>("numRecipesInMain").text="--";
		}
	}

	public void unlockRecipe(UIItem itm=null){
		itm.GetComponentInParent<RecipeThumb>().UnlockMe();
	}
	public void openRecipe(UIItem itm=null){
		UI.GetPage("sc_"+itm.GetComponentInParent<RecipeThumb>().myRecipe).Show();
	}
	public void ShowRecipes(UIItem itm){
		UI.GetPage("sc_recipes").Show();
	}
	public void ShowRecipesLocked(UIItem itm){
		UI.GetPage("pop_missingRecipeBook").Show();
	}

	/// <summary>
	/// On the first timed pinata, finishing it shows the push-notification popup. The grant itself
	/// goes through GetXPinatas, which clears the ready flag.
	/// </summary>
	public void GetSinglePinataFromTimed(UIItem itm){
		if(!SaveObject.Get<Progress>().firstTimedPinata){
			SaveObject.Get<Progress>().firstTimedPinata=true;
			loto.finishPinataCallback=()=>{
				UI.GetPage("pop_pushNotif").Show();
			};
		}
		GetXPinatas(1,0);
		UI.GetPage("sc_timedPinatas").Hide();
		SaveObject.Get<Times>().pinataReady=false;
		RealTimeClock.instance.UpdateTimeInside();
	}

	/// <summary>
	/// A reward gives 3 pinatas and an unavailable ad gives 1. Failure hides the page and shows
	/// AdFailed's popups. The first-time push prompt is armed just as in the single-pinata path.
	/// </summary>
	public void ThreePinatasAd(UIItem itm){
		afterAdCallback0=()=>{
			UI.GetPage("sc_timedPinatas").Hide();
			GetXPinatas(3,0);
			SaveObject.Get<Times>().pinataReady=false;
		};
		afterAdCallbackFailed0=() => {
			UI.GetPage("sc_timedPinatas").Hide();
			AdFailed();
		};
		afterAdUnavailable = () => {
			UI.GetPage("sc_timedPinatas").Hide();
			GetXPinatas(1,0);
			SaveObject.Get<Times>().pinataReady=false;
		};
		ShowAd(null);
		if(!SaveObject.Get<Progress>().firstTimedPinata){
			SaveObject.Get<Progress>().firstTimedPinata=true;
			loto.finishPinataCallback=()=>{
				UI.GetPage("pop_pushNotif").Show();
			};
		}
		RealTimeClock.instance.UpdateTimeInside();
	}

	public void ThreePinatasNoAd(){
		UI.GetPage("sc_timedPinatas").Hide();
		SaveObject.Get<Times>().pinataReady=false;
		GetXPinatas(3,0);
		RealTimeClock.instance.UpdateTimeInside();
	}

	/// <summary>
	/// In both branches the static text is hidden, and the dynamic text shows either the store
	/// price or "??". A matching current sale switches to the flash product id.
	/// </summary>
	public void PopupBuySuperPinata(UIItem itm){
		UI.GetPage("pop_buySuper").Show();
		tk2dTextMesh text=UI.Get<tk2dTextMesh>("textForPinataBuy");
		TextMesh textDynamic=UI.Get("textDynamicForPinataBuy").GetComponent<TextMesh>();
		text.text="??";
		textDynamic.text="??";
		bool inSale=SaveObject.Get<Progress>().currentSale=="t12_superpinatas";
		if(inSale){
			if(KongregateGameObject.instance.prices.ContainsKey("t08_superpinatas_flash")){
					text.gameObject.SetActive(false);
					textDynamic.text=KongregateGameObject.instance.prices["t08_superpinatas_flash"].ToString();
			}else{ 
					text.gameObject.SetActive(false);
					textDynamic.text="??";
			}
		}else{
			if(KongregateGameObject.instance.prices.ContainsKey("t12_superpinatas")){
					text.gameObject.SetActive(false);
					textDynamic.text=KongregateGameObject.instance.prices["t12_superpinatas"].ToString();
			}else{
					text.gameObject.SetActive(false);
					textDynamic.text="??";
			}
		}
	}
	
	public void BuySuperPinata(UIItem itm){
		bool inSale=SaveObject.Get<Progress>().currentSale=="t12_superpinatas";
		KongregateGameObject.instance.BuySomething(inSale?"t08_superpinatas_flash":"t12_superpinatas");
		KongregateGameObject.instance.SetStoreAnalytics("timed pinata screen","permanent premium");
		HideMe(itm);
	}

	public void ButtonReaction(UIItem itm){
		AudioController.Play("click");
	}

	/// <summary>
	/// This method, GoFeedbackPop and HideRatingFlow lock input for 15 under a shared id while
	/// their page animates.
	/// </summary>
	public void GoRatePop(UIItem itm){
		UIControl.canControl=false;
		PuppetMaster.WaitToDo(()=>{
			UIControl.canControl=true;
		},15,"RatingFlowDisabledControls");
		UI.GetPage("sc_rateGamePop").Show();
	}

	public void GoFeedbackPop(UIItem itm){
		UIControl.canControl=false;
		PuppetMaster.WaitToDo(()=>{
			UIControl.canControl=true;
		},15,"RatingFlowDisabledControls");
		UI.GetPage("sc_feedbackGamePop").Show();
	}

	/// <summary>
	/// Shows the closing page, then after 18 hides the rating pages, and 6 later hides the outer
	/// popup, so the pages close from the inside out.
	/// </summary>
	public void HideRatingFlow(UIItem itm){
		UIControl.canControl=false;
		PuppetMaster.WaitToDo(()=>{
			UIControl.canControl=true;
		},15,"RatingFlowDisabledControls");
		UI.GetPage("sc_sadRatingFlowEnd").Show();
		PuppetMaster.WaitToDo(()=>{
			UI.GetPage("sc_rateGamePop").Hide();
			UI.GetPage("sc_feedbackGamePop").Hide();
			UI.GetPage("sc_sadRatingFlowEnd").Hide();
			PuppetMaster.WaitToDo(()=>{
				UI.GetPage("pop_rateMe").Hide();
			},6,"RatingFlowInside");
		},18,"RatingFlowWTD");
	}

	public void startRatingFlowTest(UIItem itm){
		UI.GetPage("pop_rateMe").Show();
	}

	/// <summary>
	/// Opens the store page for this app's bundle id, and shows the thanks page after 5.
	/// </summary>
	public void GoRateOnline(UIItem itm){
		Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
		PuppetMaster.WaitToDo(()=>{
			UI.GetPage("sc_thanksRatingFlowEnd").Show();
		},5,"RatingFlowWTD");
	}

	public void GoRateOnlineAfterThanks(UIItem itm){
		UI.GetPage("sc_rateGamePop").Hide();
		UI.GetPage("sc_feedbackGamePop").Hide();
		UI.GetPage("sc_thanksRatingFlowEnd").Hide();
		PuppetMaster.WaitToDo(()=>{
			UI.GetPage("pop_rateMe").Hide();
		},6,"RatingFlowWTD");
	}

	/// <summary>
	/// The shader overlay on the toggle is visible when notifications are off and hidden when they
	/// are on.
	/// </summary>
	public void SetPushNotificationsOnStart()
	{
		if(SaveObject.Get<Settings>().pushNotifications)
		{
			UI.Get<UIButton>("bt_pushNoti").transform.FindChild("shader").GetComponent<Renderer>().enabled = false;
		}
		else
		{
			UI.Get<UIButton>("bt_pushNoti").transform.FindChild("shader").GetComponent<Renderer>().enabled = true;
		}
	}

	public void TooglePushNotifications(UIItem itm)
	{
		if(SaveObject.Get<Settings>().pushNotifications) NoPushNotif (itm);
		else YesPushNotif (itm);
	}

	/// <summary>
	/// Schedules a notification for when the pinata timer fills: lastPinataTick + hours × 3600 −
	/// now, in seconds. A tick of 1000, 4 hours and now at 5000 gives 10400 seconds. It is sent
	/// only at chest level 2 or above.
	/// </summary>
	public void SendPushNotification()
	{
		double countDown = (float)SaveObject.Get<Times>().lastPinataTick + RealTimeClock.hoursToFillPinatas * 60 * 60 - SaveObject.Get<Times>().now;
		if((int)SaveObject.Get<Progress>().chestLevel >= 2)
		{
			NotificationManager.SendWithAppIcon (
				TimeSpan.FromSeconds(countDown),
				"Burrito Bison Launcha Libre",
				I2.Loc.LocalizationManager.GetTermTranslation("push notif android desc"),
				new Color(.75f, .75f, .75f),
				NotificationIcon.BBLL);
		}
	}

	public void TestLocalNotifications(UIItem itm)
	{
		NotificationManager.SendWithAppIcon (
			TimeSpan.FromSeconds(3),
			"Burrito Bison Launcha Libre",
			I2.Loc.LocalizationManager.GetTermTranslation("push notif android desc"),
			new Color(.75f, .75f, .75f),
			NotificationIcon.BBLL);
	}

	/// <summary>
	/// Hides the bt_restorePurchases button (held in the variable named credits). bt_Restart moves
	/// to bt_credits' x, and bt_pushNoti moves to bt_support's x on bt_Restart's row.
	/// </summary>
	public void IsRestorePurchasesButtonRequired()
	{
		Transform restart = UI.Get<UIButton>("bt_Restart").transform;
		Transform pushNoti = UI.Get<UIButton>("bt_pushNoti").transform;
		Transform reset = UI.Get<UIButton>("bt_credits").transform;
		Transform credits = UI.Get<UIButton>("bt_restorePurchases").transform;
		Transform support = UI.Get<UIButton>("bt_support").transform;
		credits.gameObject.SetActive (false);
		restart.localPosition = new Vector3 (reset.localPosition.x, restart.localPosition.y, restart.localPosition.z);
		pushNoti.localPosition = new Vector3 (support.localPosition.x, restart.localPosition.y, restart.localPosition.z);
	}

	public void RestorePurchases(UIItem itm)
	{
	}

	public void SupportEmailUs(UIItem itm)
	{
		string mail = "support@game.example";
		Application.OpenURL("mailto:" + mail);
	}
	
	/// <summary>
	/// EscapeURL encodes spaces as "+", so those are replaced with "%20".
	/// </summary>
	private string MyEscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+","%20");
	}

	public void YesPushNotif0(UIItem itm)
	{
		HideMe (itm);
		YesPushNotif (itm);
	}

	public void NoPushNotif0(UIItem itm)
	{
		HideMe (itm);
		NoPushNotif (itm);
	}
	
	/// <summary>
	/// Persists the choice, hides the overlay, and schedules the pinata notification at once.
	/// </summary>
	public void YesPushNotif(UIItem itm)
	{
		SaveObject.Get<Settings>().pushNotifications = true;
		UI.Get<UIButton>("bt_pushNoti").transform.FindChild("shader").GetComponent<Renderer>().enabled = false;
		SendPushNotification ();
	}
	
	/// <summary>
	/// Cancels every pending local notification, not only the pinata one.
	/// </summary>
	public void NoPushNotif(UIItem itm)
	{
		SaveObject.Get<Settings>().pushNotifications = false;
		UI.Get<UIButton>("bt_pushNoti").transform.FindChild("shader").GetComponent<Renderer>().enabled = true;
		Debug.Log ("Disabling Push Notifications...");
		NotificationManager.CancelAll ();
	}

	/// <summary>
	/// When not signed in, the achievements UI opens only after authentication succeeds. The
	/// outcome is kept in notRegistered, and all achievements are submitted once the platform's
	/// list has loaded.
	/// </summary>
	public void OpenGameServices(UIItem itm)
	{
		if(UnityEngine.Social.localUser.authenticated){
			UnityEngine.Social.ShowAchievementsUI();
		}else{
			UnityEngine.Social.localUser.Authenticate((bool x) => {
				if(x){
					UnityEngine.Social.ShowAchievementsUI();
					SaveObject.Get<Settings>().notRegistered = false;
					UnityEngine.Social.LoadAchievements ((UnityEngine.SocialPlatforms.IAchievement[] achievements) => {
						MissionMaster2.SubmitAllAchievements();
					});
				}else{
					SaveObject.Get<Settings>().notRegistered = true;
				}
			});
		}
	}

	internal static bool TransitionNoShown(){
		return !UI.GetPage("Transition").isShown;
	}

	/// <summary>
	/// Waits 20 before checking, so the page has time to show first.
	/// </summary>
	public void VerifyIfMissionsCompleted(UIItem itm){
		PuppetMaster.WaitToDo(()=>{
			itm.GetComponent<MissionPageForDebrief>().VerifyIfMissionsCompleted();
		},20);
	}

	public void ClickContinueMissionDebrief(UIItem itm){
		UI.Get<MissionPageForDebrief>("sc_missionsInDebrief").Continue();
	}

	/// <summary>
	/// Lays out card number (starting at 1) of total, centred on the camera, 450 apart, at camera z
	/// + 200. Above 4 cards they split into two rows 380 apart: the second half is renumbered and
	/// moved down 200, and the first half is moved up 220. With 6 cards, card 5 becomes 2 of 3 in
	/// the lower row, placed at the camera's x.
	/// </summary>
	public void OpenCard(Vector3 startPos, int number, int total){
		PinataCard card=Puppet.instantiate("ui/bonusTicket").GetComponent<PinataCard>();
		card.transform.position=startPos;
		Vector3 cameraPos=UI.camera.transform.position;
		float multiplier=450;
		if(total>4){
			if(number>total*.5f) {
				number-=total/2;
				cameraPos.y-=200;
			} else cameraPos.y+=220;
			total/=2;
			multiplier=380;
		}
		float cameraLeftOffset=cameraPos.x-(total-1)*multiplier*.5f;
		Vector3 cardDestination=new Vector3(cameraLeftOffset+multiplier*(number-1),cameraPos.y,cameraPos.z+200);
		loto.ShowPrizeModular(card,cardDestination);
	}
}
