/*
 * Runs the worm drilling special. The character is hidden behind a worm that follows it and dives
 * below the ground line at y -575, where the player steers by pressing and releasing E while moles
 * arrive from x 3000. OnStart seeds moles with FillUndergroundWithMoles and starts the
 * self-rescheduling SpawnTHAMOLES chain. OnUpdate handles entering and leaving the ground,
 * buoyancy, and the rise back up once finishing is set. Finish is reached through a missed golden
 * mole, a door or Success; it only stops control and starts the rise. OnFinish tears the session
 * down and reads succeeded to decide how control returns.
 */
using UnityEngine;
using System;
using System.Linq;
using DG.Tweening;

public class MainCharStateDrill : MainCharState {
	
  /// <summary>
  /// Stays false until y first drops below -575; only then is control handed to the player.
  /// </summary>
  public bool firstTimeUnderground;
  bool startMoleSpawning;
  bool finishing;
  bool succeeded;
  float previousMoleYPos;

  /// <summary>
  /// numMolesToSpawn counts down from maxMolesToSpawn and keeps going below zero; its value picks
  /// the pacing in SpawnTHAMOLES.
  /// </summary>
  int numMolesToSpawn;
  int maxMolesToSpawn;
  
  bool direction;

  /// <summary>
  /// Both values are negative, so minMoleY (-880) is the upper edge of the mole band and maxMoleY
  /// (-1300) the lower edge.
  /// </summary>
  float minMoleY;
  float maxMoleY;
  
  bool burst;
  
  float burstSmoothing;

  Worm worm;
  
  int numDiamonds;
  
  /// <summary>
  /// Added to each spawned mole's z so successive moles sit at slightly different depths; reset in
  /// OnStart.
  /// </summary>
  int numMoles = 0;
  ControllerButton controlButton = ControllerButton.E;
  
  public override void OnStart()
  {
		MissionMaster2.Call("startSpecial");
		MissionMaster2.Call("inWormageddon");
		
		AudioController.Play("BB3_SFX_Cotton_Worm_Gummy");
		// Offsets z by -100 for the session; OnFinish restores initZ.
		MainCharState.myChar.z = MainCharState.myChar.initZ - 100;
		
	    numMoles = 0;
		
    previousMoleYPos = burstSmoothing = 0f;
  
    numMolesToSpawn = maxMolesToSpawn = 27;
  
    // Control stays off until OnUpdate first sees the dive below -575.
    MainCharState.canControl = false;
    
    MainCharState.myChar.wasUnderground = false;
    
    MainCharState.myChar.inNormalState = false;
    firstTimeUnderground = startMoleSpawning = direction = false;
  
  
    minMoleY = -880;
    maxMoleY = -1300;
    
    MainCharState.myChar.canGoUnder = true;
  
    if(UnityEngine.Random.value < 0.5f) direction = true;
  
    // A missed golden mole ends the session through Finish; OnFinish removes this listener.
    GameMaster.caller.Listen("GoldenMoleMissed", Finish);
    
    numDiamonds = 0;
  
    MainCharState.pup.SetUpdate(OnUpdate, "currentUpdate", UpdatePhase.lateUpdate);
  
    FillUndergroundWithMoles();
    
    SpawnTHAMOLES();
  
    // Releasing E nudges the character down through GoDown, and pressing it can start an
    // eight-step burst through ClickDown; Finish unregisters only "clickDown".
    MainCharState.pup.RegisterControl(InputPhase.justReleased, controlButton, GoDown, "click", 30, 15);
    MainCharState.pup.RegisterControl(InputPhase.justPressed, controlButton, ClickDown, "clickDown", 30, 15);
  
    MainCharState.myChar.stopVerticalFor(1);
  
    // Entry kick: a forced horizontal boost and an upward speed of at least 55 before the dive.
    MainCharState.myChar.receiveHorizontalBoost(GummyStats.drillHorizontal * 0.2f, 0.33f, true);
    MainCharState.myChar.vY = Mathf.Max(MainCharState.myChar.vY, 55f);
    GameHelper.instance.spawnParticles(MainCharState.myChar, "enemies/02_particles/DrillPart", 0, 0, 0, -30, false, 0f);
    Puppet.instantiate("enemies/02_particles/drillPartGummy", MainCharState.myChar.transform.position, null).GetComponent<EnemyVictim>().Start2(false, false, false);
    WormAppears();
    
    // Shows the worm tutorial after a delay of 15 and sets drillHit so it is not shown again.
    if (!SaveObject.Get<Progress>().drillHit && !GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FirstDrillHit))
    {
      MainCharState.pup.WaitToDo(
        ()=>{
          UI.GetPage("pop_tutoWorm").Show();
        },
        15
      );
      SaveObject.Get<Progress>().drillHit = true;
    }
    
    // The sprite stays hidden while the worm stands in for it. Cancelling "removeGround" stops a
    // ground-camera shutdown left pending by an earlier OnFinish from hiding the camera during
    // this session.
    MainCharState.myChar.GetComponent<Renderer>().enabled = false;
    GameHelper.instance.groundCam.SetActive(true);
    MainCharState.pup.CancelWaitToDo("removeGround");
  }
  
  
   void WormAppears() {
    worm = Puppet.instantiate("MainCharEffects/worm", MainCharState.myChar.transform.position).GetComponent<Worm>();
    worm.toFollow = MainCharState.myChar.transform;
	}
  
  
  /// <summary>
  /// Stops control and any burst; OnUpdate then raises the character until y passes -450 and calls
  /// QuitSpecial.
  /// </summary>
  void Finish()
  {
    MainCharState.pup.CancelUpdate("GoingDownBurst");
    MainCharState.pup.CancelWaitToDo("UnBurst");
    MainCharState.pup.CancelWaitToDo("finishPower");  
    finishing = true;
    MainCharState.canControl = false;
    
    MainCharState.pup.UnRegisterControl("clickDown");
  }
  
  public override void OnDoor()
  {
    Finish();
  }
  
  void GoDown()
  {
    // Subtracts 3.6 times timeScale from vY, only underground and not while a burst is already
    // doing the same.
    if(MainCharState.canControl && MainCharState.myChar.y < -575 && !burst) MainCharState.myChar.vY -= 3.6f * MainCharState.myChar.time.timeScale;
  }
  
  void GoDownBurst()
  {
    if(MainCharState.canControl && MainCharState.myChar.y < -575) MainCharState.myChar.vY -= 3.6f * MainCharState.myChar.time.timeScale;
  }
  
  void ClickDown()
  {
      // A burst starts only when the character is not already sinking faster than 2 per step. It
      // runs GoDownBurst for 8 updates and clears the flag after 8.
      if(MainCharState.canControl && MainCharState.myChar.y < -575 && MainCharState.myChar.vY > -2f) {
        burst = true;
        MainCharState.pup.SetLimitedUpdate(GoDownBurst, "GoingDownBurst", 8, default(UpdatePhase));
        MainCharState.pup.WaitToDo(()=> 
        {
          burst = false;
        }, 8, "UnBurst"); 
      }
  }
  
  public override void receiveVerticalBoost(float boost, float minBounce = 18f, bool isBigBoost = false, bool forceBoost = false, float bounceAbsorb = 0)
  {
    // Unforced vertical boosts are ignored during the drill.
    if(forceBoost) base.receiveVerticalBoost(boost, minBounce, isBigBoost, forceBoost, bounceAbsorb);
  }
  
  public override void receiveHorizontalBoost(float horizontalBoost, float strugglHelpPercent = 0.5f, bool forceBoost = false)
  {
    // Horizontal boosts of 5 or less are dropped unless forced.
    if(horizontalBoost > 5 || forceBoost) base.receiveHorizontalBoost(horizontalBoost, strugglHelpPercent, forceBoost);
  }
  
  public override void OnLandOnGummy(BasicEnemy enem)
  {
    
  }
  
	
  /// <summary>
  /// Underground physics: buoyancy of 3.2 per step, then a floor at -1600 that puts the character
  /// back at -1599 with vY 1, then damping. The damping factor is 0.9 at timeScale 1 and 0.95 at
  /// 0.5, and vY is left untouched at 0.
  /// </summary>
  void UndergroundUpdate()
  {
    MainCharState.myChar.vY += 3.2f * MainCharState.myChar.time.timeScale;
    if(MainCharState.myChar.y < -1600)
    {
      MainCharState.myChar.vY = 1;
      MainCharState.myChar.y = -1599;
    }
    
    MainCharState.myChar.vY *= Mathf.Lerp(1, 0.9f, MainCharState.myChar.time.timeScale);
  }
  
  AudioObject aud;
	public override void OnUpdate() {

		if (MainCharState.myChar.y < -575)
		{
			// Runs once per entry below ground. It starts or resumes the eating sound, forces a
			// downward speed of at least 65 and shakes the camera. On the first entry it also
			// hands control to the player.
			if (!MainCharState.myChar.wasUnderground)
			{
				if (aud == null)
				{
					aud = AudioController.Play("BB3_SFX_Worm_Ground_Eating");
				}
				else
				{
					aud.Play();
				}
				MissionMaster2.Call("belowGround");
				MainCharState.myChar.vY = Mathf.Min(-65, MainCharState.myChar.vY);
				MainCharState.myChar.wasUnderground = true;
				GameHelper.instance.shaker.Shock(0.75f, new Vector2(30,30), 9, 0.1f);
				if (!firstTimeUnderground) {
					firstTimeUnderground = true;
					MainCharState.canControl = true;
				}
			}
        
			UndergroundUpdate();
		}
		else if(MainCharState.myChar.wasUnderground) {
			if(aud != null) {
				aud.Pause();
			}
			MainCharState.myChar.vY = Mathf.Max(35, MainCharState.myChar.vY);
			MainCharState.myChar.wasUnderground = false;
			if(MainCharState.myChar.inDoorMode)
			{
				MainCharState.myChar.vY = Mathf.Max(35f, MainCharState.myChar.vY);
				MainCharState.pup.WaitToDo(Finish, 4);
			}
		}
		
    // Aligns the hidden character with the worm: a mountAngle of (1, 1) gives 45 degrees around z.
    Vector3 mountAngle = worm.mountAngle;
    
    float angle = Mathf.Atan2(mountAngle.y, mountAngle.x) * Mathf.Rad2Deg;
    
    Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
    
    MainCharState.myChar.transform.rotation = q;
    
		base.OnUpdate();

    // Extra gravity above ground: 2.5 per step while falling, 1 while rising.
    if(MainCharState.myChar.y > -575)
    {
      if(MainCharState.myChar.vY < 0) MainCharState.myChar.vY -= 2.5f;
      else MainCharState.myChar.vY -= 1;
    }
    
    // While finishing, the character is pushed up 5 per step, scaled by timeScale, until y exceeds
    // -450. It then gets a forced horizontal boost and leaves the special.
    if(finishing)
    {
      if(MainCharState.myChar.y > -450)
      {
        MainCharState.myChar.receiveHorizontalBoost(GummyStats.drillHorizontal * 0.2f, 0.33f, true);
        MainCharState.myChar.QuitSpecial();
      }
      else MainCharState.myChar.vY += 5f * MainCharState.myChar.time.timeScale;
    }

  }

  /// <summary>
  /// x advances by 400 to 699 before each spawn, so the first mole lands at 400 to 699. The bound
  /// is checked before the step, so the last mole can land as far as 3699. Every y after the first
  /// goes through FindNewSpawnY.
  /// </summary>
  void FillUndergroundWithMoles()
  {
    for(float x = 0; x <= 3000; )
    {
      x += UnityEngine.Random.Range(400, 700);
      if(previousMoleYPos == 0) previousMoleYPos = UnityEngine.Random.Range(minMoleY, maxMoleY);
      else previousMoleYPos = FindNewSpawnY();
      
      Mole mole =  Puppet.instantiate("enemies/DrillMole", new Vector3(x, previousMoleYPos, MainCharState.myChar.transform.position.z + 0.1f)).GetComponent<Mole>();
    }
  }
  
  /// <summary>
  /// Reschedules itself under "SpawnNextMole" until OnFinish cancels that key. From 27 down to 1
  /// the gap shrinks as timeMod rises: 7 or 8 at 27, 6 or 7 at 14 (timeMod 1), and 4 or 5 at 1
  /// (timeMod 3). At 0 the golden mole comes with a gap of 2. From -1 to -11 moles come every 2 to
  /// 4, -12 is followed by a pause of 25, and later moles come every 6 to 9.
  /// </summary>
  void SpawnTHAMOLES()
  {
      // SpawnMole uses this y; the golden mole rolls its own.
      previousMoleYPos = FindNewSpawnY();

    if(numMolesToSpawn > 0) {
      int timeMod = (int)((1f - ((float)numMolesToSpawn/(float)maxMolesToSpawn))*4);
      SpawnMole();
      MainCharState.pup.WaitToDo(SpawnTHAMOLES, UnityEngine.Random.Range(7 - timeMod, 9 - timeMod), "SpawnNextMole");
    }
    else if(numMolesToSpawn == 0)
    {
      SpawnGoldenMole();
      MainCharState.pup.WaitToDo(SpawnTHAMOLES, 2, "SpawnNextMole");
    }
    else if(numMolesToSpawn > -12) {
      SpawnMole();
      MainCharState.pup.WaitToDo(SpawnTHAMOLES, UnityEngine.Random.Range(2, 5), "SpawnNextMole");
    }
    else if(numMolesToSpawn == -12)
    {
      SpawnMole();
      MainCharState.pup.WaitToDo(SpawnTHAMOLES, 25, "SpawnNextMole");
    }
    else {
      SpawnMole();
      MainCharState.pup.WaitToDo(SpawnTHAMOLES, UnityEngine.Random.Range(6, 10), "SpawnNextMole");
    }
    
    numMolesToSpawn--;
  }
  
  void SpawnMole()
  {
    string modelPath = "enemies/DrillMole";
    float xPos = 3000f;
    float yPos = previousMoleYPos;
    Mole mole = Puppet.instantiate(modelPath, new Vector3(xPos, yPos, MainCharState.myChar.transform.position.z + 0.1f + (numMoles++ * 0.01f))).GetComponent<Mole>();
  }
  
  void SpawnGoldenMole()
  {
    Mole mole = Puppet.instantiate("enemies/DrillGoldenMole", new Vector3(3000f, UnityEngine.Random.Range(minMoleY, maxMoleY), MainCharState.myChar.transform.position.z + 0.05f)).GetComponent<Mole>();
    mole.isGolden = true;
  }
  
  public override void OnFinish()
  {
		MissionMaster2.Call("specialFinished");
		MissionMaster2.Call("outWormageddon");
    // Cancelling "SpawnNextMole" ends the spawn chain.
    GameMaster.caller.CancelListen("GoldenMoleMissed", Finish);
    MainCharState.pup.CancelWaitToDo("finishPower");
    MainCharState.pup.CancelWaitToDo("SpawnNextMole");
    MainCharState.pup.SetUpdate(null, "moleSpawn");
  	
    
    MainCharState.myChar.canGoUnder = false;
  	
    MainCharState.myChar.transform.rotation = default(Quaternion);
    
    MainChar.instance.ResetCenterBurrito(0.3f, Ease.OutQuad);
    
    base.OnFinish();
    // After a success, control stays off for 10; otherwise it is returned immediately.
    if(succeeded) StopControlFor(10);
    else MainCharState.canControl = true;
    succeeded = false;
    worm.Explode();
    GameHelper.instance.spawnParticles(MainCharState.myChar, "enemies/02_particles/DrillGlassesPart");
    MainCharState.myChar.GetComponent<Renderer>().enabled = true;
    MainCharState.myChar.z = MainCharState.myChar.initZ;
    // The ground camera is turned off 15 later under "removeGround", which a new drill's OnStart
    // cancels.
    MainCharState.pup.WaitToDo(
      ()=>{
        GameHelper.instance.groundCam.SetActive(false);
      },
      15, "removeGround"
      );
  }
  
  void SpawnBigDiamond()
  {
    var bigDiamond = Puppet.instantiate("MainCharEffects/WormDiamond2", MainCharState.myChar.transform.position + new Vector3(25, 0, 0)).GetComponent<WormDiamond>();
    // The big diamond carries the count gathered by receiveMole.
    bigDiamond.numDiamonds = numDiamonds;
    bigDiamond.posToGo = new Vector2(0, 0); 
    bigDiamond.Go();
  }

  void FinishUpdateRaise()
  {
    if(MainCharState.myChar.vY < 20) MainCharState.myChar.vY = 20;
  }
  
  /// <summary>
  /// Rolls a y in the band and moves it when it lands within 55 of the previous y. A roll in [prev,
  /// prev+55] becomes prev-55, or prev+55 when prev+55 is not above -880. A roll in [prev-55, prev]
  /// becomes prev+55 when prev-55 is below -1300, and prev-55 otherwise. Examples: prev -1000 with
  /// a roll of -980 gives -945, and prev -900 with a roll of -880 gives -955.
  /// </summary>
  float FindNewSpawnY()
  {
    float safety = 55;
    float newSpawnY = UnityEngine.Random.Range(minMoleY, maxMoleY);
    if(newSpawnY <= previousMoleYPos + safety && newSpawnY >= previousMoleYPos)
    {
      if(previousMoleYPos + safety > minMoleY) newSpawnY = previousMoleYPos - safety;
      else newSpawnY = previousMoleYPos + safety;
    }
    else if(newSpawnY <= previousMoleYPos && newSpawnY >= previousMoleYPos - safety)
    {
      if(previousMoleYPos - safety < maxMoleY) newSpawnY = previousMoleYPos + safety;
      else newSpawnY = previousMoleYPos - safety;
    }
    
    return newSpawnY;
  } 
  
  /// <summary>
  /// Marks success for OnFinish, adds a small boost, spawns the big diamond, and slows time
  /// briefly. It then calls Finish so the character rises out.
  /// </summary>
  public override void Success()
  {
    base.Success();
	MissionMaster2.Call("wormageddonSuccess");
    receiveHorizontalBoost(GummyStats.drillHorizontal * 0.06f, 0.75f, true);
    SpawnBigDiamond();
    MainChar.instance.SlowMoInstant(0.9f, 1, 0.1f);
    MainCharState.myChar.UnFocusOnBurrito(1, 0.1f, 0);
    succeeded = true;
    Finish();
  }
  
  /// <summary>
  /// Each mole adds a forced horizontal boost and a diamond. The sound's pitch rises 0.02 per
  /// diamond: 0.87 for the first and 1.05 for the tenth.
  /// </summary>
  internal void receiveMole()
  {
    receiveHorizontalBoost(GummyStats.drillHorizontal * 0.018f, 0.75f, true);
    numDiamonds++;
    var diamondSfx = AudioController.Play("BB3_SFX_Worm_Gummy_Increment_01");
    if(diamondSfx != null)
    {
      diamondSfx.pitch = 0.85f + numDiamonds * 0.02f;
    }
  }
}
