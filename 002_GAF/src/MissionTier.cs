/*
 * Shows the mission tier as text, ignoring progress refreshes unless isProgressDisplay is set.
 */
using UnityEngine;

public class MissionTier : MissionDisplayPart2 {

	tk2dTextMesh txt;

	void Awake(){
		txt = GetComponent<tk2dTextMesh>();
	}

	public override void update(Mission2 mission2, bool updateProgress)
	{
		if(updateProgress && isProgressDisplay == false){
			return;
		}
		txt.text = mission2.tier + "";
	}
}
