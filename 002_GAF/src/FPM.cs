/*
 * Builds the game's full set of missions and achievements at start-up, then forwards achievement
 * progress to the platform's social service. StartMissions creates every mission with chained
 * trigger setup, hooks several of them to the static callbacks below, then passes the saved
 * mission state to MissionMaster2 and asks it to submit achievements. Achievement updates come
 * back through OnAchievement2, which queues one report per id. SubmitNewAchievement sends the
 * queued reports one per timed wait, looking up platform ids in the dictionaries at the top. The
 * static counters gummiesKilled and numLaunches keep state between callback invocations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using tk2dRuntime.TileMap;
using Vectrosity;
using DG.Tweening;
using com.ootii.Messages;
using GAF.Core;
using Achievement;
using UnityEngine.SocialPlatforms;

public class FPM {
	/// <summary>
	/// Maps achievement ids to a second set of names. In the code shown, these names appear only in
	/// the debug log line inside OnAchievement2, not in the actual report.
	/// </summary>
	private static Dictionary<string,string> iosAchievementsDictionairy = new Dictionary<string, string>
	{
		{"achiev_01_title","01_FirstPinata"},
		{"achiev_02_title","02_NewLaunchador"},
		{"achiev_03_title","03_ThreeLaunchadores"},
		{"achiev_04_title","04_100GummyBomb"},
		{"achiev_05_title","05_AllLittleBuddies"},
		{"achiev_06_title","06_CottonCandy"},
		{"achiev_07_title","07_AllOpponentsDefeated"},
		{"achiev_08_title","08_CookingBook"},
		{"achiev_09_title","09_MixTheFlavours"},
		{"achiev_10_title","10_FirstRecipe"},
		{"achiev_11_title","11_SmallBuddyBought"},
		{"achiev_12_title","12_BuffedOut"},
		{"achiev_13_title","13_BunkerBomb"},
		{"achiev_14_title","14_CakeEater"},
	};
	
	
	/// <summary>
	/// Maps the same fourteen achievement ids to the names passed to Social.ReportProgress. Any id
	/// that OnAchievement2 receives must be a key here, or the indexer throws KeyNotFoundException
	/// when the queued report runs.
	/// </summary>
	private static Dictionary<string,string> androidAchievementsDictionairy = new Dictionary<string, string>
	{
		{"achiev_01_title","ACHIEVEMENT_ID_01"},
		{"achiev_02_title","ACHIEVEMENT_ID_02"},
		{"achiev_03_title","ACHIEVEMENT_ID_03"},
		{"achiev_04_title","ACHIEVEMENT_ID_04"},
		{"achiev_05_title","ACHIEVEMENT_ID_05"},
		{"achiev_06_title","ACHIEVEMENT_ID_06"},
		{"achiev_07_title","ACHIEVEMENT_ID_07"},
		{"achiev_08_title","ACHIEVEMENT_ID_08"},
		{"achiev_09_title","ACHIEVEMENT_ID_09"},
		{"achiev_10_title","ACHIEVEMENT_ID_10"},
		{"achiev_11_title","ACHIEVEMENT_ID_11"},
		{"achiev_12_title","ACHIEVEMENT_ID_12"},
		{"achiev_13_title","ACHIEVEMENT_ID_13"},
		{"achiev_14_title","ACHIEVEMENT_ID_14"},
	};
	
	

	/// <summary>
	/// Ground kills counted while the elPollo1 mission is active. BeginFlying and the touchGround
	/// delegate reset it to zero; AddKill raises it; CompileKill flushes it.
	/// </summary>
	static int gummiesKilled = 0;	
	/// <summary>
	/// Counts the PlayWithNose calls. It is static and nothing in this class resets it, so it keeps
	/// growing for as long as the process runs.
	/// </summary>
	static int numLaunches = 0;
	/// <summary>
	/// Must run before the saved lists are loaded, because StartWithLoadedLists receives the saved
	/// ids only after every mission object in this method exists. None of the created objects is
	/// kept in a variable here. Each chained setter returns the mission, which lets the calls be
	/// strung together.
	/// </summary>
	public static void StartMissions() {

			new Mission2("achiev_01_title","pinataOpened",1,-1,string.Empty,1);
			new Mission2("achiev_02_title","numLaunchador",1,-1,string.Empty,1);
			new Mission2("achiev_03_title","numLaunchador",2 ,-1,string.Empty,1);	
			new Mission2("achiev_04_title","killBombCarrier",100,-1,string.Empty,1);		
            new Mission2("achiev_05_title","buddiesMet",4,-1,string.Empty,1);
			new Mission2("achiev_06_title","cottonCandyImpact",1,-1,string.Empty,1);
			new Mission2("achiev_07_title","opponentsDefeated",5 ,-1,string.Empty,1);
			new Mission2("achiev_08_title","storyCompleted",1,-1,string.Empty,1);
			new Mission2("achiev_09_title","mixTheFlavours",6 ,-1,string.Empty,1).ResetOnStartGameplay();
			new Mission2("achiev_10_title","recipeUnlocked",1,-1,string.Empty,1);
			new Mission2("achiev_11_title","buddiesLaunch",4,-1,string.Empty,1);
			// The custom check CheckShopBought sets this achievement's progress directly from the
			// shop data instead of counting trigger events.
			new Mission2("achiev_12_title","buffedOut",200,-1,string.Empty,1).SetCheck(CheckShopBought);
			new Mission2("achiev_13_title","chiliBunkerPortal",1 ,-1,string.Empty,1);
			// The goal is the fraction 0.9f rather than a count. This matters for OnAchievement2,
			// which reports progress/goal*100, so a progress of 0.45 is reported as 50.
			new Mission2("achiev_14_title","cakeEaten",0.9f,-1,string.Empty,1);		

			new Mission2("basicGummies1" ,      	"groundGummyKilled"   	, 400   , 	1 , "basicGummies"		,3).AddProgressTrigger ("flyingGummyKilled").ResetOnStartGameplay();				
			new Mission2("basicGummies2" ,      	"groundGummyKilled"   	, 500   , 	2 , "basicGummies"		,2).AddProgressTrigger ("flyingGummyKilled").SetActivateDeactivateTrigger("startSpecial","specialFinished",true,false);				
			new Mission2("basicGummies3" ,       	"groundGummyKilled"   	, 2016   , 	3 , "basicGummies"		,2).AddProgressTrigger ("flyingGummyKilled");				
		
			new TimedMission2("timeTrial1" ,    "distanceCovered"   ,"launch", 90   ,12750   , 	2 , "timeTrial"		,2).ResetOnStartGameplay().SetFailTrigger("startRift",true);	
			new TimedMission2("timeTrial2" ,    "distanceCovered"   ,"launch", 75   ,12750   , 	3 , "timeTrial"		,2).ResetOnStartGameplay().SetFailTrigger("startRift",true);			
			new TimedMission2("timeTrial3" ,    "distanceCovered"   ,"launch", 60   ,12750   , 	5 , "timeTrial"		,4).ResetOnStartGameplay().SetFailTrigger("startRift",true);	

			new Mission2("crashDoorSpecial1" ,  "doorReached"   ,1   , 	1 , "giantDoors"		,1).SetActivateDeactivateTrigger("startSpecial","specialFinished",true,false);				
			new Mission2("crashDoorSpecial2" ,  "doorReached"   ,3   , 	2 , "giantDoors"		,1).SetActivateDeactivateTrigger("startSpecial","specialFinished",true,false);	
			new Mission2("crashDoorSpecial3" ,  "doorReached"   ,2   , 	4 , "giantDoors"		,2).SetActivateDeactivateTrigger("startSpecial","specialFinished",true,false).ResetOnStartGameplay();	
			new Mission2("crashDoorCotonCandy" ,"doorReached"   ,1   , 	3 , "giantDoors"		,3).SetActivateDeactivateTrigger("inCotonCandy","outCotonCandy",true,false);				
	
			new Mission2("distanceUnhurt1" , 	"distanceCovered"   ,7500   , 	1 , 		"distanceUnhurt"		,3).ResetOnStartGameplay().SetResetTrigger("hurt").SetType("distance");	
			new Mission2("distanceUnhurt2" , 	"distanceCovered"   ,12750   , 	2 , 		"distanceUnhurt"		,2).ResetOnStartGameplay().SetFailTrigger("hurt",true).SetType("distance").SetFailTrigger("startRift",true);
			new Mission2("distanceUnhurt3" , 	"distanceCoveredRift"   ,7500   , 	3 , 		"distanceUnhurt"		,2).ResetOnStartGameplay().SetResetTrigger("hurt").SetType("distance").SetFailTrigger("notInRift",true);
			new Mission2("distanceUnhurt4" , 	"distanceCoveredRift"   ,11000   , 	4 , 		"distanceUnhurt"		,3).ResetOnStartGameplay().SetResetTrigger("hurt").SetType("distance");
				
			new Mission2("speedLimit1" , 		"timeUnderSpeed"   ,5   , 	1 , 		"speedLimit"		,2).SetType("onUpdate");
			new Mission2("speedLimit2" , 		"timeOverSpeed"   ,10   , 	2 , 		"speedLimit"		,1).ResetOnStartGameplay().SetResetTrigger("underMaxSpeed").SetType("onUpdate");
			new Mission2("speedLimit3" , 		"timeOverSpeed"   ,60 , 	3 , 		"speedLimit"		,3).SetType("onUpdate");
			new Mission2("speedLimit4" , 		"timeOverSpeed"   ,30 , 	4 , 		"speedLimit"		,2).ResetOnStartGameplay().SetType("onUpdate");

			new Mission2("hunnyPotter1" , 		"inHunnyPotter"   ,1 , 	1 , 		"hunnyPotter"		,2);
			new Mission2("hunnyPotter2" , 		"policeKilled"   ,15 , 	2 , 		"hunnyPotter"		,4).SetActivateDeactivateTrigger("inHunnyPotter","outHunnyPotter",true,false);
			new Mission2("hunnyPotter3" , 		"gummyVictimKilled"   ,7 , 	3 , 		"hunnyPotter"		,3).SetActivateDeactivateTrigger("startStomp","stompFinished",true,false);
			new Mission2("hunnyPotter4" , 		"inHunnyPotter"   ,5 , 	4 , 		"hunnyPotter"		,2);

				
			new Mission2("robber1" , 		"robbearGroundKilled"   ,10 , 	1 , 		"robber"		,2).AddProgressTrigger("robbearFlyingKilled");
			new MultipleGoalsMission2("robber2" , 		"robbearGroundKilled"   ,2 , 	2 , 		"robber"		,1).SetGoal("robbearFlyingKilled",2).ResetOnStartGameplay();
			new Mission2("robber3" , 		"robbearFlyingKilled"   ,10 , 	3 , 		"robber"		,1);

			new Mission2("jellyRoger1" , 		"jellyRogerFlyingKilled"   ,6 , 	1 , 		"jellyRoger"		,3);
			new Mission2("jellyRoger2" , 		"jellyRogerKilled"   ,4 , 	2 , 		"jellyRoger"		,1).ResetOnStartGameplay().AddProgressTrigger("jellyRogerFlyingKilled");
			new Mission2("jellyRoger3" , 		"jellyRogerKilled"   ,25 , 	3 , 		"jellyRoger"		,2).AddProgressTrigger("jellyRogerFlyingKilled");
			new Mission2("jellyRoger4" , 		"touchAnySpecial"   ,1 , 	4 , 		"jellyRoger"		,2).ResetOnStartGameplay().SetActivateDeactivateTrigger("jellyRogerKilled","bounce",true,true);
			
			new Mission2("teddyFlare1" , 		"touchAnySpecial"   ,1 , 	1 , 		"teddyFlare"		,2).SetActivateDeactivateTrigger("stompOffTeddyFlare","bounce",true,false);
			new Mission2("teddyFlare2" , 		"inFlare"   ,5 , 	2 , 		"teddyFlare"		,2).ResetOnStartGameplay();
			new Mission2("teddyFlare3" , 		"touchAnySpecial"   ,2 , 	3 , 		"teddyFlare"		,2).ResetOnStartGameplay().SetActivateDeactivateTrigger("stompOffTeddyFlare","bounce",true,false);

			new Mission2("wannabear1" , 		"wannabearKilled"   ,10 , 	1 , 		"wannabear"		,1);
			new Mission2("wannabear2" , 		"wannabearKilled"   ,3 , 	2 , 		"wannabear"		,1).ResetOnStartGameplay().SetResetTrigger("wannabearMissed");
			new Mission2("wannabear3" , 		"wannabearKilled"   ,7 , 	3 , 		"wannabear"		,1).ResetOnStartGameplay();
			new Mission2("wannabear4" , 		"wannabearKilled"   ,4 , 	4 , 		"wannabear"		,1).ResetOnStartGameplay().SetResetTrigger("wannabearMissed");
					
			new Mission2("puncheusPilot1" , 	"inPuncheus"   ,2 , 	1, 		   "puncheusPilot"		,2).ResetOnStartGameplay();
			new Mission2("puncheusPilot2" , 	"puncheusPilotHitHigh"   ,3 , 	2 , 		"puncheusPilot"		,3);			
			new Mission2("puncheusPilot3" , 	"puncheusPilotSuccess"   ,4 , 	3 , 		"puncheusPilot"		,1);			
			new Mission2("puncheusPilot4" , 	"puncheusPilotHit"   ,4 , 	4 , 		"puncheusPilot"		,1).SetResetTrigger("inPuncheus").SetResetTrigger("endRun");
			
			new Mission2("jelEBoom1" , 		    "jelEBoomSuccess"   ,3 , 	1 , 		"jelEBoom"		,2);
			new Mission2("jelEBoom2" , 		    "jelEBoomSmash"   ,5 , 	2 , 		"jelEBoom"		,2);
			new Mission2("jelEBoom3" , 		    "flyingGummyKilled"   ,3 , 	3 , 		"jelEBoom"		,4).SetActivateDeactivateTrigger("barrelShoot","touchBarrel",true,false).SetDeactivateTrigger("outJelEBoom",false);
			new Mission2("jelEBoom4" , 		    "gummyVictimKilled"   ,1 , 	4, 		    "jelEBoom"		,2).SetActivateDeactivateTrigger("barrelShoot","touchBarrel",true,false);
					
			new Mission2("gumdalf1" , 		    "flyingGummyKilled"   ,10 , 	1 , 		"gumdalf"		,4).SetActivateDeactivateTrigger("inGumdalf","outGumdalf",true,false);
			new Mission2("gumdalf2" , 		    "inGumdalf"   ,2 , 	2 , 		"gumdalf"		,2).ResetOnStartGameplay();
			new Mission2("gumdalf3" , 		    "gumdalfSuccess"   ,7 , 	3 , 		"gumdalf"		,2);
			new Mission2("gumdalf4" , 		    "flyingGummyKilled"   ,3 , 	4 	 , 	"gumdalf"		,3).ResetOnStartGameplay().SetActivateDeactivateTrigger("inGumdalf","outGumdalf",true,false).SetResetTrigger("inGumdalf");
			new Mission2("gumdalf5" , 		    "touchAnySpecial"   ,1 , 	4  , 		"gumdalf"		,3).SetActivateDeactivateTrigger("inGumdalf","outGumdalf",true,false);
				
			new MultipleGoalsMission2("pricklyPair1" , 		 "pricklyPairSuccess"   ,1 , 	1 , 		"pricklyPair"		,1).SetGoal("PricklyCashCaught",1).SetResetTrigger("outPricklyPair");
			new Mission2("pricklyPair2" , 		 "inPricklyPair"   ,3 , 	2 , 		"pricklyPair"		,2).ResetOnStartGameplay();
			new Mission2("pricklyPair3" , 	     "flyingGummyKilled"   ,15 , 	3 , 		  "pricklyPair"		,1).SetActivateDeactivateTrigger("inPricklyPair","outPricklyPair",true,false);
			new Mission2("pricklyPair5" , 	     "pricklyPairSuccess"   ,3 , 	4 , 		"pricklyPair"		,2).SetResetTrigger("PricklyNotCaught").SetResetTrigger("PricklyNotCaught2");
			// Combines three hooks. CheckIfSucceedPrickly6 runs on "pricklyPairSuccess" and calls
			// Achieved once the progress reaches the goal. IncrementNoSucceed is passed as the
			// verification and returns false for every input.
			new Mission2("pricklyPair6" ,     	 "policePassed"   ,3 , 	    4 , 		"pricklyPair"		,2).SetActivateDeactivateTrigger("inPricklyPair2","outPricklyPair",true,false).SetResetTrigger("outPricklyPair").SetCustomTrigger("pricklyPairSuccess",CheckIfSucceedPrickly6).SetVerification(IncrementNoSucceed);
				
			new Mission2("wormaggedon1" , 	  	 "wormageddonSuccess"   ,2 , 	1 , 		"wormaggedon"		,1);
			new Mission2("wormaggedon2" , 	 "touchAnySpecial"   ,6 , 	2 , 	"wormaggedon"		,3).SetActivateDeactivateTrigger("inWormageddon","outWormageddon",true,false);
			new Mission2("wormaggedon3" , 	  	 "inCotonCandy"   ,1 , 	3 , 		"wormaggedon"		,3).SetActivateDeactivateTrigger("diamondBlast","goDown",true,false);
			new Mission2("wormaggedon4" , 	  	 "molegummyKilled"   ,50 , 	4 , 		"wormaggedon"		,1).ResetOnStartGameplay().SetActivateDeactivateTrigger("inWormageddon","outWormageddon",true,false);
				
			new Mission2("cop1" , 		    "policeKilled"   ,7 , 	1 , 	"cop"		,2).ResetOnStartGameplay();
			new Mission2("cop2" , 		    "policeKilled"   ,2 , 	2 , 	"cop"		,1).ResetOnStartGameplay().SetActivateDeactivateTrigger("startStomp","stompFinished",true,false).SetResetTrigger("startStomp");
			new Mission2("cop3" , 		    "policeKilled"   ,35 ,  3 , 	"cop"		,1);
					
			new Mission2("perfectLaunch1",  "reachStoryEnd"   ,1 , 	1 , 		"perfectLaunch"		,1).SetFailTrigger("touchOpponent",true);
			new Mission2("perfectLaunch2",  "doorBusted" ,1 , 	2 , 		"perfectLaunch"		,3).SetFailTrigger("touchOpponent",true).SetFailTrigger("notInRift",true);
			new Mission2("perfectLaunch3",  "perfectLaunch" ,3 , 	3 , 		"perfectLaunch"		,2).SetResetTrigger("failPerfectLaunch");
		
		
		new Mission2("rocketSlam1",    	"rocketSlamRefill"   ,20 , 	1 , 		"rocketSlam"		,1).ResetOnStartGameplay();
		new Mission2("rocketSlam2",     "groundGummyKilled"   ,7 , 	1 , 		"rocketSlam"		,1).AddProgressTrigger("flyingGummyKilled").ResetOnStartGameplay().SetActivateDeactivateTrigger("startStomp","stompFinished",true,false).SetDeactivateTrigger("jellyRogerKilled",false).SetResetTrigger("startStomp");
		new Mission2("rocketSlam3",    	"rocketSlamRefill"   ,100 , 2 , 		"rocketSlam"		,2);
		new Mission2("rocketSlam4",     "rocketSlamRefill"   ,20 , 	3 , 		"rocketSlam"		,2).SetActivateDeactivateTrigger("inCotonCandy","outCotonCandy",true,false);
				
		new Mission2("sweetImpact1",    "inCotonCandy"   ,1 , 	1 , 	"sweetImpact"		,2);
		new Mission2("sweetImpact2",    "gummyKilledBySweetImpact"   ,75 , 	2 , 	"sweetImpact"		,2);
		new Mission2("sweetImpact3",    "inCotonCandy"   ,4 , 	3 , 	"sweetImpact"		,2).ResetOnStartGameplay();
		// Instead of event names, IsLowSpeed is polled to decide whether this mission is active.
		new Mission2("sweetImpact4",    "inCotonCandy"   ,1 , 	4 , 	"sweetImpact"		,2).SetActivateDeactivateUpdate(IsLowSpeed);
				
			new Mission2("burritoBison1" , 	"groundGummyKilled"   ,50 , 	2 , 	"mainchars"		,1).AddProgressTrigger("flyingGummyKilled").SetActivateDeactivateTrigger("freeFallStomp","stompFinished",true,false);
			new Mission2("PineAppleSpank1" , 	"touchAnySpecial"   ,25 , 	3 , 	"mainchars"		,1).SetActivateDeactivateTrigger("beginHook","endHook",true,false);
			// The kill count for this mission is built by the callbacks. "flyingPollo" clears the
			// counter, each "groundGummyKilled" adds one, and "touchGround" clears it again.
			// "notFlyingPollo" then adds the collected count to "groundGummyKilledWhileFlying" in
			// one step. For example, three kills in the air followed by notFlyingPollo add 3.
			new Mission2("elPollo1" , 	"groundGummyKilledWhileFlying"   ,25 , 	4 , 	"mainchars"		,4).SetActivateTrigger("flyingPollo",true,false).SetCustomTrigger("flyingPollo",BeginFlying).SetCustomTrigger("groundGummyKilled",AddKill)
																																											.SetDeactivateTrigger("notFlyingPollo2",true).SetCustomTrigger("notFlyingPollo",CompileKill).SetCustomTrigger("touchGround",delegate(Mission2 x) {gummiesKilled=0;}).SetType("aftermath");
			// Progress comes only from PlayWithNose on each "endRun", not from a plain count of
			// "runCompleted" events.
			new Mission2("playWithNose1" , 	"runCompleted"   ,1 , 	4 , 	"playWithNose"		,1).SetCustomTrigger("endRun",PlayWithNose);
		
		new Mission2("airMaster1" ,      "flyingGummyKilled"   ,10,  2 ,      "airMaster"        , 2).SetResetTrigger("groundGummyKilled").SetResetTrigger("hurt").SetResetTrigger("touchGround").SetResetTrigger("belowGround");
		new TimedMission2("airMaster2",  "time", "launch", 15,10,  3 ,        "airMaster"        , 4).ResetOnStartGameplay().SetResetTrigger("groundGummyKilled").SetResetTrigger("hurt").SetResetTrigger("touchGround").SetResetTrigger("belowGround")
																																											.SetDeactivateTrigger("endRun",false);	
		new Mission2("specialGummies1",  "inSpecialBegin"   ,1,  2 , "specialGummies"  , 1).SetActivateDeactivateTrigger("inSpecial","noMoreSpecial",true,false);
		new Mission2("specialGummies2",  "inSpecialBegin"   ,2,  3 , "specialGummies"  , 2).SetActivateDeactivateTrigger("inSpecial","noMoreSpecial",true,false).ResetOnStartGameplay();
		new Mission2("specialGummies3",  "inSpecialBegin"   ,2,  4 , "specialGummies"  , 5).SetActivateDeactivateTrigger("inSpecial","noMoreSpecial",true,false).SetResetTrigger("noMoreSpecial").ResetOnStartGameplay();
		

		// The callback is assigned before the load and submit calls, so any achievement update
		// those calls raise is routed into the queue in OnAchievement2.
		MissionMaster2.UpdateAchievementCallback = OnAchievement2;
		// Four saved collections are read: the active missions, the finished ids, the unlocks, and
		// the missions unlocked recorded in the Progress save.
		MissionMaster2.StartWithLoadedLists(SaveObject.Get<MissionSave>().activeMissions,SaveObject.Get<MissionSave>().finishedIds,SaveObject.Get<MissionSave>().unlocks,SaveObject.Get<Progress>().missionsUnlocked);
		MissionMaster2.SubmitAllAchievements();



	}



	/// <summary>
	/// Ignores both arguments and returns false for every input.
	/// </summary>
	private static bool IncrementNoSucceed(Mission2 arg1, bool arg2) {
		
		return false;
	}
	/// <summary>
	/// Marks the mission achieved only when progress is at or above the goal, so calling it early
	/// has no effect.
	/// </summary>
	private static void CheckIfSucceedPrickly6(Mission2 obj) {
		if(obj.progress >= obj.goal) obj.Achieved();
	}
	/// <summary>
	/// The postfix increment compares the old value against 2. The first three calls (0, 1, 2) add
	/// nothing. From the fourth call on, each call adds one to progress.
	/// </summary>
	private static void PlayWithNose(Mission2 obj) {
		
		if(numLaunches++ >2) obj.progress++;
	}
	/// <summary>
	/// With no kills collected, it returns without deactivating, so the mission stays active.
	/// Otherwise it adds the collected kills to "groundGummyKilledWhileFlying", clears the counter
	/// so the same kills are not added twice, and deactivates the mission.
	/// </summary>
	private static void CompileKill(Mission2 obj) {
		if(gummiesKilled == 0) return;
		
		MissionMaster2.Increment("groundGummyKilledWhileFlying",gummiesKilled);
		gummiesKilled=0;
		obj.Deactivate();
	}
	private static void AddKill(Mission2 obj) {
		gummiesKilled++;
	}
	private static void BeginFlying(Mission2 obj) {
		gummiesKilled = 0;
	}
	/// <summary>
	/// Returns false while there is no main character. Otherwise the threshold is strict: a speed
	/// of 50.4 gives true and 50.5 gives false.
	/// </summary>
	private static bool IsLowSpeed(Mission2 arg) {
		if(MainChar.instance == null) return false;
		return GameHelper.instance.generalSpeed < 50.5f;
		
	}
	/// <summary>
	/// The deactivation is scheduled on allPlaysPuppet under a key built from the mission id plus
	/// "deactivate".
	/// </summary>
	private static void DeactivateAfterShortTime(Mission2 obj) {
		GameMaster.allPlaysPuppet.WaitToDo(obj.Deactivate,1,obj.id+"deactivate");
	}
	/// <summary>
	/// Does nothing outside gameplay. The "reach2" counter must reach 2 before progress rises. The
	/// first call arms a 10-unit wait that sets the counter back to 0; the second call within that
	/// wait adds one to progress and cancels the wait. The counter is not cleared on success, so
	/// each later call adds one more to progress.
	/// </summary>
	private static void PunchFirework(Mission2 obj) {
		if(!GameMaster.ingame) return;
		obj["reach2"]++;
		
		if(obj["reach2"]>=2) {
			obj.progress+=1;
			GameMaster.allPlaysPuppet.CancelWaitToDo(obj.id+"punchFirework");
		} else GameMaster.allPlaysPuppet.WaitToDo(delegate() {obj["reach2"]=0;},10,obj.id+"punchFirework");
	}

	/// <summary>
	/// Sums every Vector2 returned by the "checkBoughtAdvancement" echo and sets progress to the
	/// summed x divided by the summed y, scaled to the goal. For example, (3,10) and (2,10) sum to
	/// (5,20), which gives 0.25*200 = 50. These are float divisions, so an empty result or a zero y
	/// gives NaN or infinity, not an exception.
	/// </summary>
	private static void CheckShopBought(Mission2 mission) {
		Vector2[] p = Master.caller.Echo<Vector2>("checkBoughtAdvancement");
		Vector2 v = new Vector2();
		for (int i = p.Length; i-->0;) {
			v +=p[i];
		}
		mission.progress = v.x/v.y*mission.goal;
	}

	/// <summary>
	/// Stores one pending report per id, so a newer update for the same id replaces a report still
	/// waiting. The id enters the queue list only once. The delegate reads progress and goal when
	/// it runs, not when it is queued, so it always reports the latest value.
	/// </summary>
	private static void OnAchievement2(Mission2Data obj) {
		achievementSubmissions[obj.id] = delegate() {
			double x = MissionMaster2.Get(obj.id).progress/MissionMaster2.Get(obj.id).goal*100f;
			Debug.Log("________________________________"+FPM.iosAchievementsDictionairy[obj.id]+"           REAL PROGRESS: "+MissionMaster2.Get(obj.id).progress/MissionMaster2.Get(obj.id).goal*100f + " progress reported:" + x + " (" + MissionMaster2.Get(obj.id).progress + " / " + MissionMaster2.Get(obj.id).goal + ")");
			// The report goes out only for an authenticated user. Otherwise it is dropped, because
			// the entry has already left the queue by the time this runs.
			if (Social.localUser.authenticated) Social.ReportProgress(FPM.androidAchievementsDictionairy[obj.id],x,FPM.AchievementReported);
		};
		if(!achievementSubmissionsL.Contains(obj.id)) achievementSubmissionsL.Add(obj.id);
		SubmitNewAchievement();
	}
	/// <summary>
	/// Pending report actions keyed by achievement id. They are kept in step with
	/// achievementSubmissionsL: each id is added to both and removed from both together.
	/// </summary>
	static Dictionary<string,Action> achievementSubmissions = new Dictionary<string, Action>();
	/// <summary>
	/// Keeps the order of pending ids, so reports go out first in, first out.
	/// </summary>
	static List<string> achievementSubmissionsL = new List<string>();
	/// <summary>
	/// True while a wait is scheduled. It blocks further scheduling, so at most one report is in
	/// flight at a time.
	/// </summary>
	static bool coolingDownAchievement =false;
	/// <summary>
	/// Sends queued reports one per 70-unit wait. Each wait takes the oldest id, removes it from
	/// the list and the dictionary, runs its report, clears the flag, and calls itself again until
	/// the queue is empty. The flag is cleared only after the report returns, so an exception in a
	/// report leaves the flag set and no later report is sent.
	/// </summary>
	private static void SubmitNewAchievement() {
		if(achievementSubmissionsL.Count <= 0 || coolingDownAchievement) return;
		coolingDownAchievement = true;
		PuppetMaster.WaitToDo(delegate() {
			var k = achievementSubmissionsL[0];
			achievementSubmissionsL.RemoveAt(0);
			Action v = achievementSubmissions[k];
			achievementSubmissions.Remove(k);
			v();
			coolingDownAchievement = false;
			SubmitNewAchievement();
		},70,"achievementSubmissionNow");
	}
	
	static IAchievement myACh = null;
	/// <summary>
	/// Scans the loaded achievements from the end toward the start and keeps the one whose id
	/// matches. If several match, the one nearest index 0 is kept, because it is assigned last.
	/// </summary>
	private static void OnLoadAchievements(IAchievement[] anIAchievementArray) {
		for (int i = anIAchievementArray.Length; i-->0;) {
			var aCh = anIAchievementArray[i];
			if (aCh.id == "ACHIEVEMENT_ID_14") myACh = aCh;
		}
	}
	
	
	/// <summary>
	/// The completion callback for Social.ReportProgress. It ignores whether the report succeeded.
	/// </summary>
	private static void AchievementReported(bool obj) {
		
	}

	
	
}
