/*
 * Animates a key flying to the key icon in the UI. It rises 200 units while spinning and growing,
 * then moves to the icon and shrinks. On arrival it notifies FPI, runs a short scale tween and
 * returns itself to the pool.
 */
using UnityEngine;
using DG.Tweening;

public class KeyForChest : Base {
	void OnInstantiate() {
		GameObject g = UI.Get("keySymb", true).gameObject;
		// Falls back to "keySymb2" when the first icon is not active in the hierarchy.
		if(!g.activeInHierarchy)
			g = UI.Get("keySymb2", true).gameObject;
		Vector3 destination = g.transform.position;
		pup.transform.localScale = new Vector3(.5f,.5f,1);
		pup.Tween("gototarget0",
		          pup.transform.DOMove(transform.position + new Vector3(0,200,0), .3f).SetEase(Ease.OutQuad),
		          pup.transform.DORotate(new Vector3(0,0,360), .75f, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad),
		          pup.transform.DOScale(1,.3f).SetEase(Ease.OutQuad)
		);
			pup.Tween("gototarget",
		          pup.transform.DOMove(destination + new Vector3(0,0,-100), .4f).SetDelay(.35f).SetEase(Ease.InOutQuad)
		          .OnComplete(OnSpawnKeyFinished),
		          pup.transform.DOScale(.25f, .5f).SetDelay(.2f).SetEase(Ease.InQuad)
		);

	}

	void OnSpawnKeyFinished() {
		FPI.inst.OnSpawnKeyFinished();
		transform.localScale = new Vector3(.5f,.5f,.5f);
		      pup.Tween("gototarget2",
		transform.DOScale(.34f, .10f)
		          .OnComplete(callback)
		          );
		
	}
	void callback(){
		pup.Pool();
	}
}
