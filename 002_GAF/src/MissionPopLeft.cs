/*
 * On a progress update, shows how many units are left, then fades the text out over 0.35 s after a
 * 1 s delay and hides it.
 */
using UnityEngine;
using DG.Tweening;

public class MissionPopLeft : MissionDisplayPart2 {
	
	tk2dTextMesh text;
	UnityEngine.Color initialColor;
	DG.Tweening.Tweener twe;

	void Awake(){
		text = GetComponent<tk2dTextMesh>();
		initialColor = text.color;
	}

	public override void update(Mission2 mission2, bool updateProgress)
	{
		bool flash;
		if(updateProgress){
			flash = mission2.progress > 0;
			if(flash && mission2.type == "aftermath"){
				flash = lastProgress < mission2.progress;
				lastProgress = mission2.progress;
			}
			else if(mission2.type == "timed"){
				flash = true;
			}
			if(flash){
				// The amount left is rounded up, so 2.1 shows 3, and only values from 1 to 99 are
				// displayed.
				int leftCount = (int)Mathf.Ceil(mission2.amountLeft);
				if(mission2.type == "timed"){
					leftCount = (int)((TimedMission2)mission2).currentTime;
				}
				if(leftCount < 100 && leftCount > 0){
					gameObject.SetActive(true);
					text.color = initialColor;
					text.text = "" + leftCount;
					if(twe != null){
						twe.Kill();
					}
					twe = text.DOSpriteColor(new Color(initialColor.r, initialColor.g, initialColor.b, 0),.35f).SetDelay(1).OnComplete(CompleteFlash);
				}
			}
		}
		else{
			gameObject.SetActive(false);
		}
	}

	void CompleteFlash(){
		gameObject.SetActive(false);
		twe = null;
	}

	float lastProgress;
}
