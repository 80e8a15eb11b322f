/*
 * A collectible fairy that flies toward the player and, when the "usePinata" message arrives,
 * moves onto the UI layer and animates toward a fixed point near the UI camera. When it gets there
 * it asks FPI to show the pinata prompt and returns itself to the pool. Its sprite changes when
 * the saved KongStats.sp flag is set.
 */
using UnityEngine;
using DG.Tweening;

public class Pinata:Fairy
{


	protected override void OnInstantiate()
	{
		base.OnInstantiate();

		// OnUseBomb only runs when something broadcasts "usePinata" through the puppet while this
		// instance is alive.
		pup.Listen("usePinata",OnUseBomb);


		pup.WaitToDo(()=>OnLaunch(),25);

		if(SaveObject.Get<KongStats>().sp)
			spr.SetSprite("fee_pinataPower");
		else
			spr.SetSprite("fee_pinata");
	}


	void OnUseBomb()
	{
		pup.SetUpdate(null);

		// Converting world to viewport and then to a UI-camera world point keeps the pinata at the
		// same spot on screen when it moves to UI layer 5.
		Vector3 pos = Cameraman.inst.cam.WorldToViewportPoint(transform.position);
		transform.position = UI.camera.ViewportToWorldPoint(pos);

		transform.localScale*=1.5f;
		gameObject.layer = 5; // ui
		transform.Translate(0,0,-100);

		PuppetMaster.GetStaticPuppet(GameState.allPlays).WaitToDo(()=>{
			pup.SetUpdate(null);
		},15);

		// The scale is already 1.5x at this point, so this shrinks it to 0.75x of the original.
		// The second tween's target is also computed now, giving 1.875x, and it starts after the
		// 0.3 s delay.
		pup.Tween("tween2",transform.DOScale(new Vector3(transform.localScale.x*0.5f,transform.localScale.y*0.5f,1f),0.2f).SetEase(Ease.OutBack));

		pup.Tween("tween",transform.DOLocalMove(UI.camera.transform.position+new Vector3(5.780518F,-18.33899F),0.5f).OnComplete(atDestination).SetEase(Ease.InBack ).SetDelay(0.3f),
			transform.DOScale(new Vector3(transform.localScale.x*1.25f,transform.localScale.y*1.25f,1f),0.5f).SetEase(Ease.InSine).SetDelay(0.3f));
	}

	void atDestination()
	{
		FPI.inst.ShowPinataAsk(null);
		pup.Pool();
	}


	protected override void OnLaunch()
	{
		base.OnLaunch ();

		// These values are set after base.OnLaunch so they override whatever the base class set.
		followFrict = 0.76f;
		followForce = 0.05f;
		dist=150;
		launched = false;
	}
}
