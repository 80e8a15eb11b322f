/*
 * Runs the flappy wizard special. OnStart attaches sparkle particles, drops a FlappyChest at the
 * character and raises the camera; each click then flaps upward against an extra 0.4 gravity per
 * update. The session ends through the FinishFlappyGame event, a landing or a door.
 * OnFinishFlappyGame is guarded by finished, so it acts once whether reached from the event or
 * from OnFinish. Success only sets succeeded, which decides whether the key-popping effects play.
 */
using UnityEngine;
using System;
using System.Linq;
using DG.Tweening;

public class MainCharStateFlappy : MainCharState
{
	bool canClick;
	bool finished;
	bool succeeded;
	
	ParticleSystem keyWizardParticles;
	
	GameObject keyWizardGO;
	
	Transform AnchorParticlesWizard;

	public override void OnStart() {
		// Drops any pending "finishFlappy" wait so it cannot end this session.
		MainCharState.pup.CancelWaitToDo("finishFlappy");
		MissionMaster2.Call("startSpecial");
		MissionMaster2.Call("inGumdalf");
		AudioController.Play("BB3_SFX_Wizard_Activate");
		AnchorParticlesWizard = MainCharState.myChar.transform.FindChild("AnchorParticlesWizard").transform;
		keyWizardGO = Puppet.instantiate("enemies/99_misc/sparkleWizardParticler");
		keyWizardGO.transform.parent = AnchorParticlesWizard;
		keyWizardGO.transform.localPosition = Vector3.zero;
		keyWizardGO.SetActive(true);
		keyWizardParticles = keyWizardGO.GetComponent<ParticleSystem>();
		keyWizardParticles.Play();
		canClick = true;
		MainCharState.myChar.inNormalState = false;
		base.OnStart();
		myChar.playAnim("flappyIdle", true);
    	// The chest is placed 0.6 in front of the character on z and parented to the level.
    	Puppet.instantiate("enemies/FlappyChest", new Vector3(myChar.x, myChar.y, MainChar.instance.transform.position.z - 0.6f)).transform.parent = GameHelper.instance.levelContainer;
		GameMaster.caller.Listen("FinishFlappyGame", OnFinishFlappyGame);
		myChar.repositionCam(new Vector2(myChar.defaultCamPos.x, 350), 0.1f, Ease.OutQuad);
		// Random.Range with ints gives a value from 38 to 42.
		MainCharState.myChar.SetvYAfter(Mathf.FloorToInt(UnityEngine.Random.Range(38, 43)));
		finished = false;
		succeeded = false;
		// First flappy hit: it is recorded so this runs once, then the tutorial shows after 15 and
		// a star is granted after 20.
		if (!SaveObject.Get<Progress>().isCactusUnlocked && !GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FirstFlappyHit))
		{
    GameMaster.playerStats.specialEvents.Add(SpecialEvent.FirstFlappyHit);
    
			MainCharState.pup.WaitToDo(
				()=>{
					UI.GetPage("pop_tutoFlappy").Show();
				},
				15
			);
			MainCharState.pup.WaitToDo(
				()=>{
					MainCharState.myChar.GetStar("FirstFlappyHit");
				},
				20  
			);
		}
	}
	
	void OnFinishFlappyGame() {
		// Once the event has been handled, the later call from OnFinish returns here, and the
		// reverse holds too.
		if(finished) return;
		finished = true;
		GameMaster.caller.Call("ClearFlappyGame");
		GameMaster.caller.CancelListen("FinishFlappyGame", OnFinishFlappyGame);
		GameHelper.instance.spawnParticles(MainChar.instance, "enemies/02_particles/FlappyWizHatPart", 0, 0, -5, 15);
		// The key effects play only when the game was not won.
		if(!succeeded) {
			AudioController.Play("__BB3_SFX_Key_Popping");
			GameHelper.instance.spawnParticles(MainChar.instance, "enemies/02_particles/FlappyKeyPart", 0, 0, -5, 15);
		}
		MainCharState.myChar.receiveVerticalBoost(GummyStats.flappyVertical * 0.66f, UnityEngine.Random.Range(18, 22), isBigBoost:false, forceBoost: true);
		Finish();
	}
	
	public void Finish() {
		MainCharState.myChar.QuitSpecial();
	}
	
	/// <summary>
	/// Landing ends the special with an explosion and forced boosts, clearing the chest game before
	/// leaving.
	/// </summary>
	public override void OnLand()
	{
		MainCharState.myChar.midExplosion();
		MainCharState.myChar.receiveVerticalBoost(GummyStats.flappyVertical * 0.66f, Mathf.Floor(UnityEngine.Random.Range(22, 26)), isBigBoost:false, forceBoost: true);
		MainCharState.myChar.receiveHorizontalBoost(GummyStats.flappyHorizontal * 0.33f, 0.5f, true);
		GameMaster.caller.Call("ClearFlappyGame");
		MainCharState.myChar.QuitSpecial();
		base.OnLand();
	}
	
	public override void OnClick() {
		if(canClick) Flap();
	}

	public override void OnUpdate() {
		base.OnUpdate();
		// On its own, this extra gravity cancels a flap of 28 in 70 updates.
		MainCharState.myChar.vY -= 0.4f;
	}
	
	void Flap() {
		// Above y 2000 a flap gives only 10 and locks clicking for 6 under "flapCooldown", which
		// caps the climb.
		if(MainCharState.myChar.y < 2000) MainCharState.myChar.vY = 28;
		else {
			MainCharState.myChar.vY = 10;
			canClick = false;
			MainCharState.pup.WaitToDo(()=>{canClick = true;}, 6, "flapCooldown");
		}
	}
  
  /// <summary>
  /// Unforced vertical boosts are ignored, and horizontal boosts of 5 or less are dropped unless
  /// forced.
  /// </summary>
  public override void receiveVerticalBoost(float boost, float minBounce = 18f, bool isBigBoost = false, bool forceBoost = false, float bounceAbsorb = 0)
  {
    if(forceBoost) base.receiveVerticalBoost(boost, minBounce, isBigBoost, forceBoost, bounceAbsorb);
  }
  
  public override void receiveHorizontalBoost(float horizontalBoost, float strugglHelpPercent = 0.5f, bool forceBoost = false)
  {
    if(horizontalBoost > 5 || forceBoost) base.receiveHorizontalBoost(horizontalBoost, strugglHelpPercent, forceBoost);
  }
  
  public override void OnLandOnGummy(BasicEnemy enem)
  {
    
  }

	public override void OnFinish()
	{
		MissionMaster2.Call("specialFinished");
		MissionMaster2.Call("outGumdalf");
		keyWizardParticles.Stop();
		keyWizardGO.SetActive(false);
		keyWizardGO.GetComponent<Puppet>().Pool();
		base.OnFinish();
		// Clears the chest game and applies the exit boost when the session ended some other way;
		// after the event has already been handled, it returns at once.
		OnFinishFlappyGame();
		myChar.repositionCam(myChar.defaultCamPos, 0.1f, Ease.OutQuad);
		StopControlFor(10);
	}

	public override void Success()
	{
		MissionMaster2.Call("gumdalfSuccess");
		// OnFinishFlappyGame reads succeeded to skip the key effects.
		succeeded = true;
		base.Success();
	}

	public override bool IsAnimOk(string anim)
	{
		// Only animations whose names contain "flappy" are accepted in this state.
		if(anim.Contains("flappy")) return true;
		return false;
	}

	public override void OnDoor()
	{
		MainCharState.myChar.midExplosion();
		MainCharState.myChar.activateBoucaneAfterBurn();
		// The door exit uses half the landing's vertical boost (0.33 against 0.66) and adds
		// after-burn smoke.
		MainCharState.myChar.receiveVerticalBoost(GummyStats.flappyVertical * 0.33f, Mathf.Floor(UnityEngine.Random.Range(22, 25)), isBigBoost:false, forceBoost: true);
		MainCharState.myChar.receiveHorizontalBoost(GummyStats.flappyHorizontal * 0.33f, 0.5f, true);
		base.OnDoor();
	}
}
