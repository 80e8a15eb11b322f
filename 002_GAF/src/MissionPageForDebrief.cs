/*
 * Steps through the three mission slots on the debrief page, collecting accomplished missions one
 * at a time. While enabled, each missionFinished event resumes with the next slot. After the last
 * slot the lineup is refilled and the continue button appears 20 later, with continueAction
 * switched to HideMe.
 */
using UnityEngine;

public class MissionPageForDebrief : MonoBehaviour {

	void Awake(){
		Master.caller.Listen("missionFinished", OnMissionFinished);
	}

	void OnMissionFinished ()
	{
		if(!enabled){
			return;
		}
		VerifyNextMission();
	}

	public void VerifyIfMissionsCompleted(){
		continueAction = ContinueAfterReward;

		// The value starts at -1 because VerifyNextMission increments before use, so slot 0 is
		// checked first.
		missionToVerify = -1;
		VerifyNextMission();
	}

	void ContinueAfterReward ()
	{
		Master.caller.Call("rewardReceived");
		Master.caller.Call("missionFinished0");
		UI.Get("missionContinue", true).gameObject.SetActive(false);
	}
	int missionToVerify;

	void VerifyNextMission(){
		Mission2 m;
		missionToVerify ++;
		if(missionToVerify >= 3){
			AllMissionsVerified();
		}
		else{
			m = MissionPicker2.GetSlot(missionToVerify).mission;
			if(m != null  && m.data.state == Mission2State.accomplished){
				MissionPicker2.CollectMission(m);
			}
			else{
				// Empty or unaccomplished slots are skipped by recursing, at most three levels
				// deep.
				VerifyNextMission();
			}
		}
	}
	
	void AllMissionsVerified(){
		RefillMissions();
		continueAction = HideMe;
		PuppetMaster.WaitToDo(()=>{
			CanContinue();
		}, 20);
	}

	void HideMe(){
		FPI.inst.HideMe(GetComponent<UIItem>());
		UI.Get("missionContinue", true).gameObject.SetActive(false);
	}
	
	System.Action continueAction;
	
	public void CanContinue(){
		UI.Get("missionContinue", true).gameObject.SetActive(true);
	}

	void OnShow(){
		UI.Get("missionContinue", true).gameObject.SetActive(false);
	}
	
	void RefillMissions(){
		MissionPicker2.FillMissionLineup();
		Master.caller.Call("refreshMissions");
	}

	internal void Continue()
	{
		continueAction();
	}
}
