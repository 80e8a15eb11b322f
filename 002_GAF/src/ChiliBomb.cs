/*
 * Chili power-up fairy that, on the puppet's useBomb event, flies above the main character, then
 * homes in on it. OnUseBomb sets the shared game state to Destroyed and starts the approach tween,
 * whose completion runs BeginCharge to install Homein. Within 90 units Homein calls atDestination,
 * which ends the chili, pools this object and restores the Normal state.
 */
using UnityEngine;
using DG.Tweening;

public class ChiliBomb : Fairy {

	private float spdX;
	private bool returning;
	public ChiliBomb ():base () {
	}

	protected override void OnInstantiate () {
		base.OnInstantiate ();

		pup.Listen ("useBomb", OnUseBomb);
		// Answers the isThereAChiliHere echo with true while this listener is registered.
		GameMaster.caller.ListenEcho ("isThereAChiliHere", Yes);
	}

	bool Yes () {
		return true;
	}

	void OnUseBomb () {

		AudioController.Play ("BB3_SFX_Chili_Blasting");


		PuppetMaster.gameState = GameState.Destroyed;
		transform.Translate (0, 0, -100);
		PuppetMaster.GetStaticPuppet (GameState.CalmMenu).WaitToDo (() => {
			pup.SetUpdate (null, "mainUpdate");
		}, 15);
		

		pup.Tween ("tween2", transform.DOScale (new Vector3 (1.5f, 1.5f, 1), 0.2f).SetEase (Ease.OutBack));
		
		pup.Tween ("tween", transform.DOLocalMove (MainChar.instance.transform.position + new Vector3 (0, 200, -200), 0.6f).SetEase (Ease.InQuad).OnComplete (BeginCharge));
	}

	void BeginCharge () {
		pup.Tween ("tween2", transform.DOScale (new Vector3 (1f, 1f, 1), 0.2f).SetEase (Ease.InOutSine).SetDelay (0.25f), spr.DOSpriteColor (new Color (1, 1, 1, 1), 0.2f).SetDelay (0.25f),
		           transform.DOScale (new Vector3 (2f, 2f, 1), 0.1f).SetEase (Ease.OutBack).SetDelay (0.55f), spr.DOSpriteColor (new Color (0, 0, 0, 1), 0.1f).SetDelay (0.55f));

		vX = -36;
		vY = 20;
		spdX = 0;
		returning = false;

		pup.SetUpdate (Homein);
	}

	private void Homein (){

		transform.Translate (vX, vY, 0);

		Vector2 dif = transform.position - MainChar.instance.transform.position;
		vX -= dif.x * spdX;
		
		if (!returning) {

			// From 0, the first two frames give 0.00013 and 0.000299, so the horizontal pull
			// toward the character grows geometrically.
			spdX += 0.0001f;
			spdX *= 1.3f;

			vY *= 0.97f;
		} else {
			spdX += 0.0000002f;
			spdX *= 1.8f;

			vY *= 0.84f;
		}
		vY -= dif.y * 0.016f;
		vX *= 0.98f;

		if (Mathf.Abs (vX) < 4) {
			vX *= 0.94f;
		}

		if (vX > 0 && !returning) {
			spdX = 0;
			vY *= 0.5f;
			returning = true;
		}

		if (dif.magnitude <= 90) {
			atDestination ();
		}

	}

	protected override void OnLaunch () {
		base.OnLaunch ();

		followFrict = 0.76f;
		followForce = 0.05f;
		dist = 150;
	}

	private void atDestination () {
		MainChar.instance.EndChili ();
		pup.Pool ();
		PuppetMaster.gameState = GameState.Normal;
	}
}
