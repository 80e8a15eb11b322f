/*
 * Runs the stomp-chase target. It launches ahead of the main character, lands and drops a
 * PricklyCash, then moves one step closer on each "stompInput" event until "lastStomp" makes it
 * hittable, or a timeout sends it away. OnEndOfScreen moves travelTime off 1, and only then does
 * GetCloserOnMainCharStomp act. The static goingAway flag is shared by all instances and stops
 * both stomp handlers.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class EnemyStompGoal : BasicEnemy
{
    private float targetX = 1200f;
    private float travelTime = 1.3f;
    private float onStompSlowdownNumber;
    private float gummyAccel;

    public static bool goingAway;

	public override void OnInstantiate()
	{
        base.OnInstantiate();

        GameMaster.caller.Listen("stompInput", GetCloserOnMainCharStomp);
        GameMaster.caller.Listen("lastStomp", OnLastStomp);

        gummyAccel = 0f;

        col.enabled = false;
        goingAway = false;

        pup.WaitToDo( (() => { col.enabled = true; }), 7);

        travelTime = 1f;
        targetX = 1200f;

        // Aims 1200 right of the main character's current x. If it lands first, OnCheckHitGround
        // cancels this tween and calls OnEndOfScreen itself.
        pup.Tween("posX", transform.DOMoveX(MainChar.instance.transform.position.x + targetX, 1.3f).SetEase(Ease.OutSine).OnComplete(OnEndOfScreen));
        // Int Random.Range excludes its maximum, so this starts 5 or 6 slower upward than the main
        // character.
        vY = MainChar.instance.vY - UnityEngine.Random.Range(5, 7);
        pup.SetUpdate(OnCheckHitGround, "CheckHitGround");
        invincible = true;

        // If lastStomp has not cleared invincible within 330 ticks, OnFailStompGame sends the
        // target away.
        pup.WaitToDo(OnFailStompGame, 330, "FailStompGame");
        
        playAnim("cactusAirTime", true);
	}

    private void OnEndOfScreen() {
        travelTime = 0.8f;
        // Later approaches take from 0.8 s down toward 0.2 s, so repeated stomps pull it in
        // faster.
        pup.Tween("travelTime", DOTween.To(() => travelTime, (x) => travelTime = x, 0.2f, 1f).SetEase(Ease.OutSine));
        pup.WaitToDo(SpawnCash, UnityEngine.Random.Range(5, 25));
    }

    private void SpawnCash() {
        pup.Tween("posY", transform.DOMoveY(-150f, 0.3f).SetEase(Ease.OutSine).OnComplete(SpawnCash2));
        anim.Stop();
        isGroundEnemy = false;
    }

    private void SpawnCash2() {
        Puppet.instantiate("enemies/PricklyCash", transform.position + new Vector3(0f, 50, -10), null);
        vY = 3f;
        pup.SetUpdate(OnCheckHitGround, "CheckHitGround");
    }

    private void OnLastStomp() {
        if (goingAway) {
            return;
        }
        pup.Tween("posX", transform.DOMoveX(MainChar.instance.transform.position.x, 0.15f).SetEase(Ease.OutSine));
        invincible = false;
        col.enabled = true;
    }

    private void OnFailStompGame() {
        if (invincible) {
            goingAway = true;
            GameMaster.caller.CancelListen("stompInput", GetCloserOnMainCharStomp);
            pup.Tween("posX", transform.DOMoveX(x + 1500, 1.4f).SetEase(Ease.InQuad).OnComplete(() => { pup.Pool(); MissionMaster2.Call("PricklyNotCaught2"); }));
        }
    }

    private void OnPool() {
        goingAway = true;
    }

    private void GetCloserOnMainCharStomp() {
        if (goingAway || travelTime == 1f) {
            return;
        }        
                                
        gummyAccel = 0f;

        // Mathf.Lerp clamps the stomp fraction to 0..1: at 0 the goal is targetX, and at the win
        // count it is the main character's x.
        float endX = Mathf.Lerp(targetX, MainChar.instance.transform.position.x, MainCharStateInfiniteStomp.curNumStomp / MainCharStateInfiniteStomp.numStompToWin);
        pup.Tween("posX", transform.DOMoveX(endX, travelTime).SetEase(Ease.InOutSine));
    }

    public override void update()
	{
		base.update();
        
        // Scales generalSpeed by the frames elapsed at 60 per second. At 30 fps smoothDeltaTime is
        // about 0.033, which doubles the step.
        x += GameHelper.instance.generalSpeed * (Time.smoothDeltaTime/0.016666f) * time.timeScale;
        vX = 1f;
    }

	private void OnCheckHitGround() {
        vY -= 1.23f;

        if (y <= -625) {
            y = -625;
            vY = 0f;
            isGroundEnemy = true;
            playAnim("cactusRun", true);
            pup.CancelUpdate("CheckHitGround");

            // travelTime still at 1 means OnEndOfScreen has not run, so landing ends the launch
            // early.
            if (travelTime == 1f) {
                pup.CancelTween("posX");
                OnEndOfScreen();
            }
        }
    }

    private void OnCheckHitGround2() {
        vY -= 3f;

        if (y <= -625) {
            y = -625;
            vY = 0f;
            isGroundEnemy = true;
            playAnim("cactusRun", true);
            pup.CancelUpdate("CheckHitGround");
        }
    }

    public override void die()
	{
        GameMaster.caller.CancelListen("stompInput", GetCloserOnMainCharStomp);
        GameHelper.instance.shaker.Shock(1f, new Vector2(45f, 45f), 9, 0.1f);
        base.die();
	}

    
}
