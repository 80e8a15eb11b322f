/*
 * Runs the final boss encounter. On instantiation it hooks two movie-clip events, caches six child
 * food objects, clamps the saved health to bossHealth and shows the lifebar. Two puppet update
 * slots run side by side. One centers the player once the boss's x is no more than 2000 past the
 * player's. The other keeps the boss level with the player and, when they meet, stops the player,
 * shows the matching food and deals damage. Health lives in the saved Progress object, and at zero
 * the "explode" clip's "explodeForReal" event returns the player to play.
 */
using UnityEngine;

public class LastBoss : Base {


	void OnInstantiate(){
		mc = GetComponentInChildren<MovieClip>();
		mc.Listen("askForStop", OnAskForStop);
		mc.Listen("explodeForReal", SendMainChar);
		burritoGO = mc.transform.FindChild("10_36").gameObject;
		polloGO = mc.transform.FindChild("11_37").gameObject;
		pineappleGO = mc.transform.FindChild("12_38").gameObject;
		burritoGO2 = mc.transform.FindChild("16_42").gameObject;
		polloGO2 = mc.transform.FindChild("17_43").gameObject;
		pineappleGO2 = mc.transform.FindChild("18_44").gameObject;
		FPI.inst.ShowLastBossLifebar();
		// A lower saved value is kept: a stored 900 stays 900 and the lifebar starts at 900/1500 =
		// 0.6, while anything above 1500 is cut to 1500.
		SaveObject.Get<Progress>().lastBossHealth = Mathf.Min(SaveObject.Get<Progress>().lastBossHealth, bossHealth);
		GameHelper.instance.UpdateLastBossHealth(SaveObject.Get<Progress>().lastBossHealth/bossHealth, true);
		UI.Get("bossName", true).GetComponent<I2.Loc.Localize>().SetTerm("op last boss title",null);
		instance = this;
		// Separate slot names let updateToCenter clear its own slot without stopping the tracking
		// update.
		pup.SetUpdate(update, "update");
		pup.SetUpdate(updateToCenter, "update2");
	}

	float floatDiff;
	float phase;
	bool newRecording;
	int vY;

	public Transform charPosTransform;

	public static LastBoss instance;

	public static float bossHealth = 1500;

	void OnAskForStop(){
		// With savedByChili2 set, the player is snapped to the burrito and the clip halts.
		// Otherwise the cooking loop starts after a 20 wait in LateUpdate while the player is
		// centered.
		if(MainChar.instance.savedByChili2){
			MainChar.instance.transform.position = burritoGO.transform.position;
			mc.Stop();
		}
		else{
			pup.WaitToDo(()=>{
				aud = AudioController.Play("BB3_SFX_Final_Boss_Cooking_loop");
			},20,"sizzle", UpdatePhase.LateUpdate);
			MainChar.instance.centerBurrito3(2);
		}
	}

	void updateToCenter(){
		if(x <= MainChar.instance.x + 2000){
			// Clearing the slot makes the centering call happen only once.
			pup.SetUpdate(null, "update2");
			MainChar.instance.centerBurrito(2);
		}
	}

	void update(){
		Vector3 pos = transform.position;
		pos.y = MainChar.instance.y;
		transform.position = pos;
		// StopMainChar swaps this slot to updateAfter, so the meeting check cannot fire a second
		// time.
		if(x <= MainChar.instance.x){
			StopMainChar();
		}
	}

	public MovieClip mc;
	GameObject burritoGO;
	GameObject pineappleGO;
	GameObject polloGO;

	GameObject burritoGO2;
	GameObject pineappleGO2;
	GameObject polloGO2;

	void StopMainChar(){
		// The burrito variant is shown only when the player is neither pollo nor pineapple.
		burritoGO.SetActive(!MainChar.instance.isPollo && !MainChar.instance.isPineapple);
		polloGO.SetActive(MainChar.instance.isPollo);
		pineappleGO.SetActive(MainChar.instance.isPineapple);

		burritoGO2.SetActive(!MainChar.instance.isPollo && !MainChar.instance.isPineapple);
		polloGO2.SetActive(MainChar.instance.isPollo);
		pineappleGO2.SetActive(MainChar.instance.isPineapple);

		enabled = false;
		// Damage is 50 plus the general speed, so faster runs hit harder.
		GetHurt(GameHelper.instance.generalSpeed);
		// The lethal flag is read after GetHurt has subtracted, so it reflects this hit.
		MainChar.instance.StoppedByLastBoss(this, SaveObject.Get<Progress>().lastBossHealth <= 0);
		pup.SetUpdate(updateAfter, "update");
		GameHelper.instance.shaker.Shock(.2f, new Vector2(100, 0), 20);
		MainChar.instance.GetComponent<Renderer>().enabled = false;
		MainChar.instance.generalSpeed = 0;
	}

	void updateAfter(){
		floatDiff = Mathf.Sin(Mathf.Max(phase,0)) * 40;
		phase += 0.08f;
		Vector3 pos = transform.position;
		transform.position = pos;
	}

	AudioObject aud;

	public void GetHurt(float p){
		AudioController.Play("BB3_SFX_Final_Boss_Impact");
		// With p = 10 a hit removes 60, so 1500 drops to 1440 and the lifebar fraction becomes
		// 0.96.
		SaveObject.Get<Progress>().lastBossHealth -= 50 + p;
		GameHelper.instance.UpdateLastBossHealth(SaveObject.Get<Progress>().lastBossHealth/bossHealth, false);
		if(SaveObject.Get<Progress>().lastBossHealth <= 0){
			GetKilled();
		}
		else{
			mc.clip.stop();
			mc.gotoAndPlay("kickback");
			mc.Play();
			GameHelper.instance.UpdateMyHealth(0);
		}
	}

	void GetKilled(){
		AudioController.Play("BB3_SFX_Final_Explosion");
		// Cancels the player's pending "CompileRun" wait so it cannot fire during the explosion.
		MainChar.instance.GetComponent<Puppet>().CancelWaitToDo("CompileRun");
		mc.gotoAndPlay("explode");
		MainChar.instance.centerBurrito4(2);
	}

	void SendMainChar(){
		// Called by the "explodeForReal" clip event. It undoes StopMainChar by re-enabling the
		// player's renderer, pools the boss and hurts the player a moment later.
		MainChar.instance.transform.position = burritoGO.transform.position;
		MainChar.instance.onLastBoss = false;
		MainChar.instance.EndChili();
		PuppetMaster.WaitToDo(()=>{
			UI.GetPage("bossHealth").Hide(false,false);
		},10);
		MainChar.instance.GetComponent<Renderer>().enabled = true;
		pup.SetUpdate(MainChar.instance.HurtUpdate, "displayUpdate");
		pup.Pool();
		PuppetMaster.WaitToDo(()=>{
			MainChar.instance.OnHurt(false);
		},1);
	}


	internal void GetHurtByChili()
	{
		// savedByChili2 stays true for 10 more in LateUpdate, so an OnAskForStop arriving in that
		// window still takes the chili branch.
		pup.WaitToDo(()=>{
			MainChar.instance.savedByChili2 = false;
		}, 10, null, UpdatePhase.LateUpdate);
		MainChar.instance.bigExplosion();
	}
}
