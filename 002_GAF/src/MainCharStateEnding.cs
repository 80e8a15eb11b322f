/*
 * Plays the end-of-level landing. OnStart bounces the character upward and places the last boss
 * ahead if it still has health. OnLand clears pending updates and waits and starts a slide. Slide
 * bleeds off speed each frame, spawns the pedestal once, and finally starts the end cutscene.
 */
using UnityEngine;
using System;
using System.Linq;
using DG.Tweening;


public class MainCharStateEnding : MainCharState
{

  float startingX;
  int numFrames;
  
  bool spawnedAltar;

  public override void OnStart()
  {
		 base.OnStart();
		 // Makes vertical speed point upward and be at least 60.
		 MainCharState.myChar.vY = Mathf.Abs(MainCharState.myChar.vY);
		 MainCharState.myChar.vY = Mathf.Max(60, MainCharState.myChar.vY);
     if (SaveObject.Get<Progress>().lastBossHealth > 0)
     {
       // The boss is placed 7000 ahead of the character and parented to the level container.
       var lastBoss = Puppet.instantiate("enemies/00_opponents/lastBoss", MainChar.instance.transform.position + new Vector3(7000, 0, -1));
       lastBoss.transform.parent = GameHelper.instance.levelContainer;
     }
  }
  
  public override void OnClick()
  {
  }

	public override void OnLand()
	{
		base.OnLand();
		// These calls take no key, and they run before the slide registers its own updates.
		MainCharState.pup.CancelUpdate();
		MainCharState.pup.CancelWaitToDo();
		MainCharState.myChar.vY = 0;
		this.BeginSlide();

		// If fewer than 5 Slide frames have run after 6, the slide smoke is turned off.
		MainCharState.pup.WaitToDo(() => {
			if (this.numFrames < 5)
			{
				MainChar.instance.deactivateBoucaneFinishSlide();
			}
		}, 6);
	}

  void BeginSlide()
  {
    MainCharState.myChar.ZoomTo(1.4f, 1.2f, 0, Ease.OutQuad);
    numFrames = 0;
    startingX = GameHelper.instance.distance;
    MainChar.instance.playAnim("finishOnGroundSlide", true);
    MainChar.instance.activateBoucaneFinishSlide();
    MainCharState.pup.SetUpdate(Slide, "Slide", UpdatePhase.lateUpdate);
    MainCharState.pup.SetUpdate(MainCharState.myChar.speedUpdate, "SpeedUpdate", UpdatePhase.update, 1);
	AudioController.PauseMusic(2);
	if (!SaveObject.Get<Progress>().reachedBag)
	{
    	GameHelper.instance.portalLoop = AudioController.Play("BB3_SFX_Portal_Loop");
    	GameHelper.instance.portalLoop.FadeIn(2);
    }
  }
  
  void Slide()
  {
    // Speed falls 2% per frame, plus a further 1.5% once it is at or below 15; starting from 100
    // it reaches 43 in about 42 frames. At that point the pedestal is placed once, 2115 ahead, and
    // stored as the bag. At 4 or less, speed is zeroed and the cutscene begins.
    numFrames++;
    MainCharState.myChar.generalSpeed *= 0.98f;
    if(MainCharState.myChar.generalSpeed <= 15) MainCharState.myChar.generalSpeed *= 0.985f;
    
    if(MainCharState.myChar.generalSpeed <= 43 && !spawnedAltar)
    {
      spawnedAltar = true;
      Transform altar = Puppet.instantiate("Backgrounds/Environment6Pedestal").transform;
      altar.parent = GameHelper.instance.levelContainer;
      altar.position = new Vector3(MainChar.instance.transform.position.x + 2115, -430, 222);

      GameHelper.instance.bag = altar;
    }
    
    if(MainCharState.myChar.generalSpeed <= 4)
    {
      MainCharState.myChar.generalSpeed = 0;
      MainCharState.myChar.GameEndCutscene();
      MainChar.instance.deactivateBoucaneFinishSlide();
    }
  }

}
