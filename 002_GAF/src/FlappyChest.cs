/*
 * Drives a wizard-ridden chest in the flappy game. The chest hops to a new height at x 1250, then
 * speeds toward the main character until hit; the third counted hit ends the game with a success.
 * getSmashed is the hub: it counts the hit and calls KickBack and FindNewY, whose X tween ends in
 * MoveForwardIn to start the next approach. The chest sits inside its own container transform,
 * made in Awake and undone in OnPool. OnPool reports "FinishFlappyGame" at once after the winning
 * hit; otherwise it reports it after a delay, unless ClearFlappy has already marked it finishing.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class FlappyChest : BasicEnemy
{
    private float startingY;
    private int hitTaken;
    private int totalHitToTake = 3;

    private bool movingTowardPlayer;
    private float increaseSpdBag;
    [SerializeField] private Transform shakeMeToday;
    private Transform contShaker;
    private MeshRenderer rideRenderer;
    private MeshRenderer wizRenderer;
    private tk2dSpriteAnimator wizAnim;
    private bool slowed;
    private bool initial;
    private bool finishing;
    private int wentWhere;
    private bool lastHitSuccess;
    private Vector3 moveTo;

    private static Action afi;

    protected override void Awake()
    {
        base.Awake();

        doesntGiveMoney = true;
        // One container per chest: SetShakeCont makes it the chest's parent, and OnPool turns that
        // around.
        contShaker = (new GameObject()).transform;
        contShaker.name = "SpecialGummyContainerForShake";
        wizAnim = trans.FindChild("visual").GetComponent<tk2dSpriteAnimator>();
        wizRenderer = trans.FindChild("visual").GetComponent<MeshRenderer>();
        rideRenderer = trans.FindChild("riding").GetComponent<MeshRenderer>();
    }

    public override void OnInstantiate() {
        base.OnInstantiate();
        spr.enabled = true;
        pup.WaitToDo(SetShakeCont, 0, "SetShakeCont");
        hitTaken = wentWhere = 0;
        increaseSpdBag = 6f;
        initial = true;
        // With initial true, getSmashed counts no hit and skips the main character's kickback. It
        // still spawns the splurt, spins, shakes, gives half the horizontal boost, and sends the
        // first hop through FindNewY, which sets moveTo.
        getSmashed();
        slowed = movingTowardPlayer = finishing = lastHitSuccess = false;

        col.offset = new Vector2(30, 41);
        col.radius = 100f;
        wizAnim.Play("knockOffKey");

        rideRenderer.enabled = false;
        wizRenderer.enabled = true;

        isDead = false;
        // Relies on moveTo, which the getSmashed call above already set.
        pup.WaitToDo(SpawnChest, 20 + 8);

        transform.parent = null;

        pup.Listen("ClearFlappyGame", ClearFlappy);
    }

    private void SetShakeCont() {
        contShaker.parent = null;
        contShaker.localPosition = Vector3.zero;
        contShaker.rotation = new Quaternion();
        myTrans.parent = contShaker;
    }

    private void MoveForwardIn() {
        // The first approach waits 15 ticks more. initial is cleared now, before the collider
        // comes on, so every later hit counts.
        if (initial) {
            pup.WaitToDo(() => {
                movingTowardPlayer = true;
                col.enabled = true;
            }, 15, "movingForward");
            initial = false;
        } else {
            movingTowardPlayer = true;
            col.enabled = true;
        }
    }

    public override void getSmashed() {
        AudioController.Play("BB3_SFX_Wizard_Impact");
        col.enabled = false;
        movingTowardPlayer = false;

        if (!initial) {
            hitTaken++;

            MainChar.instance.Kickback(275f, 0.12f, 0.04f, 0.32f, Ease.OutCubic, Ease.InOutQuad);
        }
        // Each approach starts again from the base speed in update.
        increaseSpdBag = 0f;

        ParticleSystem part;


        // The second counted hit knocks the wizard off: his renderer is hidden and the collider
        // shrinks from radius 100 to 73 for the bare chest.
        if (hitTaken == totalHitToTake - 1) {
            part = Puppet.instantiate("MainCharEffects/EnemySplurt", transform.position + new Vector3(12f, 65f, 20f), null).GetComponent<ParticleSystem>();
            part.startColor = new Color(1f, 1f, 0f, 0.8f);
            GameHelper.instance.spawnParticles(this, "enemies/02_particles/FlappyWizAllDeadPart",12f, 65f, 0.0f, 22, false, 0f);
            wizRenderer.enabled = false;
            col.offset = new Vector2(21f, 9.75f);
            col.radius = 73f;
        }

        // On the third counted hit there is no spin, but a bigger shake and boost, and Success on
        // the main character's state. lastHitSuccess lets OnPool pay the chest cash.
        if (hitTaken == totalHitToTake) {
            KickBack(false);
            GameHelper.instance.shaker.Shock(0.3f, new Vector2(25f, 25f), 9, 0.1f);
            MainChar.instance.UnFocusOnBurrito(0.75f, 0.55f, 1.2f);
            MainChar.instance.SlowMoInstant(0.9f, 1, 0.1f);
            
            MainChar.instance.receiveHorizontalBoost(GummyStats.flappyHorizontal * 0.75f, 0.33f);
            MainChar.instance.receiveVerticalBoost(GummyStats.flappyVertical, UnityEngine.Random.Range(27, 30), true);
            MainChar.instance.midExplosion();
            MainChar.instance.currentState.Success();
            lastHitSuccess = true;

            part = Puppet.instantiate("MainCharEffects/SplurtWizard", transform.position + new Vector3(250f, 10f + MainChar.instance.vY*2.5f, 20f), null).GetComponent<ParticleSystem>();

            pup.Pool();
        } else {
            if (!initial && MainChar.instance.currentState is MainCharStateFlappy) {
                MainChar.instance.playAnim("flappy");
            }

            part = Puppet.instantiate("MainCharEffects/SplurtWizard", transform.position + new Vector3(250f, 10f + MainChar.instance.vY, 20f), null).GetComponent<ParticleSystem>();
            
            KickBack();
            GameHelper.instance.shaker.Shock(0.2f, new Vector2(18f, 18f), 9, 0.1f);
            MainChar.instance.receiveHorizontalBoost(GummyStats.flappyHorizontal * 0.5f, 0.33f);
        }
        pup.CancelTween("ecrase");

    }

    public override void die()
    {
        pup.CancelWaitToDo("movingForward");
        GameMaster.caller.Call("FinishFlappyGame");
        base.die();
    }

    private void KickBack(bool doRot = true) {
        if (doRot) {
            transform.rotation = new Quaternion();
            pup.Tween("newShake", 
                transform.DORotate(new Vector3(0f, 0f, -360f), 0.5f, RotateMode.FastBeyond360)
                .SetEase(Ease.OutSine)
                .OnComplete(finishKickBack)
                
            );
        }

        FindNewY();
    }

    private void finishKickBack() {
        transform.rotation = new Quaternion();
    }

    private void FindNewYIn() {
    }

    private void FindNewY() {
        // Int Random.Range excludes its maximum: up by 275 to 424, or down by 175 to 274.
        float newYPlus = y + UnityEngine.Random.Range(275, 425);
        float newYMinus = y - UnityEngine.Random.Range(175, 275);
        float newY;
        // The spawn hop rises up to 450, capped at 1600.
        if (initial) {
            newY = Mathf.Min(1600f, y + 450f);
            moveTo = new Vector3(1250f, newY, transform.position.z);
        } else if (wentWhere == 2) {
            newY = newYMinus;
        } else if (wentWhere == -2) {
            newY = newYPlus;
        } else {
            if (UnityEngine.Random.value > 0.5f) {
                newY = newYMinus;
                // A drop ending at or below 100 becomes a climb, and a climb reaching 1600 becomes
                // a drop.
                if (newY <= 100f) {
                    wentWhere += 1;
                    newY = newYPlus;
                } else {
                    wentWhere -= 1;
                }
            } else {
                newY = newYPlus;
                if (newY >= 1600f) {
                    wentWhere -= 1;
                    newY = newYMinus;
                } else {
                    wentWhere += 1;
                }
            }
        }

        // Y first rises to 100 above the higher of the old and new heights in 0.15 s, then eases
        // to newY by 0.5 s, before the 0.6 s X tween calls MoveForwardIn. From 800 to 1100 it goes
        // up to 1200 and back down to 1100.
        float overShot = Mathf.Max(newY, y) + 100f;
        pup.Tween("newPos",
            transform.DOMoveX(1250, 0.6f).SetEase(Ease.OutQuad).OnComplete(MoveForwardIn),
            transform.DOMoveY(overShot, 0.15f).SetEase(Ease.OutQuad),
            transform.DOMoveY(newY, 0.35f).SetEase(Ease.InQuad).SetDelay(0.15f));
    }

    private void SpawnChest()
    {
        Puppet.instantiate("MainCharEffects/wizardChestBoucane", moveTo + new Vector3(-160f, 0f, -100f), null);

        pup.WaitToDo(() => {
            wizAnim.Play("fly");
            rideRenderer.enabled = true;
        }, 6);
    }

    public override void update()
    {
        base.update();

        if (!isDead) {
            x += GameHelper.instance.generalSpeed * (Time.smoothDeltaTime / 0.016666f) * time.timeScale;
        }

        if (movingTowardPlayer) {
            // Speed grows by 1 plus 0.3 per hit for each 60 fps frame. With 2 hits, ten frames
            // give a bag of 16 and vX of -16 - 1 - 5 = -22.
            vX = -increaseSpdBag - (float)hitTaken * 0.5f - 5f;
            increaseSpdBag += (1f + (float)hitTaken * 0.3f) * (Time.smoothDeltaTime / 0.016666f);
        } else {
            vX = 0f;
        }

        // On the final approach, camera focus starts once the main character is within 950
        // (vertical gap counted double) and the chest is not more than 100 left of him. slowed
        // limits this to once, and ClearFlappy's finishing flag blocks it.
        if (hitTaken == totalHitToTake - 1 && movingTowardPlayer) {
            Vector2 target = MainChar.instance.transform.position - transform.position;
            target.y *= 2f;

            if (target.magnitude < 950f && target.x < 100f && !slowed && !finishing) {
                slowed = true;
                MainChar.instance.FocusOnBurrito(1f, 0.2f);
            }
        }
    }

    private void ClearFlappy() {
        cancelAllListener();
        // With its tweens and waits cancelled, the chest keeps flying at the player and makes no
        // new hop.
        movingTowardPlayer = true;
        finishing = true;
    }

    private void cancelAllListener() {
        pup.CancelTween("newPos");
        pup.CancelTween("newShake");
        pup.CancelTween("gotoPosition");
        pup.CancelWaitToDo("SetShakeCont");
        pup.CancelWaitToDo("movingForward");
        pup.CancelWaitToDo("FindingNewYSoon");
        pup.CancelListen("ClearFlappyGame", ClearFlappy);
    }

    private void OnPool()
    {
        if (lastHitSuccess) {
            MainChar.instance.receiveCashChest(this, GummyStats.flappyChestCash, new Vector3());
            GameMaster.caller.Call("FinishFlappyGame");
        } else if (!finishing) {
            // This delayed finish is held by the main character's Puppet, outside the waits that
            // cancelAllListener cancels just below.
            MainChar.instance.GetComponent<Puppet>().WaitToDo(() => { GameMaster.caller.Call("FinishFlappyGame"); }, 60, "finishFlappy");
        }

        cancelAllListener();

        transform.rotation = new Quaternion();

        // The chest leaves its container first: the container cannot go under its own child.
        myTrans.parent = null;
        contShaker.parent = myTrans;
    }
}
