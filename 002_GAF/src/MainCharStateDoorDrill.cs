/*
 * Runs the door-drill dash. It starts with an upward kick and a speed of 50, which a tween eases
 * to 20 over 2 with OutQuint and then quits the special. Holding E adds 2 to vY each frame while
 * OnUpdate damps vY by 10%, and passing through a door quits early.
 */
using UnityEngine;
using DG.Tweening;

public class MainCharStateDoorDrill : MainCharState {

    public MainCharStateDoorDrill () {
    }

    public override void OnStart() {
        base.OnStart();
        myChar.vY = 20;
		myChar.y += 5f;
        myChar.generalSpeed = 50;
        pup.Tween("drillBoost", DOTween.To(()=>myChar.generalSpeed, x=>myChar.generalSpeed=x, 20, 2).SetEase(Ease.OutQuint).OnComplete(myChar.QuitSpecial));
        pup.RegisterControl(InputPhase.Stay, ControllerButton.E, GoDown, "click");
        pup.Listen("ThroughDoor", myChar.QuitSpecial);
    }

    void GoDown() {
        myChar.vY += 2f;
    }

    public override void OnUpdate() {
        base.OnUpdate();
        myChar.vY *= 0.9f;
    }

    public override void OnFinish() {
        pup.CancelListen("ThroughDoor", myChar.QuitSpecial);
        // The "ThroughDoor" listener and the tween are released here, so neither can call
        // QuitSpecial after the state ends.
        pup.CancelTween("drillBoost");
    }
}
