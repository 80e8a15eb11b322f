/*
 * Runs a special mode in which the character bounces on a balloon until the goal is stomped enough
 * or a timer ends. OnStart enlarges the collider, raises the ground offset and attaches an
 * inflated balloon sprite. It also spawns the stomp goal one tick later and schedules the named
 * "quitSpecial" exit after a wait of 370. Clicks squash the balloon, landings bounce and spring it
 * back, and OnStomp counts hits toward numStompToWin. Success swaps in a deflating balloon and
 * retimes "quitSpecial" from saved progress, and OnUpdate then drives the spin and lift of the
 * balloon and character. OnFinish undoes the flags, pools the balloons, cancels the named timers
 * and the listener, and launches the character harder if Success ran.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class MainCharStateInfiniteStomp : MainCharState
{
    /// <summary>
    /// Static, so every instance shares one count; OnStart resets it to 0 and OnStomp adds 1 per
    /// hit.
    /// </summary>
    public static float curNumStomp;
    /// <summary>
    /// Also divides the per-stomp push in LandStomp, so 25 stomps each adding H/25 × 0.33 sum to
    /// 0.33 × hotPepperHorizontal.
    /// </summary>
    public static float numStompToWin = 25f;

    /// <summary>
    /// Set by Success; it blocks a second Success and stops OnLand from restoring the ground
    /// offset.
    /// </summary>
    bool midAnim = false;
    bool lastStomp = false;
    float rot = 0;
    /// <summary>
    /// Updates left before Spprrrrrrrrt gives the deflating balloon a new random spin kick.
    /// </summary>
    int cooldownChangeRot = 0;
    Transform balloonDeflate;
    Transform balloonFlated;
    tk2dSprite balloon;
    Vector3 balloonScaleIn;
    Vector3 balloonScaleOut;
    bool succeeded = false;
    /// <summary>
    /// Angular speed of the character after Success; vRot is the angular speed of the deflating
    /// balloon.
    /// </summary>
    float vR = 0;
    float vRot = 0;
    FakeCollider balloonCol;
    AudioObject aud;
    /// <summary>
    /// Lets the delayed "inPricklyPair2" call be scheduled on one landing only; nothing in this
    /// class sets it back to false.
    /// </summary>
    bool wasIn = false;
    public override void OnStart()
    {
        base.OnStart();

        MissionMaster2.Call("inPricklyPair");

        MissionMaster2.Call("startSpecial");
      

        AudioController.Play("BB3_SFX_Cactus_Activate");

        vRot = vR = 0;

        myChar.maybeTooMuchCurrency = true;
        // Escaping the goal ends the mode early; OnFinish removes this listener.
        GameMaster.caller.Listen("GummyStompGoalEscaped", OnGummyStompGoalEscaped);

        curNumStomp = 0;

        // Raised offset for bouncing; OnClick drops it to 40 and OnLand schedules the return to
        // 75.
        myChar.groundHeightMod = 75;
        myChar.col.radius = 80;
        myChar.inNormalState = false;
        myChar.infiniteStomp = true;

        myChar.playAnim("boot", true);


        // Named so that Success and OnUpdate can fetch and retime this wait and OnFinish can
        // cancel it.
        pup.WaitToDo(Finish, 370, "quitSpecial");

        myChar.vY = 30;

        myChar.stopVerticalFor(1);

        balloonFlated = Puppet.instantiate("enemies/BalloonFlated").transform;
        balloon = balloonFlated.GetComponent<tk2dSprite>();
        balloonScaleIn = new Vector3(1.3f, 0.7f, 1);
        balloonScaleOut = new Vector3(1, 1, 1);
        balloonFlated.parent = myChar.transform;
        succeeded = false;
        // Needs a child named "AnchorBalloonFlated" on the character; the balloon is parented so
        // it moves with it.
        balloonFlated.localPosition = myChar.transform.FindChild("AnchorBalloonFlated").transform.localPosition;

        // The goal goes 100 right, 50 up and 6 nearer on z, and its parent is cleared so it stays
        // put in the world.
        pup.WaitToDo(() =>
        {
            Puppet.instantiate("enemies/StompsGoal", new Vector3(myChar.x + 100, myChar.y + 50, myChar.z - 6)).transform.parent = null;
        }, 1, "InstanciateBanana");

        // The event is added before the delayed popup and star, so a later run cannot schedule
        // them again.
        if (!SaveObject.Get<Progress>().isDrillUnlocked && !GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FirstCactusHit))
        {
            GameMaster.playerStats.specialEvents.Add(SpecialEvent.FirstCactusHit);
            pup.WaitToDo(() =>
            {
                UI.GetPage("pop_tutoCactus", true).Show();
            }, 15);

            pup.WaitToDo(() => { myChar.GetStar("FirstCactusHit"); }, 20);
        }
    }

    void Finish()
    {
        myChar.QuitSpecial();
    }

    void OnGummyStompGoalEscaped()
    {
        myChar.QuitSpecial();
    }

    public override void OnClick()
    {
        base.OnClick();

        if (myChar.stomping)
        {
            // Squashes the balloon to (1.3, 0.7) over 0.05 s and lowers the ground offset so the
            // stomp reaches down further.
            pup.Tween("punchJump", DOTweenExtensions.DOSpriteScale(balloon, balloonScaleIn, 50 / 1000.0f).SetEase(Ease.OutSine));
            myChar.groundHeightMod = 40;
        }
    }

    public override void OnFinish()
    {
        base.OnFinish();
        MissionMaster2.Call("outPricklyPair");
        MissionMaster2.Call("specialFinished");

        // Undoes the −200 collider shift made in Success.
        myChar.col.offset.x = 0;

        myChar.UnFocusOnBurrito(1, 0.1f);

        if (aud != null)
        {
            aud.Stop();
            aud = null;
        }

        // After a Success the character leaves with the full vertical pepper boost, a minimum
        // bounce of 34–36 and a third of the horizontal boost. Otherwise it gets 15 % vertical
        // with a bounce of 10–12. Both are forced, so they pass this class's own boost filters.
        if (succeeded)
        {
            AudioController.Play("BB3_SFX_Cactus_Deflate");
            receiveVerticalBoost(GummyStats.hotPepperVertical, UnityEngine.Random.Range(34, 37), true, true);
            receiveHorizontalBoost(GummyStats.hotPepperHorizontal * 0.33f, 0.33f, true);
            // Stops the per-frame mover before pooling the deflating balloon, so nothing keeps
            // moving the pooled object.
            pup.CancelUpdate("updateBalloon");
            balloonDeflate.GetComponent<Puppet>().Pool();
        }
        else
        {
            receiveVerticalBoost(GummyStats.hotPepperVertical * 0.15f, UnityEngine.Random.Range(10, 13), false, true);
        }

        // Success may already have pooled it and set it to null.
        if (balloonFlated != null)
        {
            balloonFlated.GetComponent<Pooled>().Pool();
            balloonFlated = null;
        }

        if (succeeded)
        {
            myChar.Kickback(0, 0.1f, 0, 0.9f, Ease.OutCubic, Ease.InOutQuad);
        }

        GameHelper.instance.spawnParticles(myChar, "enemies/02_particles/HotPepperBalloonPart", 0, 0, -10, 10);

        GameMaster.caller.CancelListen("GummyStompGoalEscaped", OnGummyStompGoalEscaped);
        // Cancelled here as well because the mode can end without this wait, for example through
        // the escape event.
        pup.CancelWaitToDo("quitSpecial");


        // The remaining lines restore flags, rotation and slide state set by OnStart and Success.
        StopControlFor(15);
        pup.CancelWaitToDo("putGroundHeightBack");
        pup.CancelWaitToDo("decreasePriority");
        pup.CancelWaitToDo("sound2");
        myChar.infiniteStomp = false;
        pup.CancelTween("slipAnim");
        myChar.transform.rotation = new Quaternion();
        GameHelper.instance.sliding = false;
        myChar.maybeTooMuchCurrency = false;
    }

    public override void receiveHorizontalBoost(float horizontalBoost, float strugglHelpPercent = 0.5f, bool forceBoost = false)
    {
        // Boosts of 5 or less are dropped unless forced.
        if (horizontalBoost > 5 || forceBoost == true)
            base.receiveHorizontalBoost(horizontalBoost, strugglHelpPercent, forceBoost);
    }

    public override void Success()
    {
        if (midAnim)
            return;


        MissionMaster2.Call("pricklyPairSuccess");
        
        myChar.infiniteStomp = false;
        // Static flag; with it false, OnLand returns right after the stomp cooldown.
        MainCharState.canControl = false;
        midAnim = true;
        myChar.transform.rotation = Quaternion.Euler(0, 0, -10);

        if (balloonFlated)
        {
            balloonFlated.GetComponent<Pooled>().Pool();
            balloonFlated = null;
        }
        Puppet.instantiate("enemies/99_misc/BigSmackExplosion", myChar.transform.position + new Vector3(0, 0, -10));
        GameHelper.instance.shaker.Shock(0.3f, new Vector2(25, 25), 16);

        balloonDeflate = Puppet.instantiate("enemies/BalloonDeflate").transform;
        balloonDeflate.parent = myChar.transform.parent;
        // Placed 0.1 farther in z than the anchor so it draws behind the character.
        balloonDeflate.position = myChar.transform.FindChild("AnchorBalloonFlated").position + new Vector3(0, 0, 0.1f);
        balloonCol = balloonDeflate.GetComponent<FakeCollider>();
        balloonCol.attachedRigidbody = myChar.transform;

        myChar.playAnim("bootDeflate", true);

        pup.CancelWaitToDo("putGroundHeightBack");

        myChar.groundHeightMod = 0;
        myChar.col.radius = myChar.originalRadius;

        succeeded = true;

        aud = AudioController.Play("BB3_SFX_Cactus_Reward_Blast_begin");

        // Keeps the deflating balloon at the character's position, 0.1 back, each update until
        // OnFinish cancels it.
        pup.SetUpdate(() => {
            balloonDeflate.position = myChar.transform.position + new Vector3(0, 0, 0.1f);
        }, "updateBalloon", order:-10000);

        pup.WaitToDo(()=> { myChar.UnFocusOnBurrito(1, 0.1f); }, 15,"unfocus");

        ((PuppetAction)pup.GetWaitToDo("quitSpecial")).time = 85 + (float)18*(int)SaveObject.Get<Progress>().hotPepper;

        // The line above resets the "quitSpecial" wait to 85 + 18 × hotPepper level; at level 2
        // that is 121, and this schedules sound2 at 121 − 105 = 16.
        pup.WaitToDo(sound2, (int)((PuppetAction)pup.GetWaitToDo("quitSpecial")).time - 105, "sound2");

        GameHelper.instance.sliding = true;

        vR = vRot = 0;
        myChar.vY = 0;
        // Holds vertical speed at 0 for a limited run of 10 so the kickback starts level.
        pup.SetLimitedUpdate(() =>
        {
            myChar.vY = 0;
        }, "updateNull", 10, order: 100000);
        myChar.Kickback(-200, 0, 100, 0.9f, Ease.OutCubic, Ease.InOutQuad);

        // Moves the collider 200 to the left to match the −200 kickback.
        myChar.col.offset.x = -200;

        myChar.receiveHorizontalBoost(GummyStats.hotPepperHorizontal * 0.33f, 0.33f, true);

        base.Success();
    }

    void sound2()
    {
        // Crossfades from the start loop to the end loop over 0.15 s.
        if (aud)
            aud.FadeOut(0.15f);
        aud = AudioController.Play("BB3_SFX_Cactus_Reward_Blast_end");
        aud.FadeIn(0.15f);
    }

    public override bool IsAnimOk(string anim)
    {
        return anim == "boot";
    }

    public override void BounceOnGround()
    {
        // Rebound comes from an integer 18–21, since the int overload of Random.Range excludes its
        // maximum.
        myChar.vY = myChar.calcFinalRebound(UnityEngine.Random.Range(18, 22));
    }

    public override void receiveVerticalBoost(float boost, float minBounce = 18, bool isBigBoost = false, bool forceBoost = false, float bounceAbsorb = 0)
    {
        // Only forced vertical boosts reach the base class; all others are ignored in this mode.
        if (forceBoost == true)
        {
            base.receiveVerticalBoost(boost, minBounce, isBigBoost, forceBoost, bounceAbsorb);
        }
    }

    /// <summary>
    /// Landing on an enemy does nothing in this state.
    /// </summary>
    public override void OnLandOnGummy(BasicEnemy enem)
    {
    }


    public override void OnLand() {
        // The stomp cooldown is set before the control check, so it still applies after Success
        // turns control off.
        myChar.StompCooldown(3);
        if (!canControl) return;
        // The bounce is skipped only when the character is stomping on both this landing and the
        // previous one.
        if (!myChar.stomping || !myChar.wasStomping)
            BounceOnGround();

        if (!wasIn)
        {
            wasIn = true;
            pup.WaitToDo(() =>
            {
                MissionMaster2.Call("inPricklyPair2");
            }, 20);
        }
        base.OnLand();
        myChar.StompExplosion();
        GameHelper.instance.shaker.Shock(0.2f, new Vector2(40, 30), 18);
        // Snaps the balloon to its squashed scale, then springs it back to (1,1,1) over 1 s with
        // an elastic ease.
        balloon.scale = balloonScaleIn;
        pup.Tween("punchJump", DOTweenExtensions.DOSpriteScale(balloon, balloonScaleOut, 1000 / 1000.0f).SetEase(Ease.OutElastic));
        // After Success the ground offset stays at 0, so it is not put back to 75.
        if (!midAnim)
            pup.WaitToDo(() =>
            {
                myChar.groundHeightMod = 75;
            }, 3, "putGroundHeightBack");

    }

    public override void LandStomp()
    {
        base.LandStomp();
        AudioController.Play("cactusBounce");
        GameMaster.caller.Call("stompInput");
        myChar.receiveHorizontalBoost(GummyStats.hotPepperHorizontal / numStompToWin * 0.33f, 0.25f, true);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (succeeded)
            Spprrrrrrrrt();

        // One-shot: once the last stomp has sent the character below −250 and the goal is not
        // leaving, the exit gets 30 more and the camera focuses.
        if (lastStomp && myChar.y < -250 && !EnemyStompGoal.goingAway)
        {
            ((PuppetAction)pup.GetWaitToDo("quitSpecial")).time += 30;
            myChar.FocusOnBurrito(1.4f, 0.2f);
            GameMaster.caller.Call("lastStomp");
            lastStomp = false;
        }

    }

    void Spprrrrrrrrt()
    {
        // Speeds the character up each update while the balloon deflates, scaled by the time
        // scale.
        myChar.generalSpeed += GummyStats.hotPepperHorizontal * 0.002f*myChar.time.timeScale;
        // Post-decrement; a new kick comes every 2–6 updates, damping the old spin to 45 % and
        // adding a random −6 to 4.5.
        if (cooldownChangeRot-- <= 0)
        {
            vRot *= 0.45f;
            vRot += UnityEngine.Random.Range(-6f, 4.5f) * myChar.time.timeScale;
            cooldownChangeRot = UnityEngine.Random.Range(2, 7);
        }
        vRot *= 0.96f;
        balloonDeflate.Rotate(new Vector3(0, 0, vRot * myChar.time.timeScale));
        // Euler z comes back in 0–360, so it is mapped to −180..180; 350 becomes −10.
        float zRot = balloonDeflate.rotation.eulerAngles.z;
        if (zRot > 180)
            zRot -= 360;
        // Past ±18 degrees the spin is damped and pushed back, which acts as a soft spring.
        if (zRot > 18)
        {
            vRot *= 0.9f;
            vRot--;
        }
        else if (zRot < -18)
        {
            vRot *= 0.9f;
            vRot++;
        }


        // Keeps the deflating balloon from sinking below the floor.
        if (balloonDeflate.position.y < myChar.floorY)
        {
            Vector3 pos = balloonDeflate.position;
            pos.y = myChar.floorY;
            balloonDeflate.position = pos;
        }

        Vector2 relBalloonPos = balloonDeflate.position - myChar.transform.position;
        relBalloonPos += new Vector2(0, 30);


        {
            // The balloon's tilt (its right vector's y) lifts or drops the character, a constant
            // +2 lifts it, and 0.94 damps it. With a level balloon at time scale 1, vY settles
            // near 1.88 / 0.06 ≈ 31.3.
            myChar.vY += balloonDeflate.transform.right.y * myChar.time.timeScale * myChar.time.timeScale * 14;
            myChar.vY += 2;
            myChar.vY *= 0.94f;

            // When the character is on the floor and moving down, vertical speed stops, the tilt
            // eases 10 % toward 0 and the balloon spin gets +1.
            if (myChar.y <= myChar.floorY && myChar.vY < 0)
            {
                myChar.vY = 0;

                zRot = myChar.transform.rotation.eulerAngles.z;
                if (zRot > 180)
                    zRot -= 360;
                vRot++;
                myChar.transform.rotation = Quaternion.Euler(0,0,Mathf.Lerp(zRot, 0, 0.1f));
            }
            // The character's spin follows its vertical speed with 0.95 damping.
            vR += myChar.vY * myChar.time.timeScale * 0.055f;
            vR *= 0.95f;
            myChar.transform.Rotate(0, 0, vR * myChar.time.timeScale);
            zRot = myChar.transform.rotation.eulerAngles.z;
            if (zRot > 180)
                zRot -= 360;
            // Past ±20 degrees the spin is damped and pushed back by 2.
            if (zRot > 20)
            {
                vR *= 0.9f;
                vR -= 2;
            }

            if (zRot < -20)
            {
                vR *= 0.9f;
                vR += 2;
            }

            // Scaling the angle by 0.8 each update pulls the tilt back toward level.
            myChar.transform.rotation = Quaternion.Euler(0, 0, zRot*0.8f);

        }

        balloonCol.CheckCollisions();
    }

    /// <summary>
    /// Rotates a 2D vector counterclockwise by the given angle in degrees; (1,0) by 90 gives about
    /// (0,1).
    /// </summary>
    Vector2 RotateVector(Vector2 v, float angle)
    {
        float newX;
        float newY;
        float radAngle;

        float mySin;
        float myCos;

        radAngle = angle * Mathf.Deg2Rad;
        mySin = Mathf.Sin(radAngle);
        myCos = Mathf.Cos(radAngle);
        newX = (myCos * v.x) - (mySin * v.y);
        newY = (mySin * v.x) + (myCos * v.y);

        v.x = newX;
        v.y = newY;
        return v;
    }

    /// <summary>
    /// Tilts toward −20 degrees when rising and +20 when falling, using |vY|/200 as the blend. A vY
    /// of 100 moves it halfway, and Mathf.Lerp clamps the blend at 1 from 200 up. Angles above 300
    /// are unwrapped to negative first.
    /// </summary>
    void rotateUpdate()
    {
        float targetRot = 20;
        if (myChar.vY > 0)
            targetRot = -20;

        float oldRot = myChar.transform.rotation.eulerAngles.z;
        if (oldRot > 300)
            oldRot -= 360;

        float newRot = Mathf.Lerp(oldRot, targetRot, Mathf.Abs(myChar.vY / 200));

        myChar.transform.rotation = Quaternion.Euler(new Vector3(0, 0, newRot));
    }

    internal void OnStomp()
    {
        // The check is for exact equality, so lastStomp is set only on the hit that reaches the
        // target.
        if((curNumStomp+=1) == numStompToWin)
        {
            lastStomp = true;
        }
    }

    public override void OnDoor()
    {
        // Doors give a forced third of both pepper boosts, with a minimum bounce of 22–24.
        myChar.receiveVerticalBoost(GummyStats.hotPepperVertical * 0.33f, UnityEngine.Random.Range(22, 25), false, true);
        myChar.receiveHorizontalBoost(GummyStats.hotPepperHorizontal * 0.33f, 0.5f, true);
        base.OnDoor();
    }
}
