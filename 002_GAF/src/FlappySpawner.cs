/*
 * Paces the flappy game. The spawner slides to x 1250, releases gates on a fixed wait schedule
 * while hopping between heights, and reacts to the outcome events the gates send. On
 * SuccessFlappyGame it drops one final gate and pools itself. On FailedFlappyGame it darts right,
 * then finishes the game and pools. The static success count is reset here and raised by each
 * grabbed FlappyGate.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class FlappySpawner : BasicEnemy
{
    private float startingY;

    public static int totalGateToSpawn = 4;

    public static int spawnTime;
    public static int success;
    private int numSpawned;
    private int spawnFrequency = 10;
    private float spawnerMoveTime = 0.5f;

    public override void OnInstantiate()
    {
        base.OnInstantiate();

        GameMaster.caller.Listen("SuccessFlappyGame", OnSuccessFlappyGame);
        GameMaster.caller.Listen("FailedFlappyGame", OnFailedFlappyGame);

        success = numSpawned = 0;

        pup.Tween("gotoPosition", transform.DOMoveX(1250f, 0.5f));
        // Each Prepare call pushes spawnTime on: gates at 45, 90, 135 and 180, moves at 50, 95,
        // 140 and 185, ending at 225.
        spawnTime = 45;
        PrepareGate("spawnGate1");
        PrepareMove("flappyMove1");
        PrepareGate("spawnGate2");
        PrepareMove("flappyMove2");
        PrepareGate("spawnGate3");
        PrepareMove("flappyMove3");
        PrepareGate("spawnGate4");
        PrepareMove("lastFlappyMove");
        col.enabled = false;
        pup.WaitToDo((() => { col.enabled = true; }), 2);
    }

    private void OnSuccessFlappyGame() {
        CancelPupAndListenersAndAll();

        pup.WaitToDo(SpawnLastGate, 15, "spawnLastGate");
    }

    private void OnFailedFlappyGame() {
        CancelPupAndListenersAndAll();

        float endX = transform.position.x + 250f;


        // Ease.InBack with overshoot 5.6 pulls back left before moving 250 right in 0.7 s.
        pup.Tween("leaving", transform.DOMoveX(endX, 0.7f).SetEase(Ease.InBack, 5.6f).OnComplete(ClearSpawner));
    }

    private void ClearSpawner() {
        GameMaster.caller.Call("FinishFlappyGame");
        pup.Pool();
    }

    private void PrepareGate(string gateName)
    {
        pup.WaitToDo(SpawnGate, spawnTime, gateName);
        // Adds int(10 × 0.5) = 5 ticks between a gate and the next move.
        spawnTime += (int)((float)spawnFrequency * 0.5f);
    }

    private void PrepareMove(string moveName)
    {
        pup.WaitToDo(FindNewY, spawnTime, moveName);
        // Adds 60 × 0.5 + 10 = 40 ticks: the 0.5 s move counted at 60 per second, plus
        // spawnFrequency.
        spawnTime += (int)((60f * spawnerMoveTime) + spawnFrequency);
    }

    private void SpawnGate()
    {
        numSpawned++;
        GameObject newGate = Puppet.instantiate("enemies/FlappyGate", transform.position + new Vector3(-50f, 0f, -0.1f), null);
        // Under the level container, the gate is not a child of this spawner and does not follow
        // its height tweens.
        newGate.transform.parent = GameHelper.instance.levelContainer;
        // Only the gate matching totalGateToSpawn is flagged isLast and settles the game.
        if (numSpawned == totalGateToSpawn)
        {
            newGate.GetComponent<FlappyGate>().isLast = true;
        }
    }

    private void SpawnLastGate() {
        GameObject newGate = Puppet.instantiate("enemies/FlappyGateLast", transform.position + new Vector3(0f, 0f, -0.1f), null);
        newGate.transform.parent = GameHelper.instance.levelContainer;
        newGate.GetComponent<FlappyGate>().isVeryLast = true;

        pup.Pool();
    }

    private void FindNewY()
    {
        float newY = UnityEngine.Random.Range(150, 200);
        // The offset is 150 to 199. A step that would end at or below 100 goes up, one reaching
        // 2000 goes down, and any other picks a random sign. From y 220 an offset of 170 would
        // give 50, so it moves to 390.
        if (y - newY <= 100f)
        {
            newY = y + newY;
        }
        else if (y + newY >= 2000f)
        {
            newY = y - newY;
        }
        else
        {
            if (UnityEngine.Random.value < 0.5f)
            {
                newY *= -1f;
            }
            newY = y + newY;
        }

        pup.Tween("height", transform.DOMoveY(newY, spawnerMoveTime).SetEase(Ease.InOutCubic));
    }

    public override void update()
    {
        base.update();
        vX = MainChar.instance.generalSpeed;
    }

    private void CancelPupAndListenersAndAll() {
        GameMaster.caller.CancelListen("SuccessFlappyGame", OnSuccessFlappyGame);
        GameMaster.caller.CancelListen("FailedFlappyGame", OnFailedFlappyGame);
        pup.CancelWaitToDo("spawnGate1");
        pup.CancelWaitToDo("spawnGate2");
        pup.CancelWaitToDo("spawnGate3");
        pup.CancelWaitToDo("FlappyMove1");
        pup.CancelWaitToDo("FlappyMove2");
        pup.CancelWaitToDo("lastFlappyMove");
        pup.CancelWaitToDo("spawnLastGate");
        pup.CancelTween("height");
        pup.CancelTween("gotoPosition");
    }
}
