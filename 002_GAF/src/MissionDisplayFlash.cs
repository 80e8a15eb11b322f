/*
 * On progress updates that count as news for the mission type, flashes the sprite, fades its alpha
 * from 1 to 0 over 0.25 s and then hides it; full refreshes hide it.
 */
using UnityEngine;
using DG.Tweening;

public class MissionDisplayFlash : MissionDisplayPart2 {

	tk2dSprite spr;
	DG.Tweening.Tweener twe;

	void Awake(){
		spr = GetComponent<tk2dSprite>();
	}

	public override void update(Mission2 mission2, bool updateProgress)
	{
		bool flash;
		if(updateProgress){
			flash = mission2.progress > 0;
			// Aftermath flashes on an increase and distance on a decrease. onUpdate flashes when
			// more than 1 has passed since the previous update, timed only when failed, and other
			// types on any positive progress.
			if(flash && mission2.type == "aftermath"){
				flash = lastProgress < mission2.progress;
				lastProgress = mission2.progress;
			}
			else if(flash && mission2.type == "distance"){
				flash = lastProgress > mission2.progress;
				lastProgress = mission2.progress;
			}
			else if(flash && mission2.type == "onUpdate"){
				float now = SaveObject.Get<Times>().now;
				flash = now - lastUpdate > 1;
				lastUpdate = now;
			}
			else if(flash && mission2.type == "timed"){
				flash = mission2.failed;
			}
			if(flash){
				gameObject.SetActive(true);
				spr.color = new Color(1,1,1,1);
				// Killing the running fade stops overlapping tweens from fighting over the color.
				if(twe != null){
					twe.Kill();
				}
				twe = spr.DOSpriteColor(new Color(1,1,1,0),.25f).OnComplete(CompleteFlash);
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

	float lastUpdate;
	float lastProgress;
}
