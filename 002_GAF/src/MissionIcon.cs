/*
 * Displays one mission slot by forwarding refreshes to every MissionDisplayPart2 beneath it. On
 * enable it finds its slot, hides itself if the slot is empty, does a full refresh and listens for
 * the slot's UpdateProgress event, which sends progress-only refreshes. The listener is dropped on
 * disable, and "showMissionIcons" re-enables the icon.
 */
using UnityEngine;

public class MissionIcon : MonoBehaviour {



	MissionSlot2 missionSlot;

	MissionDisplayPart2[] allMyParts;

	Vector3 startPos;

	[SerializeField]
	int slot;

	void Awake(){
		allMyParts = GetComponentsInChildren<MissionDisplayPart2>();
		startPos = transform.localPosition;
		Master.caller.Listen("showMissionIcons", ShowMe);
	}

	void ShowMe(){
		gameObject.SetActive(true);
	}

	void OnEnable(){
		missionSlot = MissionPicker2.GetSlot(slot);
		if(missionSlot.mission == null){
			gameObject.SetActive(false);
			return;
		}
		UpdateAllInfo();
		missionSlot.caller.Listen("UpdateProgress", UpdateProgress);
	}

	void UpdateProgress(){
		int i = allMyParts.Length;
		while(i-->0){
			allMyParts[i].update(missionSlot.mission, true);
		}
	}

	void OnDisable(){
		missionSlot.caller.CancelListen("UpdateProgress", UpdateProgress);
	}

	public void UpdateAllInfo(){
		int i = allMyParts.Length;
		while(i-->0){
			allMyParts[i].update(missionSlot.mission, false);
		}
	}
}
