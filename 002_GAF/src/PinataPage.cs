/*
 * Runs a pinata page through its GAF movie clip. ShowPinataDirect and continueAfterAd both call
 * StartPinata. StartPinata copies the static isSuper flag into Loto, clears it, and schedules the
 * pointer under the key "showPointerForPinata". HitPinata plays a random hit animation and cancels
 * that pending pointer. PinataBusted plays "explode", whose "pinataExplosion" event finishes the
 * pinata in Loto and spawns confetti. An "eastereggTimer" event pauses the clip through a
 * coroutine kept in myStop, which StartPinata and OnHide stop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using GAF;
using GAF.Core; 

public class PinataPage : GAFForPage
{
	/// <summary>
	/// Index of the last hit animation played. It starts at 0, so the first roll in HitPinata can
	/// pick any of 1 to 3.
	/// </summary>
	int 			lastHit			= 0;
	UIPage 			page;
	IEnumerator		myStop;
	/// <summary>
	/// Static and set from outside. OnShow reads it to toggle superGos, and StartPinata consumes it
	/// for one pinata.
	/// </summary>
	public static 	bool 					isSuper;
	public 			GameObject[]			superGos;
	/// <summary>
	/// Makes the SuperPack burst happen only on the first hit of each pinata.
	/// </summary>
	bool 			hitYet;
	public		GameObject		pinataPointer;

	protected override void Awake()
	{
		base.Awake();
		mc.Listen("eastereggTimer", delegate()
		{
			StopForAMoment(8);
		});
		mc.Listen("pinataExplosion", OnPinataExplode);
		mc.Listen("darkHideFinish", OnHideFinished);
		page = GetComponent<UIPage>();
		pinataPointer.SetActive(false);
	}

	protected override void OnShow(bool instant)
	{
		RealTimeClock.stopDoublemoneyDecrease = true;
		var len = superGos.Length;
		// Counts down from the array length, so every superGos entry ends up active exactly when
		// isSuper is true.
		while (len-- > 0)
		{
			superGos[len].SetActive(isSuper);
		}
		AudioController.SetCategoryVolume("BGM", 0);
		AudioController.Play("BB3_SFX_Pinata_Celebration_Chime");
		base.OnShow(instant);
	}

	private void StopForAMoment(float time)
	{
		OnReactionFinished();
		// The coroutine is stored so StartPinata and OnHide can cancel it.
		myStop = StompCoroutine (time);
		StartCoroutine(myStop);
	}

	/// <summary>
	/// Pauses the clip for the given number of scaled seconds, then resumes it.
	/// </summary>
	IEnumerator StompCoroutine(float time)
	{
		mc.Stop();
		yield return new WaitForSeconds(time);
		mc.Play();
	}

	public void continueAfterAd()
	{
		RealTimeClock.stopDoublemoneyDecrease = true;
		mc.gotoAndPlay("askForHits");
		StartPinata ();
		PuppetMaster.WaitToDo(() => {
			UI.GetPage("sc_pinata").Show();
		}, 20);
	}

	void StartPinata()
	{
		Loto.pinataShown = true;
		hitYet = false;
		Loto.isSuper = isSuper;
		// Loto.isSuper keeps the flag for HitPinata, and clearing the static here makes the next
		// pinata normal unless it is set again.
		isSuper = false;
		// Cancels a pending pause so it cannot stop the clip of the new run.
		if(myStop != null) StopCoroutine(myStop);
		// Keyed so that HitPinata can cancel the pointer before it appears.
		PuppetMaster.WaitToDo(() => {
			pinataPointer.SetActive(true);
		}, 120, "showPointerForPinata");
	}

	public void PinataBusted()
	{
		AudioController.Play("BB3_SFX_Pinata_Burst");
		mc.gotoAndPlay("explode");
	}

	void OnPinataExplode()
	{
		FPI.inst.loto.FinishPinata();
		Puppet.instantiate("ui/ConfettisForBigPinata").GetComponent<NormalParticleExplosion>().explode(mc.transform.position + new Vector3(974, -401, -200));
	}

	internal void HitPinata ()
	{
		int num = 0;
		// Random.Range with ints excludes 4, so the result is 1 to 3 and never the previous value.
		// Example: lastHit 2 yields "hit01" or "hit03".
		do {
			num = UnityEngine.Random.Range (1, 4);
		} while (num == lastHit);
		mc.gotoAndPlay("hit0" + num);
		lastHit = num;
		if (Loto.isSuper && !hitYet) {
			hitYet = true;
			Puppet.instantiate("ui/SuperPack").GetComponent<NormalParticleExplosion>().explode(mc.transform.position + new Vector3(974, -401, -10));
		}
		PuppetMaster.CancelWaitToDo( "showPointerForPinata" );
		pinataPointer.SetActive(false);
	}

	internal void FinishedPinata ()
	{
		page.Hide();
		mc.gotoAndPlay("darkHide");
	}

	protected override void OnHide(bool instant)
	{
		base.OnHide(instant);
		if(myStop != null) StopCoroutine(myStop);
	}

	public void ShowPinataDirect()
	{
		RealTimeClock.stopDoublemoneyDecrease = true;
		AudioController.Play("BB3_SFX_Pinata_Celebration_Chime");
		Loto.pinataShown = true;
		UIControl.canControl = false;
		page.Show();
		StartPinata ();
		mc.gotoAndPlay("showPinataDirect");
		mc.clip.OnUpdate(0.3f);
		mc.OnStopFromEvent = null;
		// Control stays disabled until this delayed step shows "sc_pinata".
		PuppetMaster.WaitToDo(() => {
			UI.GetPage("sc_pinata").Show();
			UIControl.canControl = true;
		}, 100);
		PuppetMaster.WaitToDo(() => {
			pinataPointer.SetActive(true);
		}, 200, "showPointerForPinata");
	}
}

public class PinataParticleExplposion : FeatherParticleExplosion
{
	public override void update()
	{
		// Moves right 4 units per 60 fps frame, scaled by the puppet's time scale. Vertical speed
		// is a quarter of the character's height above this particle, with a minimum of 2.
		// Example: 40 above gives 10, and 4 above gives max(2, 1) = 2.
		base.transform.Translate(4 * Time.smoothDeltaTime * 60 * this.pup.time.timeScale, Mathf.Max(2, (MainChar.instance.transform.position.y - transform.position.y) * 0.25f), 0, null);
		base.update();
	}

	protected override void explode2()
	{
		// The feather flag is set before the base explosion runs.
		this.isFeather = true;
		base.explode2();
	}
}
