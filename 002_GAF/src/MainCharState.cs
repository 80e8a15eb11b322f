/*
 * Holds the behaviour shared by every main-character state, and subclasses override its hooks.
 * Creating any state first finishes the state stored in the static lastState. It may then lock
 * input for a few frames and send mission events, and it records itself as lastState before
 * running OnStart. OnStart resets the character and registers this state's OnUpdate and E-button
 * handler on the static pup. Because myChar and pup are static and used in the constructor, both
 * must be assigned before any state is created.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class MainCharState {
    /// <summary>
    /// Backing store for canControl, shared by all states. StopControlFor clears it and schedules
    /// it to be set back to true.
    /// </summary>
    public static bool _canControl;
    
    public static MainChar myChar;
    public static Puppet pup;
    
    /// <summary>
    /// The active state. The constructor calls its OnFinish before replacing it, so the old state's
    /// cleanup runs before the new state's OnStart.
    /// </summary>
    public static MainCharState lastState;
    /// <summary>
    /// Stays -1 in this class; the barrel state raises it to 1 or 6.
    /// </summary>
    public int priority = -1;
    
    public MainCharState () {

        if (lastState != null) { lastState.OnFinish(); }

        // Leaving the infinite-stomp state locks input for 35 frames, and leaving the flappy state
        // locks it for 22.
        if (lastState is MainCharStateInfiniteStomp) { StopControlFor(35); }
        if (lastState is MainCharStateFlappy) { StopControlFor(22); }
        // Every state except the normal and firework states counts as special for missions.
        if (!(this is MainCharStateNormal || this is MainCharStateFirework)) { MissionMaster2.Call("inSpecial"); MissionMaster2.Call("inSpecialBegin"); }
        lastState = this;
        // Runs from the base constructor, so subclass field initializers have already run but
        // subclass constructor bodies have not.
        OnStart();
    }

    public static bool canControl {
        get{ return _canControl; }
        set{ _canControl = value; }
    }

    public virtual bool IsAnimOk (string anim) {
        return true;
    }

    public virtual void OnUpdate () {
        myChar.forcesUpdate();
	}

    public virtual void OnLand () {
        myChar.OnLand();
	}
    
    /// <summary>
    /// The E press is routed through here, so canControl gates every state's OnClick.
    /// </summary>
    void OnClickInside () { if(canControl) OnClick(); }
    public virtual void OnClick () {
        myChar.TryToStompOnInput();
    }
    
    public virtual void OnLandOnGummy (BasicEnemy enem) {
		// The enemy is stomped if the character is already stomping, or if it is fall-stomping
		// while in the normal state or onto a ground enemy; every other landing takes the else
		// branch.
		if (myChar.stomping || (myChar.fallStomping && (myChar.inNormalState || enem.isGroundEnemy) ) ) {
			myChar.hurted = false;
            myChar.StompOnEnemy(enem);
            myChar.stopVerticalFor(-1);
        } else {
            // A landing faster than 5 units downward holds vertical motion for 3 and puts stomping
            // on a cooldown of 2.
            if (myChar.vY < -5) { myChar.stopVerticalFor(3); myChar.StompCooldown(2); }
			myChar.switchedAttack = false;

			if (myChar.hurted == true) {
				myChar.transform.rotation = Quaternion.Euler(Vector3.zero);
				myChar.currentAttack = myChar.GetNewAtt();
				myChar.hurted = false;
			}
			
			// A zero attack is replaced before the animation name is built; for example, attack 2
			// plays "att2Impact".
			if(myChar.currentAttack == 0) { myChar.currentAttack = myChar.GetNewAtt(); }
			
			if (!myChar.inDoorMode && myChar.inNormalState && !myChar.isDead) { myChar.playAnim("att"+myChar.currentAttack+"Impact",false); }
		}
    }

    public virtual void OnStart() {
        pup.WaitToDo(()=>{myChar.transform.rotation = Quaternion.Euler(Vector3.zero);}, 1, "setRotationZeroOnNewMainCharState");
		myChar.stomping = false;
        myChar.col.radius = myChar.originalRadius;
        
        myChar.attackedSomeone = false;
		myChar.groundHeightMod = 0;
		myChar.myColl.offset = Vector2.zero;
        
        pup.SetUpdate(OnUpdate, "currentUpdate");
        pup.CancelWaitToDo("prevVY");
        pup.CancelWaitToDo("showPineRockets");
        pup.RegisterControl(InputPhase.Press, ControllerButton.E, OnClickInside, "click");
        if (myChar.isPollo) { pup.RegisterControl(InputPhase.Unpress, ControllerButton.E, myChar.Unclick, "unclick"); }
        if (myChar.shadow) { myChar.shadow.updateScale(myChar.shadowScale); }
    }

    public virtual void OnFinish() {
        GameMaster.caller.Call("FinishMainState");
    }

	public virtual void OnCollideWithEnemy (BasicEnemy enem, string colIdentity, bool victimProxy=false) {
		myChar.AttackEnemy (enem, colIdentity, victimProxy);
	}
	
	public virtual void BounceOnGround () {
		myChar.BounceOnGround();
	}

    /// <summary>
    /// If vY is below 2, vY is replaced by the rebound value. Otherwise vY becomes at least
    /// minBounce + bounceLvlNorm*12, and a boost that is not big is cut to a third. Example: vY 10,
    /// minBounce 18, bounceLvlNorm 0.5 gives 24; a boost of 30 becomes 9.9, and about 8.9 to 10.9
    /// is then added.
    /// </summary>
    public virtual void receiveVerticalBoost (float boost, float minBounce=18, bool isBigBoost=false, bool forceBoost=false, float bounceAbsorb=0) {
		if (isBigBoost) { StopControlFor(10); }
		if(myChar.vY < 2) {
			myChar.vY = myChar.calcFinalRebound(minBounce, bounceAbsorb);
		} else {
			myChar.vY = Mathf.Max(myChar.vY, minBounce + myChar.bounceLvlNorm * 12f);
			if (!isBigBoost) { boost *= 0.33f; }
		}
        myChar.vY += boost * UnityEngine.Random.Range(0.9f, 1.1f);
		myChar.EndBounce ();
	}

	public virtual void receiveHorizontalBoost (float horizontalBoost, float strugglHelpPercent=0.5f, bool forceBoost=false) {
		if (horizontalBoost < 0) {
            float spdBonus = 0f;
            spdBonus = myChar.calcSpeedBonusBasedOnStrugglSpd(horizontalBoost + myChar.speedAdd, GameHelper.targetHelpSpdBoost, myChar.generalSpeed, 0.5f);
            // Positive bonuses on a negative boost are reduced to 1%.
            if (spdBonus > 0) { spdBonus *= 0.01f; }
            myChar.generalSpeed += spdBonus;
        } else {
            float spdBonus = 0f;
            spdBonus = myChar.calcSpeedBonusBasedOnStrugglSpd(horizontalBoost, GameHelper.targetHelpSpdBoost, myChar.generalSpeed, strugglHelpPercent);
            spdBonus = horizontalBoost;
            myChar.generalSpeed += spdBonus;
        }
	}

    public virtual void LandStomp () {
    }

    /// <summary>
    /// Input is restored by a WaitToDo keyed "cannotControl" that runs in the Update phase after
    /// the given number of frames.
    /// </summary>
    public void StopControlFor(int frames) {
        canControl = false;
        pup.WaitToDo(()=>{canControl=true;}, frames, "cannotControl", UpdatePhase.Update);
    }

    public virtual void Success() {

    }

    /// <summary>
    /// Negative heights count as 0. Zoom is 1 at height 0 and drops by 0.25 per 3000 of height:
    /// 1500 gives 0.875 and 3000 gives 0.75. Nothing caps it, so 12000 gives 0.
    /// </summary>
    internal float GetZoomFromHeight(float heightForCam)
    {
        float height = Mathf.Max(heightForCam, 0f);
        float zoom = height / 3000f;
        return 1f - (zoom*0.25f);
    }

    public virtual void OnDoor () {}
}
