/*
 * Shows the mission's localized title by id, or the lowercased id when there is no Localize
 * component or term; progress refreshes are skipped unless isProgressDisplay is set.
 */
using UnityEngine;

public class MissionDescription : MissionDisplayPart2 {

	tk2dTextMesh txt;
	I2.Loc.Localize loco;

	void Awake(){
		txt = GetComponent<tk2dTextMesh>();
		loco = GetComponent<I2.Loc.Localize>();
	}

	public override void update(Mission2 mission2, bool updateProgress)
	{
		if(updateProgress && isProgressDisplay == false){
			return;
		}
		if(loco){
			if(!loco.SetTerm(mission2.id)){
				txt.text = mission2.id.ToLower();
			}
		}
		else{
			txt.text = mission2.id.ToLower();
		}
	}
}
