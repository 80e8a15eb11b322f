/*
 * Writes "progress / goal" from the mission's saved data, skipping progress refreshes unless
 * isProgressDisplay is set.
 */
using UnityEngine;

public class MissionProgress : MissionDisplayPart2 {
	
	tk2dTextMesh txt;

	void Awake(){
		txt = GetComponent<tk2dTextMesh>();
	}

	public override void update(Mission2 mission2, bool updateProgress)
	{
		if(updateProgress && isProgressDisplay == false){
			return;
		}
		txt.text = mission2.data.progress + " / " + mission2.goal;
	}
}
