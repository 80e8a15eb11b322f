/*
 * Runs the pogo punch-glove special move. OnStart spawns a glove under the character, damps vY and
 * starts per-update collision checks. OnClick punches the glove out, and OnLand or OnLandOnGummy
 * record a bounce. Each of these opens a short window (justClicked, justBounced), and bounceMore
 * fires only while both are open, giving a boost that grows with numSuccess. DecreaseNumBounces
 * counts descents down from numBounces, then checkOnPogoVY picks success or quitting. OnFinish
 * cancels every named timer, pools the glove and applies a fail bounce or Success, guarded by
 * alreadyFinished so the ending runs once.
 */
using System;
using System.Linq;
using GAF.Core;
using GAF.Data;
using GAF;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

public class MainCharStatePogo : MainCharState {
	/// <summary>
	/// Bounces left before checkOnPogoVY starts watching vY. Only descents counted in
	/// DecreaseNumBounces lower it.
	/// </summary>
	int numBounces = 3;
	/// <summary>
	/// Set by OnUpdate once vY &lt; -5 and cleared by DecreaseNumBounces, so a bounce counts only
	/// after a real fall.
	/// </summary>
	bool wasGoingDown = false;
	bool justBounced = false;
	bool justClicked = false;
    /// <summary>
    /// Blocks a second bounceMore until DecreaseNumBounces clears it after a descent.
    /// </summary>
    bool boosted = false;
    int numSuccess = 0;
    bool success = false;
	Transform punchGlove;
	float glovePosOut;
	float glovePosIn;
	bool canClick;
    /// <summary>
    /// Velocity saved when landing on the ground; bounceMore restores it before boosting. Zero
    /// means nothing is saved.
    /// </summary>
    float prevvY;
    float prevvX;
    FakeCollider col;
    bool alreadyFinished;

    public override void OnStart() {
        numSuccess = 0;

        MissionMaster2.Call("startSpecial");
        MissionMaster2.Call("inPuncheus");
        
        AudioController.Play("BB3_SFX_Punch_Activate");

		myChar.playAnim ("pogo", true);
		myChar.inNormalState = false;
		canClick = true;
		punchGlove = Puppet.instantiate ("enemies/PunchGlove").transform;
		punchGlove.parent = myChar.transform;
		punchGlove.localPosition = myChar.transform.FindChild ("AnchorPunchGlove").transform.localPosition;
        col = punchGlove.GetComponent<FakeCollider>();
        col.attachedRigidbody = myChar.transform;
		
		glovePosIn = punchGlove.localPosition.y;
		// Punch target is 70 units below the glove's rest height in local y.
		glovePosOut = punchGlove.localPosition.y - 70f;

		// Keeps part of the incoming vY with a floor: vY 30 gives 19.8, raised to 46; vY 100 gives
		// 66.
		myChar.vY = Mathf.Max(myChar.vY * 0.66f, 46f);
		prevvY = 0;
        prevvX = 0;

        success = false;
		
		// Collision checks run every update under this key; OnFinish clears them by setting null
		// under the same key.
		pup.SetUpdate(updateCol, "updateColForPogo");

        pup.WaitToDo(() =>
        {
            Puppet.instantiate("enemies/02_particles/pogoPartGummy", myChar.transform.position).GetComponent<EnemyVictim>().Start2();
        }, 2);
		alreadyFinished = false;
        base.OnStart();
        // Set after base.OnStart; 70 is the rest value GloveBackIn tweens back to after a punch
        // raises it to 190.
        myChar.groundHeightMod = 70;
        
		// The event is recorded at once, so the tutorial popup and star are scheduled only on the
		// first pogo before the barrel unlock.
		if(!SaveObject.Get<Progress>().isBarrelUnlocked && !GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FirstPogoHit)) {
			GameMaster.playerStats.specialEvents.Add(SpecialEvent.FirstPogoHit);
			pup.WaitToDo(()=>{
				UI.GetPage("pop_tutoPunchGlove").Show();
			}, 15);
			pup.WaitToDo(()=>{
				myChar.GetStar("FirstPogoHit");
			}, 20);
		}
    }

    private void updateCol() {
        col.CheckCollisions();
    }

	public override void OnClick () {
        if (canClick) {
            AudioController.Play("BB3_SFX_Punch_Punch");
            // The glove springs out over 0.4 s and then chains GloveBackIn, while groundHeightMod
            // rises to 190 in parallel; both tweens share the "punchNow" key that OnFinish
            // cancels.
            pup.Tween("punchNow", punchGlove.DOLocalMoveY(glovePosOut, 0.4f, false).SetEase(Ease.OutElastic, 1f).OnComplete(GloveBackIn), DOTween.To(() => myChar.groundHeightMod, x => myChar.groundHeightMod = x, 190, 0.1f));
            justClicked = true;
            canClick = false;
            // The click window closes after 4, and clicking is re-enabled after 30.
            pup.WaitToDo(() => {
                justClicked = false;
            }, 4, "checkIfClickedAndBouncedClick");
            pup.WaitToDo(() => {
                canClick = true;
            }, 30, "canClickPogo");
            OnClickOrBounce();
        }
    }

	void GloveBackIn() {
		pup.Tween("punchNow", punchGlove.DOLocalMoveY(glovePosIn, 0.1f, false).SetEase(Ease.InSine), DOTween.To(() => myChar.groundHeightMod, x => myChar.groundHeightMod = x, 70, 0.2f));
	}
	
	/// <summary>
	/// If a bounce is already open the boost fires now; otherwise a limited update polls for 4
	/// calls in case the bounce arrives inside the window.
	/// </summary>
	void OnClickOrBounce() {
        if(checkIfClickedAndBounced()) {
            bounceMore();
        } else {
            pup.SetLimitedUpdate(checkIfClickedAndBouncedUpdate,"checkClickBounce",4);
        }
	}

    void checkIfClickedAndBouncedUpdate() {
        if (checkIfClickedAndBounced()) {
            bounceMore();
        }
    }

    /// <summary>
    /// Vertical boost is pogoVertical*(0.75+0.15*numSuccess), so 0.75x at the first success and
    /// 1.05x at the third. Horizontal is pogoHorizontal*(0.9+0.1*numSuccess)*0.33, which is 0.297x
    /// at the first.
    /// </summary>
    void bounceMore() {
        if(boosted) {
            return;
        }
        // Schedules a countdown step; it only counts if the character was falling.
        pup.WaitToDo(DecreaseNumBounces, 1, "decreaseNumBounce");
        // Undoes the small ground bounce from BounceOnSomething by restoring the saved pre-landing
        // velocity.
        if (prevvY != 0) {
            myChar.vY = prevvY;
            myChar.generalSpeed = prevvX;
            prevvY = prevvX = 0;
        }
        float boost = GummyStats.pogoVertical * (0.75f + numSuccess * 0.15f);
        receiveVerticalBoost(boost, UnityEngine.Random.Range(34, 37), true, true);
        myChar.ZoomTo(0.9f, 0.55f, 1.2f, Ease.OutQuad);
        var horibost = GummyStats.pogoHorizontal * (0.9f + numSuccess * 0.1f) * 0.33f;
        boosted = true;

        MissionMaster2.Call("puncheusPilotHit");
        if (myChar.y > -100) {
            MissionMaster2.Call("puncheusPilotHitHigh");
        }

        numSuccess++;
        // Clearing the bounce flag and stopping the poll keeps one click-and-bounce pair from
        // triggering twice.
        justBounced = false;
        receiveHorizontalBoost(horibost, 0.75f);
        myChar.midExplosion();
        pup.SetLimitedUpdate(null, "checkClickBounce", 0);
        myChar.EndBounce();
    }

    bool checkIfClickedAndBounced() {
        return justClicked && justBounced;
    }
    public override void OnLand () {
        BounceOnSomething(true);
    }
    
    void DecreaseNumBounces() {
        if(alreadyFinished) {
            return;
        }
        // When numBounces reaches 0, vY is watched every update. Clearing boosted lets the next
        // bounceMore through.
        if (wasGoingDown) {
            wasGoingDown = false;
            if (--numBounces <= 0) {
                pup.SetUpdate(checkOnPogoVY, "onCheckOnPogoVY");
            }
            boosted = false;
        }
        prevvY = prevvX = 0;
    }

    /// <summary>
    /// With three or more successes, it waits for the apex (vY &lt;= 4), cancels itself and plays
    /// success after a delay. With fewer, it quits once falling at vY &lt;= -12.
    /// </summary>
    private void checkOnPogoVY() {
        if (numSuccess >= 3) {
            if (myChar.vY <= 4) {
                pup.CancelUpdate("onCheckOnPogoVY");
                success = true;
                MainChar.instance.FocusOnBurrito(1, 0.2f);
                pup.WaitToDo(() => {
                    myChar.bigExplosion();
                    Success();
                }, 17, "success2");
            }
        } else {
            if (myChar.vY <= -12) {
                myChar.midExplosion();
                myChar.QuitSpecial();
            }
        }
    }

    public override void Success() {
        base.Success();

        MissionMaster2.Call("puncheusPilotSuccess");
        
        receiveVerticalBoost(GummyStats.pogoVertical * 0.66f, UnityEngine.Random.Range(22, 25), false, true);
        receiveHorizontalBoost(GummyStats.pogoHorizontal * 0.33f, 0.5f, true);
        
		GameHelper.instance.spawnParticles(myChar, "enemies/02_particles/PogoPartExplode", -15, -75, 0, 0);
        // Set before QuitSpecial so that OnFinish, if it runs afterwards, returns before calling
        // Success again.
        alreadyFinished = true;
		myChar.QuitSpecial();
        myChar.UnFocusOnBurrito(0.8f, 0.55f, 1.2f);
		myChar.activateBoucaneAfterBurn();
	}
	
	public override void OnLandOnGummy (BasicEnemy enem){
		// A gummy landing is ignored while a bounce window is already open.
		if(!justBounced) {
            BounceOnSomething(false);
        }
	}

    /// <summary>
    /// Every bounce opens the bounce window. Ground bounces also save velocity, apply small forced
    /// boosts and schedule a countdown step after 5.
    /// </summary>
    void BounceOnSomething(bool isGround = true) {
        myChar.stopVerticalFor(-1);
        justBounced = true;
        OnClickOrBounce();
        if (isGround) {
            AudioController.Play("groundImpact");
            prevvY = myChar.vY;
            prevvX = myChar.generalSpeed;
            receiveHorizontalBoost(GummyStats.pogoHorizontal * 0.1f, 0.5f);
            receiveVerticalBoost(GummyStats.pogoVertical * 0.25f, UnityEngine.Random.Range(26, 30), false, true);
            pup.WaitToDo(DecreaseNumBounces, 5, "decreaseNumBounce");
        }
        pup.WaitToDo(() => {
            justBounced = false;
        }, 4, "checkIfClickedAndBouncedBounce");
    }

    public override void OnUpdate () {
		// Adds 0.5 of extra downward pull per update on top of the normal gravity.
		myChar.updateGravity ();
		myChar.vY -= 0.5f;
		if (myChar.vY < -5) {
			wasGoingDown = true;
		}
	}
	
	public override void BounceOnGround(){
		myChar.CalculateReboundOnGround ();
        receiveHorizontalBoost(GummyStats.pogoHorizontal);
	}

    public override void OnFinish () {
        MissionMaster2.Call("specialFinished");
        MissionMaster2.Call("outPuncheus");
        // Ending mid-boost cuts vY by a quarter.
        if (boosted) {
            boosted = false;
            myChar.vY *= 0.75f;
        }
        pup.CancelWaitToDo("checkIfClickedAndBouncedBounce");
        pup.CancelWaitToDo("decreaseNumBounce");
        pup.CancelWaitToDo("bounceLittleMore");
        pup.CancelUpdate("onCheckOnPogoVY");
        pup.CancelTween("punchNow");
        pup.CancelWaitToDo("success2");
        pup.CancelWaitToDo("decreaseNumBounce");
        pup.SetUpdate(null, "updateColForPogo");
        punchGlove.GetComponent<Puppet>().Pool();
        myChar.groundHeightMod = 0;
        base.OnFinish();
        StopControlFor(10);
        // Timers and the glove are cleaned up on every call, but the outcome below applies only
        // once.
        if(alreadyFinished) {
            return;
        }
        alreadyFinished = true;
        if (!success) {
            AudioController.Play("groundImpact");
            receiveVerticalBoost(GummyStats.pogoVertical * 0.22f, UnityEngine.Random.Range(7, 10), false, true);
			GameHelper.instance.spawnParticles(myChar, "enemies/02_particles/PogoPartFail",0,-75, -20, 5);
        } else {
            Success();
        }
    }
    
	public override void receiveHorizontalBoost (float horizontalBoost, float strugglHelpPercent = 0.5f, bool forceBoost = false)
	{
		// Zero or negative horizontal boosts are dropped.
		if (horizontalBoost > 0) {
			base.receiveHorizontalBoost(horizontalBoost, strugglHelpPercent, forceBoost);
		}
	}
	
	public override void receiveVerticalBoost (float boost, float minBounce = 18, bool isBigBoost = false, bool forceBoost = false, float bounceAbsorb =0)
	{
		// Vertical boosts apply only while rising unless forced.
		if (myChar.vY > 0 || forceBoost) {
			base.receiveVerticalBoost(boost, minBounce, isBigBoost, forceBoost, bounceAbsorb);
		}
	}
    
	public override bool IsAnimOk(string anim) {
		return anim == "pogo";
	}
    
	public override void OnDoor() {
		myChar.midExplosion();
		myChar.activateBoucaneAfterBurn();
        // Calls myChar's boost methods directly, so this class's positive-only and rising-only
        // filters don't apply.
        myChar.receiveVerticalBoost(GummyStats.pogoVertical * 0.33f, UnityEngine.Random.Range(22, 25), false, true);
        myChar.receiveHorizontalBoost(GummyStats.pogoHorizontal * 0.33f, 0.5f, true);
        base.OnDoor();
	}
}
