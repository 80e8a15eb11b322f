/*
 * Sets the mission's picture sprite on full refreshes only, logging a warning instead of throwing
 * when the name is unknown.
 */
using UnityEngine;

public class MissionDisplayPicture : MissionDisplayPart2 {
	
	tk2dBaseSprite spr;

	void Awake(){
		spr = GetComponent<tk2dBaseSprite>();
	}
	
	public override void update(Mission2 mission2, bool updateProgress)
	{
		if(updateProgress){
			return;
		}
		try{
			spr.SetSprite(mission2.picture);
		}
		catch{
			Debug.LogWarning(mission2.picture + " sprite definition not found");
		}
	}
}
