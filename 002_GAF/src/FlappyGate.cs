/*
 * Moves one flappy-game gate left, ever faster, and reports the outcome when it is grabbed (die)
 * or scrolls past x -1000. The spawner flags the last regular gate isLast, which settles success
 * or failure, and marks the extra gate after a success isVeryLast, which finishes the game.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class FlappyGate : BasicEnemy
{

    private bool leading;

    public bool isLast;
    public bool isVeryLast;

    private bool partWasPaused;

    private float increaseSpdBag;

    public override void OnInstantiate() {
        base.OnInstantiate();
        isLast = isVeryLast = false;
        increaseSpdBag = 0f;

        init2(1f);
    }

    public override void update()
    {
        if (transform.position.x < -1000f)
        {
            if (isLast) {
                GameMaster.caller.Call("FailedFlappyGame");
            } else if (isVeryLast) {
                GameMaster.caller.Call("FinishFlappyGame");
            }
            pup.Pool();
        }
        else
        {
            base.update();
            
            if (!isVeryLast) {
                vX = MainChar.instance.generalSpeed - 15f - increaseSpdBag;
                // Grows per update call, not per elapsed time.
                increaseSpdBag += 0.5f;
            } else {
                vX = MainChar.instance.generalSpeed + 10f - increaseSpdBag;
                increaseSpdBag += 0.75f;
            }
        }
    }

    public override void die()
    {
        if (isVeryLast) {
            GameMaster.caller.Call("FinishFlappyGame");
        } else {
            FlappySpawner.success++;
            GameMaster.caller.Call("FlappyBagGrabbed");
            if (isLast) {
                // Every grabbed regular gate adds to success, so grabbing the last gate wins only
                // if all totalGateToSpawn were grabbed. Missing any one fails the game.
                if (FlappySpawner.success == FlappySpawner.totalGateToSpawn) {
                    GameMaster.caller.Call("SuccessFlappyGame");
                } else {
                    GameMaster.caller.Call("FailedFlappyGame");
                }
            }
        }

        base.die();
    }
}
