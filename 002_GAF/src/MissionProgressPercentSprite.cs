/*
 * Clips the sprite vertically to the mission's progress fraction on every refresh.
 */
using UnityEngine;

public class MissionProgressPercentSprite : MissionDisplayPart2 {
	
	tk2dClippedSprite spr;

	void Awake(){
		spr = GetComponent<tk2dClippedSprite>();
	}

	public override void update(Mission2 mission2, bool updateProgress)
	{
		if(spr == null){
			// Covers an update that arrives before Awake has cached the sprite.
			Awake();
		}
		spr.clipTopRight = new Vector2(1, mission2.progressPercent);
	}
}
