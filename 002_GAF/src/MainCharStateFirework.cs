/*
 * Drives the firework special: a thrust vF lifts the character and decays each update, then
 * vertical speed is eased down until it is nearly zero and the special is quit. The balloon
 * progress level scales both the thrust and the door-mode launch. OnFinish either explodes with
 * vertical and horizontal boosts or, when a click during a stomp cut it short, drops a lone
 * firework with only a horizontal boost. Both paths pool the smoke 50 later.
 */
using UnityEngine;
using System;
using System.Linq;
using DG.Tweening;

public class MainCharStateFirework : MainCharState
{

  float vF;
  GameObject smoke;
  
  bool interrupt;
  
  float normalizeFireworkLevel;

  AudioObject aud;

  public override void OnStart()
  {
    MissionMaster2.Call("inFlare");
    MainCharState.myChar.StopStomping();
    StopControlFor(3);
    aud = AudioController.Play("BB3_SFX_Firework_Ascension");
    base.OnStart();
    
    // The level is cast to int and divided by 7: level 0 gives a thrust of 7.3, level 7 gives 1
    // and a thrust of 9.7.
    normalizeFireworkLevel = (int)SaveObject.Get<Progress>().balloon/7f;
    // Speed is raised to at least 35 and then quartered, so the climb starts at no less than 8.75.
    MainCharState.myChar.vY = Mathf.Max(MainCharState.myChar.vY, 35f);
    MainCharState.myChar.vY *= 0.25f;
    vF = 7.3f + 2.4f * normalizeFireworkLevel;
    smoke = Puppet.instantiate("MainCharEffects/BoucaneFirework");
    smoke.transform.parent = MainCharState.myChar.transform.FindChild("AnchorFireworkBoucane").transform;
    smoke.transform.localPosition = Vector3.zero;
    interrupt = false;
    MainCharState.myChar.transform.rotation = default(Quaternion);
	AudioController.Play("BB3_SFX_Firework_Ascension");
    MainCharState.myChar.playAnim("firework", true);
    // Stomping is stopped and the animation replayed after 1 and again after 2, both under
    // "bruteForcing" so OnFinish can cancel them.
    MainCharState.pup.WaitToDo(()=>{
      MainCharState.myChar.StopStomping();
      MainCharState.pup.WaitToDo(()=>{
        MainCharState.myChar.playAnim("firework", true);
      }, 1, "bruteForcing");
    }, 1, "bruteForcing");
  }

  public override void OnClick()
  {
    base.OnClick();
    // A click while stomping cuts the launch short, so OnFinish takes the interrupt path.
    if(MainCharState.myChar.stomping) {
      MissionMaster2.Call("stompOffTeddyFlare");
      interrupt = true;
      MainCharState.myChar.QuitSpecial();
    }
  }
  
  public override void OnFinish()
  {
    if(interrupt) {
      Puppet.instantiate("enemies/02_particles/fireworkAlone", MainCharState.myChar.transform.position + new Vector3(0, 0, -20));
      receiveHorizontalBoost(GummyStats.fireworkHorizontal, 0.5f, true);
	  MainCharState.pup.WaitToDo(smoke.GetComponent<Puppet>().Pool, 50);
    }
    else {
      var explosion = Puppet.instantiate("MainCharEffects/ExplosionFirework", MainCharState.myChar.transform.position);
      explosion.GetComponent<Explosion>().init2(1f);
      GameHelper.instance.spawnParticles(myChar, "enemies/02_particles/FireworkPart", 4, 60, -5, 25);
      // The minimum bounce is a whole number from 13 to 15.
      receiveVerticalBoost(GummyStats.fireworkVertical, Mathf.Floor(UnityEngine.Random.Range(13f, 15f)), isBigBoost:false, forceBoost: true);
      receiveHorizontalBoost(GummyStats.fireworkHorizontal, 0.5f, true);
      GameHelper.instance.shaker.Shake(0.2f, new Vector2(30, 30), 20, 90);
	  MainCharState.pup.WaitToDo(smoke.GetComponent<Puppet>().Pool, 50);
      AudioController.Play("BB3_SFX_Firework_Explosion");
    }
    
    if(aud != null) aud.Stop();
    MainCharState.pup.CancelWaitToDo("bruteForcing");
    MainCharState.pup.CancelWaitToDo("finishFirework");
    // Emission stops now; the smoke object itself is pooled later.
    smoke.GetComponent<ParticlePuppet>().Stop(smoke.GetComponent<ParticleSystem>());
  }
  
  void Finish()
  {
    MainCharState.myChar.QuitSpecial();
  }
  
  public override void OnLandOnGummy(BasicEnemy enem)
  {
    
  }
  
  public override void OnUpdate()
  {
    base.OnUpdate();
    
    // Thrust falls 0.3 per update, so from 7.3 it feeds vY for about 25 updates. After that, vY is
    // multiplied by 0.9 each update, and Finish runs once it is at most 0.1.
    MainCharState.myChar.vY += vF;
    vF -= 0.3f;
    if(vF < 0) 
    {
      vF = 0;
      MainCharState.myChar.vY *= 0.9f;
      
      if(MainCharState.myChar.vY <= 0.1f) Finish();
    }
    // Door mode replaces the launch at once: vY becomes 20 plus 15 per level unit, with a forced
    // vertical boost of 2.25 times fireworkVertical at level 1. The minimum bounce is 13 or 14.
    if(MainCharState.myChar.inDoorMode)
    {
      MainCharState.myChar.vY = 20+15*normalizeFireworkLevel;
      receiveVerticalBoost(GummyStats.fireworkVertical + GummyStats.fireworkVertical*1.25f*normalizeFireworkLevel, UnityEngine.Random.Range(13, 15), isBigBoost:false, forceBoost: true);
      receiveHorizontalBoost(GummyStats.fireworkHorizontal, 0.5f, true);
      Finish();
    }
  }

  public override void OnDoor()
  {
    base.OnDoor();
  }
}
