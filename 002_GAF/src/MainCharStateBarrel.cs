/*
 * Runs the barrel-launch special move. The character starts in a barrel while two barrels are
 * thrown ahead; the second one is golden and marked as the last. A click fires the character along
 * its rotation, and the aim snaps onto the next barrel when it is close enough. TouchBarrel puts
 * the character back into a barrel, and the golden one fires lastShoot by itself after 17 frames.
 * timeBeforeSlowing frames after each shot, stopShoot removes the excess speed over slowingSpan
 * frames and adds gravity. endMode then lets OnUpdate quit once the character falls, and hitting
 * the ground bounces and quits at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class MainCharStateBarrel : MainCharState {

    /// <summary>
    /// True while the character sits in a barrel; it gates clicks, external boosts and the gravity
    /// used in OnUpdate.
    /// </summary>
    public bool inBarrel;
	/// <summary>
	/// Spin in degrees per frame, scaled by timeScale when applied.
	/// </summary>
	float vR;
    Vector3 dir;

    bool unlegitStart;
    bool isLastShoot = false;
	/// <summary>
	/// The speed a shot must give back. The remaining part is tracked so OnFinish can subtract
	/// whatever the slowing phase did not remove.
	/// </summary>
	float totalSpeedToRemove = 0f, remainingSpeedToRemove = 0f;
	/// <summary>
	/// Set to 26 in OnStart; 70 after touching the golden barrel.
	/// </summary>
	int slowingSpan ;
	int timeBeforeSlowing ;
    static int nbSuccess = 0;
    bool endThisShoot;
    BarrelBonus myBarrel;
    /// <summary>
    /// Barrels still ahead; index 0 is the one a normal shot can snap its aim to.
    /// </summary>
    List<BarrelBonus> barrels = new List<BarrelBonus>();
    bool justShot;
	/// <summary>
	/// Horizontal share of each shot's aim (or 1 when the aim snapped or for the golden shot), used
	/// by calcSpdToRemove.
	/// </summary>
	float firstShotPower = 0f, secondShotPower = 0f, lastShotPower = 0f;
    /// <summary>
    /// Counts clicks since OnStart; 1 fills firstShotPower and any later click fills
    /// secondShotPower.
    /// </summary>
    static int numShot;
    /// <summary>
    /// Set by BounceOnGround before its vertical boost, so the forced boost gets past this class's
    /// override.
    /// </summary>
    bool lastExplosion;

    public MainCharStateBarrel () {
		
    }

    public override void OnStart() {
		MissionMaster2.Call("startSpecial");
		MissionMaster2.Call("inJelEBoom");
        AudioController.Play("BB3_SFX_Barrels_Activate");
		StopControlFor (10);
		slowingSpan = 26;
		timeBeforeSlowing = 22;
		totalSpeedToRemove = remainingSpeedToRemove = 0f;
		firstShotPower = secondShotPower = lastShotPower = 0f;
		MainCharStateBarrel.numShot = 0;
        inBarrel = true;
        justShot = false;
        isLastShoot = false;
        lastExplosion = false;
        endThisShoot = false;
        nbSuccess = 1;
		myChar.playAnim("barrel", true);
        myChar.inNormalState = false;
        myChar.stomping = false;
        // Runs after inNormalState and stomping are set, so the base reset and the input and
        // update registration run with the barrel setup in place.
        base.OnStart();
        vR = 5f;
		
        // Lower starts fly higher: the factor is 1 - y/1750, clamped to 0..1, times 24. At y = 875
        // this adds 12, so vY is 17 to 20; from y = 1750 up, vY is 5 to 8.
        float initialRestreint = Mathf.Clamp(1f - (myChar.y/1750f), 0, 1);
        initialRestreint = 24f * initialRestreint;
        myChar.vY = UnityEngine.Random.Range(5f + initialRestreint, 8 + initialRestreint);
        float myVY = myChar.vY;
        // The chosen vY is stored again by a later WaitToDo, so changes made in between are
        // overwritten.
        pup.WaitToDo(()=>{myChar.vY=myVY;});

		SpawnBarrel(1);
        SpawnBarrel(2);
		GameHelper.instance.spawnParticles(myChar, "enemies/02_particles/BarrelPart", 0, 0, 0, 12);
        pup.WaitToDo(()=>{
            GameObject myPart = Puppet.instantiate("enemies/02_particles/BarrelPartGummy", myChar.transform.position);
            myPart.GetComponent<EnemyVictim>().Start2(barrel: true);
        }, 2);
        myChar.repositionCam(new Vector2(myChar.defaultCamPos.x, 300), 0.5f, Ease.OutQuad, overshoot: 1.70158f);


        // The tutorial and star appear once: only while corrupted cops are locked and the event is
        // not yet in playerStats, which is recorded immediately.
        if (!SaveObject.Get<Progress>().isCorruptedCopsUnlocked && !GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FirstBarrelHit)) {

            GameMaster.playerStats.specialEvents.Add(SpecialEvent.FirstBarrelHit);
            pup.WaitToDo(()=>{ UI.GetPage("pop_tutoBarrel", true).Show(); }, 15);
            pup.WaitToDo(()=>{ myChar.GetStar("FirstBarrelHit"); }, 20);
        }



    }

    void SpawnBarrel(int number) {
        GameObject barrel = Puppet.instantiate("enemies/BarrelForBonus");
        barrel.transform.position = myChar.transform.position;
        BarrelBonus bonus = barrel.GetComponent<BarrelBonus>();
        // For barrel 1 the middle term is zero, so vX is the current speed + 38 ± 2. Each later
        // barrel starts 2.25 higher in vY and spins faster.
        bonus.vX = GameHelper.instance.generalSpeed + 38 * number - UnityEngine.Random.Range(10, 6)*(number-1) + UnityEngine.Random.Range(-2f, 2f);
        bonus.vY = myChar.vY + 2.25f * (float)number + UnityEngine.Random.Range(1f, 2f);
        bonus.vR = UnityEngine.Random.Range(6f, 7f) + (float)number * 0.75f;
        if (UnityEngine.Random.value > 0.5f) { bonus.vR *= -1f; }

        if (number == 2) {
            barrel.GetComponent<tk2dSprite>().SetSprite("barrelGolden");
            // The golden barrel is marked as the last one a frame later, under the key
            // "YepLastBarrel".
            pup.WaitToDo(()=>{ bonus.lastBarrel = true; }, 1, "YepLastBarrel");
        }
        else {barrel.GetComponent<tk2dSprite>().SetSprite("barrel");}

        barrels.Add(bonus);
    }

    public override void OnUpdate() {
		if (inBarrel) {
            // Inside the barrel vY rises by 0.8 per frame, and a negative vY is also damped by 2%.
            myChar.vY += 0.8f;
            if (myChar.vY < 0f) {
                myChar.vY *= 0.98f;
            }
        } else if(justShot) {
			// Right after a shot, vY is held at the shot's vertical component so the launch goes
			// straight.
			myChar.vY = dir.y;
		}
		// Outside a barrel the character spins backward. timeScale is applied both here and in
		// Rotate.
		if (!inBarrel) { vR = -26f * myChar.time.timeScale; }

		myChar.transform.Rotate(0f, 0f, vR * myChar.time.timeScale);
		// Quits once endMode has run and the character is falling out of a barrel, except on the
		// golden shot.
		if (myChar.vY <= 0f && isLastShoot == false && inBarrel == false && endThisShoot) {
			GameMaster.caller.Call ("UnfreezeBarrelY");
			myChar.QuitSpecial ();
		}
        base.OnUpdate();
    }

    public override void OnClick() {
        // Clicks do nothing outside a barrel or in the golden barrel, which fires by itself.
        if (inBarrel == false || isLastShoot) { return; }
		numShot++;
		inBarrel = false;
		myChar.playAnim("barrelLaunch", false);
        dir = myChar.transform.up;
		if (numShot == 1) { firstShotPower = dir.x; } else { secondShotPower = dir.x; }

		// The target is a point 50 above the next barrel.
		Vector3 myBarrelPos = barrels[0].transform.position;
		myBarrelPos.y += 50f;
		
		Vector2 targetDir = (myBarrelPos - myChar.transform.position);
		targetDir = targetDir.normalized;
		float cooldownMod = 0.18f;

        // A dot product above 0.9 (within about 26 degrees) snaps the aim onto the target and
        // counts the shot at full power.
        if (Vector2.Dot(dir, targetDir) > 0.9f) {
			dir = targetDir;
			if (numShot == 1) { firstShotPower = 1f; } else { secondShotPower = 1f; }
		} else {
			priority = 1;
		}
        
        
        // The shot strength is 45, and any backward part is dropped: an up vector of (0.6, 0.8)
        // becomes (27, 36).
        dir *= 45;
		if (dir.x < 0) { dir.x = 0; }
        
        // An invisible barrel starts at the character, moving at its speed, and the camera follows
        // its X for 10 frames (60 * 0.18). startCameraFollow then releases the camera and destroys
        // the barrel.
        GameObject bon = Puppet.instantiate("enemies/BarrelForBonus");
		myBarrel = bon.GetComponent<BarrelBonus>();

        myBarrel.vR = vR;
        myBarrel.GetComponent<Renderer>().enabled = false;
        myBarrel.launched2 = true;

		myBarrel.transform.position = myChar.transform.position;
		myBarrel.vX = myChar.generalSpeed;
        myBarrel.vY = 0f;
        myBarrel.transform.rotation = myChar.transform.rotation;

        myChar.midExplosion(myChar.transform.rotation.eulerAngles.z);
        // Turns the character to face the shot; 57.29578 converts radians to degrees.
        myChar.transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(dir.y, dir.x) *57.29578f, Vector3.forward);

        MissionMaster2.Call("barrelShoot");
        Cameraman.inst.followX = myBarrel.transform;
		pup.WaitToDo(()=>{ startCameraFollow(); }, (int)(60f * cooldownMod), "cameramanFollow");
        barrels.RemoveAt(0);
		// Computed after the shot power is set, because calcSpdToRemove reads it.
		totalSpeedToRemove = remainingSpeedToRemove = calcSpdToRemove();
        myChar.vY = dir.y;

        justShot = true;

		AudioController.Play("BB3_SFX_Barrels_Shoot");
        
        if (myChar.isBison && myChar.vY < myChar.fallStompPoint) { myChar.fallStomping = true; }
        
        myChar.Kickback(-300, 0.04f, cooldownMod, 0.18f);
		// The shot's horizontal part is added to speed; calcSpdToRemove decides how much of it is
		// taken back later.
		myChar.generalSpeed += dir.x;
        GameHelper.instance.spawnParticles(myChar, "enemies/02_particles/BarrelSinglePart", 0, 0, -(dir.x * 0.5f), 0, true);
        
        // Slowing starts after 22 frames, and justShot clears after 22 + 13 = 35 frames.
        pup.WaitToDo(stopShoot, timeBeforeSlowing, "endMode");
        pup.WaitToDo(()=>{
			justShot = false;
		}, (int)(timeBeforeSlowing + ((float)slowingSpan * 0.5f) ), "justShot");
		
		GameMaster.caller.Call ("LaunchFromBarrel");
    }

	void startCameraFollow () {
		Cameraman.inst.followX = null;
		myBarrel.GetDestroyed ();
	}

	/// <summary>
	/// Fires the golden barrel. It does the same as a click, but uses strength 55, keeps the
	/// current -74 degree aim, uses a big explosion, counts full power and does not set justShot.
	/// It runs from TouchBarrel after 17 frames, or from OnFinish if the move ends first.
	/// </summary>
	public void lastShoot () {
		MissionMaster2.Call("jelEBoomSuccess");
		AudioController.Play("BB3_SFX_Barrels_Shoot_Reward");
        myChar.midExplosion (myChar.transform.rotation.eulerAngles.z);
        myChar.UnFocusOnBurrito();
        myChar.playAnim("barrelLaunch", false);
		myChar.stomping = false;
        inBarrel = false;

		float cooldownMod = 0.18f;
        
        dir = myChar.transform.up;
        dir *= 55;
        if (dir.x < 0) { dir.x = 0f; }
        
        GameObject bon = Puppet.instantiate("enemies/BarrelForBonus");
		myBarrel = bon.GetComponent<BarrelBonus>();
        
        myBarrel.vR = vR;
        myBarrel.GetComponent<Renderer>().enabled = false;
        myBarrel.launched2 = true;

        myChar.bigExplosion (myChar.transform.rotation.eulerAngles.z);
        myBarrel.transform.position = myChar.transform.position;
        myBarrel.vX = myChar.generalSpeed;
        myBarrel.vY = 0f;

		priority = 1;
		Cameraman.inst.followX = myBarrel.transform;
		pup.WaitToDo(()=>{ startCameraFollow(); }, (int)(60f * cooldownMod), "cameramanFollow");
		myChar.Kickback(-300, 0.04f, cooldownMod, 0.18f);

        lastShotPower = 1f;

		totalSpeedToRemove = remainingSpeedToRemove = calcSpdToRemove();
        myChar.vY = dir.y;
        myChar.generalSpeed += dir.x;
        GameHelper.instance.spawnParticles(myChar, "enemies/02_particles/BarrelSingleGoldenPart", 0, 0, -(dir.x * 0.33f), -8, true);

        pup.WaitToDo(stopShoot, timeBeforeSlowing, "endMode");
		myChar.activateBoucaneAfterBurn ();
	}

	/// <summary>
	/// Each shot's power allows half of barrelHorizontal; that sum goes through
	/// calcSpeedBonusBasedOnStrugglSpd with a 0.66 share. Whatever dir.x exceeds the result by is
	/// removed, never a negative amount. Example: dir.x 27 and an allowance of 10 remove 17.
	/// </summary>
	float calcSpdToRemove () {
		float maxSpdToUse = myChar.calcSpeedBonusBasedOnStrugglSpd( ((GummyStats.barrelHorizontal*0.5f) * firstShotPower) + ((GummyStats.barrelHorizontal*0.5f) * secondShotPower) + ((GummyStats.barrelHorizontal*0.5f) * lastShotPower), GameHelper.targetHelpSpdBoost, myChar.generalSpeed, 0.66f);
		return Mathf.Max(dir.x - maxSpdToUse, 0f);
	}

    /// <summary>
    /// Slowing runs for slowingSpan-1 frames in LateUpdate. Gravity keeps running until it is
    /// cancelled, and endMode is queued for the same moment.
    /// </summary>
    void stopShoot() {
		if (isLastShoot) { justShot = false; }
        pup.SetLimitedUpdate(stopShootUpdate, "updateStop", slowingSpan-1, UpdatePhase.LateUpdate);
        pup.SetUpdate(increaseGravity, "increasedGravity", UpdatePhase.LateUpdate);
        pup.WaitToDo(endMode, slowingSpan-1, "endMode");
    }

    void increaseGravity() {
        // Extra gravity grows with the shot's climb: for dir.y 36 it is 0.86 * 1.36 ≈ 1.17 per
        // frame at timeScale 1.
        myChar.vY -= 0.86f * (1f + dir.y*0.01f) * myChar.time.timeScale*myChar.time.timeScale;
    }

    void stopShootUpdate() {
		// Each frame removes total/slowingSpan, scaled by timeScale. Anything not removed stays in
		// remainingSpeedToRemove for OnFinish.
		float basicSpdPerFrame = totalSpeedToRemove / slowingSpan;
		float ratio = myChar.time.timeScale;

        myChar.generalSpeed -= basicSpdPerFrame * ratio;
        remainingSpeedToRemove -= basicSpdPerFrame * ratio;
    }

    void endMode() {
        myChar.stomping = false;
        endThisShoot = true;
    }

    public override void OnFinish() {
		// Fires a golden shot that is still waiting, because the WaitToDo holding it is cancelled
		// just below under "justShot".
		if (isLastShoot == true && inBarrel == true) { lastShoot(); }
		MissionMaster2.Call("outJelEBoom");
		MissionMaster2.Call("specialFinished");
		myChar.repositionCam(myChar.defaultCamPos, 0.5f, Ease.OutQuad, overshoot: 1.70158f);
		pup.CancelUpdate("updateStop");
        pup.CancelWaitToDo("increasedGravity");
        pup.CancelUpdate("increasedGravity");
        pup.CancelWaitToDo("justShot");
        pup.CancelWaitToDo("endMode");
        myChar.transform.rotation = new Quaternion();
        GameMaster.caller.Call("UnBarrel");
		// Gives back the speed the slowing phase did not remove, never adding speed.
		myChar.generalSpeed -= Mathf.Max(remainingSpeedToRemove, 0f);
        base.OnFinish();
    }

    public override void OnLandOnGummy(BasicEnemy enem) {
        //No bounce.
    }

    /// <summary>
    /// In the barrel, landing pushes forward by a third of barrelHorizontal and scales vY by 1.5;
    /// outside it, vY is halved. The forced vertical boost then uses minBounce 34 to 36 on the
    /// golden shot, with a zoom, or 27 to 29 otherwise. After that the move ends.
    /// </summary>
    public override void BounceOnGround() {
        if (inBarrel) {
            myChar.midExplosion();
			receiveHorizontalBoost(GummyStats.barrelHorizontal*0.33f, 0.5f, true);
            myChar.vY *= 1.5f;
        } else {
            if (isLastShoot) {
                myChar.midExplosion();
            }
            myChar.vY *= .5f;
        }
        lastExplosion = true;
        if (isLastShoot) {
			receiveVerticalBoost(GummyStats.barrelVertical, (float)UnityEngine.Random.Range(34, 37), true, true);
            myChar.ZoomTo(0.7f, 0.55f);
        } else {
			receiveVerticalBoost (GummyStats.barrelVertical*0.33f, (float) UnityEngine.Random.Range (27, 30), false, true);
        }

		GameMaster.caller.Call ("UnfreezeBarrelY");
        myChar.QuitSpecial();
    }

    public override void receiveVerticalBoost (float boost, float minBounce=18, bool isBigBoost=false, bool forceBoost=false, float bounceAbsorb=0) {
        // Blocks vertical boosts while in a barrel, unless they are forced after a ground
        // explosion.
        if ((forceBoost && lastExplosion) || !inBarrel) {
            base.receiveVerticalBoost (boost, minBounce, isBigBoost, forceBoost, bounceAbsorb);
        }
    }
	public override void receiveHorizontalBoost (float horizontalBoost, float strugglHelpPercent=0.5f, bool forceBoost=false) {
		// Blocks horizontal boosts while in a barrel, unless they are forced.
		if (forceBoost || !inBarrel) {
			base.receiveHorizontalBoost (horizontalBoost, strugglHelpPercent, forceBoost);
		}
    }

    internal void TouchBarrel(BarrelBonus barrel) {
        // A barrel touched while already inside one is ignored.
        if (inBarrel) {return;}
        priority = 6;

        MissionMaster2.Call("touchBarrel");

		pup.CancelUpdate("updateStop");
		pup.CancelWaitToDo("endMode");
		pup.CancelWaitToDo("increasedGravity");
        pup.CancelUpdate("increasedGravity");
		// The pending slowdown is dropped, so OnFinish will not subtract speed from the previous
		// shot.
		totalSpeedToRemove = remainingSpeedToRemove = 0f;

        // The character takes over the barrel's height, speed, rotation, spin and vertical speed.
        myChar.y = barrel.y;
        myChar.generalSpeed = barrel.vX;
        myChar.transform.rotation = barrel.transform.rotation;
        vR = barrel.vR;
        myChar.vY = barrel.vY;

        inBarrel = true;
        endThisShoot = false;
        myChar.stomping = false;
        nbSuccess++;
        myChar.playAnim("barrel", false);
        barrel.GetComponent<Renderer>().enabled = false;
        barrel.GetComponent<FakeCollider>().enabled = false;
        myBarrel = barrel;

        GameMaster.caller.Call("UnfreezeBarrelY");
        AudioController.Play("BB3_SFX_Barrels_Landing");

        // Golden barrel: a fixed -74 degree aim with no spin or vertical speed, a 70-frame
        // slowdown, and an automatic lastShoot after 17 frames.
        if (barrel.lastBarrel) {
            myChar.playAnim("barrelGold", true);
            slowingSpan = 70;
            isLastShoot = true;
            myChar.transform.rotation = Quaternion.Euler (new Vector3(0f, 0f, -74f));
            vR = 0f;
            myChar.vY = 0f;
            myChar.FocusOnBurrito();
            pup.WaitToDo(lastShoot, 17, "justShot");
        }
    }

    public override void OnLand () {
        BounceOnGround();
    }
    public override void OnDoor() {
		myChar.midExplosion ();
		myChar.activateBoucaneAfterBurn ();
		// Both boosts are forced, so they are not blocked by inBarrel.
		myChar.receiveVerticalBoost (GummyStats.barrelVertical * 0.22f, (float) UnityEngine.Random.Range (22, 25), false, true);
		myChar.receiveHorizontalBoost (GummyStats.barrelHorizontal * 0.33f, 0.5f, true);
        base.OnDoor();
    }
}
