/*
 * Runs one door's life as the level scrolls it toward the main character. Each LateUpdate measures
 * the door's x against fixed limits and against the character's x, and one-shot flags make each
 * stage fire once, in this order: spawn setup, entry, covering, mid, exit and pooling. Passing
 * depends on MainChar.CanBreakDoor(forceToHave). On failure slamIntoDoorAndItsFunny stops the run
 * and ClampCamera holds the camera before the door. OnInstantiate must run on each reuse to clear
 * the flags and bring back the particle collider, and PoolMe undoes the camera moves. The static
 * inst points at the door in play, and DoorGraphics reads cakeCam through it.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using Vectrosity;

public class Door : Base
{
    private Transform trans;
    public float offset;
    /// <summary>
    /// Set once the door comes within spawn range; until then PositionCakeCam leaves the cameras
    /// alone.
    /// </summary>
    private bool hasSpawned2;
    /// <summary>
    /// Strength the character must have, passed to every CanBreakDoor and SlowDueToBreakDoor call.
    /// </summary>
    public float forceToHave;
    public float slowing;
    public float money;
    /// <summary>
    /// Stage flags: each is set the first time its distance limit is crossed and cleared in
    /// OnInstantiate, and onRevive may clear entered or exited again.
    /// </summary>
    private bool entered;
    private bool exited;
    private bool atMid;
    private bool doNotBlock;
    private bool finished;
    private Transform hole1, hole2;
    /// <summary>
    /// Stuck effect spawned when the exit fails; spawnHole destroys it.
    /// </summary>
    private Transform MainCharStuckInDoorExit;
    /// <summary>
    /// Door-local x offset of the exit side, used both for the distance limits and for placing the
    /// exit hole and stuck effect.
    /// </summary>
    private float exitPos;
    private Transform particleCollider;
    private Vector3 particleColliderPos;
    private FakeCollider myColl;
    private bool entered2;
    private Transform bothCams;
    public Transform cakeCam;
    private Transform blobCam;
    private Vector3 initBothPos;
    private Vector3 initCakePos;
    private Vector3 initBlobPos;
    public static Door inst;
    /// <summary>
    /// How far left of the door the camera's maxX is held; ClampCamera can tween it to -330 so the
    /// camera moves past the door.
    /// </summary>
    float toClamp = 200;
    private void Awake()
    {
        // Both holes are made once here and moved into place by spawnHole, not created per pass.
        hole1 = Puppet.instantiate("Doors/normal_hole").transform;
        hole2 = Puppet.instantiate("Doors/normal_hole").transform;

        cakeCam = GameObject.Find("cakeCam").transform;
        cakeCamCam = cakeCam.GetComponent<Camera>();
        // The camera is kept disabled and drawn only by the explicit Render call at the end of
        // LateUpdate.
        cakeCamCam.enabled = false;


        var col = GetComponentInChildren<RegisterMeToParticleColliders>();
        particleCollider = col.transform;
        particleColliderPos = particleCollider.localPosition;
        // The particle collider is parked far away until OnInstantiate puts it back at the stored
        // local position.
        particleCollider.localPosition = new Vector3(500000, 0, 0);
    }   
    private void Start()
    {
        trans = transform;
        myColl = GetComponentInChildren<FakeCollider>();
        // Example: a "back" child at local x 1000 gives exitPos 802.
        exitPos = transform.FindChild("back").localPosition.x - 198;
        colIdentity = "door";

        bothCams = GameObject.Find("bothCameras").transform;
        blobCam = GameObject.Find("blobCam").transform;

        initBothPos = bothCams.localPosition;
        initBlobPos = blobCam.localPosition;
        initCakePos = cakeCam.localPosition;

        var cams = bothCams.GetComponentsInChildren<Camera>();
        int i = cams.Length;
        // Clearing eventMask stops these cameras from sending mouse events to any layer.
        while (i-->0)
        {
            cams[i].eventMask = 0;
        }
    }
    private void LateUpdate()
    {
        // Nothing runs until the game helper exists.
        if (GameHelper.instance == null) return;

        if (hasSpawned2 == false)
        {
            // Spawn range grows with speed: with generalSpeed 10 the test is x - 200 < 1200, so it
            // fires once the door's x drops below 1400.
            if (trans.position.x - (GameHelper.instance.generalSpeed * 20) < 1200)
            {
                inst = this;
                hasSpawned2 = true;
                doorIsHere();
                cakeCam.gameObject.SetActive(true);
                GetComponentInChildren<CakePartManager>().beginInstantiate2();
            }
        }
        if (doNotBlock == false)
        {
            // When the door passes x 750 and the character can already break it, doNotBlock turns
            // camera clamping off for good and stomping is ended.
            if (trans.position.x < 750)
            {
                if (MainChar.instance.CanBreakDoor(forceToHave))
                {
                    doNotBlock = true;
                    MainChar.instance.stomping = false;
                }
            }
        }
        // Every limit below compares d = door x minus character x: entry at d ≤ 0, covering at d ≤
        // -500, mid at d ≤ -exitPos + 1000, exit at d ≤ -exitPos, pooling at d ≤ -exitPos - 1200.
        // With exitPos 802, mid fires at d ≤ 198 and pooling at d ≤ -2002.
        if (trans.position.x - MainChar.instance.transform.position.x <= 0)
        {
            if (entered == false)
            {
                entered = true;
                collideWithChar();            
            }
        }

        if (trans.position.x - MainChar.instance.transform.position.x <= -500)
        {
            if (entered2 == false)
            {
                entered2 = true;
                OnDoorCoversEverything();
            }
        }


        if (trans.position.x - MainChar.instance.transform.position.x <= -exitPos)
        {
            if (exited == false)
            {
                exited = true;
                // Success slows the character, runs the exit and sets exitedReally, which stops
                // onRevive from reopening the exit; failure leaves the character stuck at the
                // exit.
                if ((MainChar.instance.CanBreakDoor(forceToHave, true)))
                {
                    MainChar.instance.SlowDueToBreakDoor(forceToHave, true);
                    exitDoor();
                    exitedReally = true;
                }
                else
                {
                    slamIntoDoorAndItsFunny();
                }
            }
        }
        if (trans.position.x - MainChar.instance.transform.position.x <= -exitPos - 1200)
        {
            if (finished == false)
            {
                finished = true;
                // Pooling is scheduled through pup after a wait of 2, not done at once.
                pup.WaitToDo( PoolMe, (2), null);
            }
        }

        if (trans.position.x - MainChar.instance.transform.position.x <= -exitPos + 1000)
        {
            if (atMid == false)
            {
                atMid = true;
                midDoor();
            }
        }

        // maxX is lifted every frame, so the clamp below only lasts while its condition keeps
        // holding.
        Cameraman.inst.maxX = 100000;

        // The camera is clamped only while the character can't break the door, the block hasn't
        // been lifted, and either the entry hasn't happened or the run is stopped.
        if (entered == false || GameHelper.instance.generalSpeed == 0)
        {
            if (!(MainChar.instance.CanBreakDoor(forceToHave)))
            {
                if (doNotBlock == false)
                {
                    ClampCamera();
                }
            }
        }

        if (atMid == false)
        {
            myColl.checkIfAtMyRight();
        }


        // Runs every frame after the stage checks, so the camera rig follows any state change made
        // above.
        PositionCakeCam();

        if (cakeCam.gameObject.activeInHierarchy)
            cakeCamCam.Render();
    }
    /// <summary>
    /// Before the covering stage, the camera rig's x is held at min(door x - 970, parent x - 200)
    /// and its local x at no less than -initCakePos.x. For example, door at 1500 and parent at 300
    /// give min(530, 100) = 100. After the exit it stays at least at door x + initCakePos.x / 2.
    /// The clamp tween also calls this on each update.
    /// </summary>
    public void PositionCakeCam()
    {
        if (!entered2 && hasSpawned2)
        {
            var moveCam = bothCams.position;
            moveCam.x = Mathf.Min(transform.position.x - 970, bothCams.parent.position.x-200);
            bothCams.position = moveCam;

            var local = bothCams.localPosition;
            local.x = Mathf.Max(local.x, -initCakePos.x);
            bothCams.localPosition = local;
        }
        else if (exited)
        {
            var angle = bothCams.position;

            angle.x = Mathf.Max(transform.position.x + initCakePos.x * 0.5f, bothCams.parent.position.x);

            bothCams.position = angle;
        }

    }

    /// <summary>
    /// Puts the three camera transforms back to stored local positions, hides blobCam and
    /// broadcasts "doorCovered".
    /// </summary>
    private void OnDoorCoversEverything()
    {
        blobCam.localPosition = initCakePos;
        cakeCam.localPosition = initBlobPos;
        bothCams.localPosition = initBothPos;

        blobCam.gameObject.SetActive(false);

        GameMaster.caller.Call("doorCovered");
    }

    /// <summary>
    /// Undoes the door's scene changes and returns it to the pool. RemoveAllSections also sets
    /// CakePartManager.currentManager to null, so it must stay last among the manager uses. It is
    /// also the "ClearEverything" listener.
    /// </summary>
    private void PoolMe()
    {
        inst = null;

        blobCam.localPosition = initBlobPos;
        cakeCam.localPosition = initCakePos;
        bothCams.localPosition = initBothPos;

        cakeCam.gameObject.SetActive(false);
        hole2.position = hole1.position = new Vector3(-10000, -10000, -10000);


        pup.Pool();
        CakePartManager.currentManager.graphics.RemoveAllSections();        
        particleCollider.Translate(5000000, 0, 0);
    }
    /// <summary>
    /// Keeps the camera-ease tween from starting more than once on this component.
    /// </summary>
    bool alreadyTween = false;
    private void ClampCamera()
    {
        // Example: door at 900 with toClamp 200 caps the camera at 700; once toClamp reaches -330
        // the cap is 1230, past the door.
        Cameraman.inst.maxX = transform.position.x - toClamp;

        if (MainChar.instance.isDead)
        {
            // After death below y -500, toClamp eases to -330 over 2 with InOutSine, moving the
            // cake camera on each step.
            if (MainChar.instance.y < -500f && !alreadyTween)
            {
                alreadyTween = true;
                pup.Tween("easeCamClamp", 
                DOTween.To(
                    () => toClamp,
                    x => toClamp = x, -330, 2).SetEase(Ease.InOutSine)
                    .OnUpdate(PositionCakeCam)
                    );
            }
        }   
    }
    private void midDoor()
    {
        GameMaster.caller.Call("midDoor");
    }
    /// <summary>
    /// Spawn step: resets the cake camera's local position and broadcasts "nextDoor".
    /// </summary>
    private void doorIsHere()
    {   
        
        cakeCam.localPosition = initCakePos;

        GameMaster.caller.Call("nextDoor");
        stickCamera();
    }
    /// <summary>
    /// Must run each time the door is taken from the pool. It broadcasts "nextDoor0", clears every
    /// stage flag, restores the particle collider, listens for revive and ClearEverything, and
    /// starts the cake parts. The step passed is currentStep at rift level 0 and 10 otherwise.
    /// </summary>
    public void OnInstantiate()
    {
        GameMaster.caller.Call("nextDoor0");


        hasSpawned2 = false;

        exitedReally = false;
        entered = false;
        enteredReally = false;
        entered2 = false;
        atMid = false;
        exited = false;
        finished = false;
        doNotBlock = false;

        particleCollider.gameObject.SetActive(true);
        particleCollider.localPosition = particleColliderPos;


        pup.Listen("revive", onRevive);
        pup.Listen("ClearEverything", PoolMe);

        GetComponentInChildren<CakePartManager>().beginInstantiate(3, FieldStats.speedRemovedPerBlock, 
            GameHelper.instance.riftLevel == 0? GameHelper.instance.currentStep: 10);
        
    }

    /// <summary>
    /// If the entry fired but goThroughDoor never ran, clearing entered lets LateUpdate run
    /// collideWithChar again. Likewise, a failed exit clears exited so the exit check runs again.
    /// </summary>
    void onRevive()
    {
        if (entered && !enteredReally)
        {
            entered = false;
            MainChar.instance.inDoorMode = true;

        }
        else if (exited && !exitedReally)
        {
            exited = false;

        }
    }

    private void stickCamera()
    {
    }

    bool enteredReally, exitedReally;
    /// <summary>
    /// On success the character's x is snapped to the door and restored after a wait of 1, but only
    /// above y -600. Time is then frozen while the environment change is queued, and the later
    /// Update-phase task runs goThroughDoor and sets timeScale back to 1. Otherwise the character
    /// slams into the door.
    /// </summary>
    protected virtual void collideWithChar()
    {
        MissionMaster2.Call("doorReached");
        if (MainChar.instance.CanBreakDoor(forceToHave))
        {
            MissionMaster2.Call("doorBusted");
            MainChar.instance.currentState.OnDoor();
            MainChar.instance.SlowDueToBreakDoor(forceToHave);

            if (MainChar.instance.y > -600f)
            {
                var xold = MainChar.instance.transform.position;
                GameMaster.allPlaysPuppet.WaitToDo(() =>
                {
                    MainChar.instance.x = xold.x;
                }, 1);

                MainChar.instance.x = transform.position.x;
            }


            Cameraman.inst.update();
            Time.timeScale = 0;
            GameMaster.allPlaysPuppet.WaitToDo(() =>
            {
                GameHelper.instance.ChangeEnvironment0();

            }, 0, "preventBugLIkes");
            GameMaster.allPlaysPuppet.WaitToDo(() =>
            {
                goThroughDoor();
                Time.timeScale = 1f;
            }, 1, "preventBugLIkes2", UpdatePhase.Update);
        }
        else
        {
            slamIntoDoorAndItsFunny();
        }

    }

    /// <summary>
    /// Marks the real entry, so onRevive won't reopen it, and drops the camera's x follow. A
    /// character below y -600 counts as already finished and gets no entry hole.
    /// </summary>
    private void goThroughDoor()
    {
        enteredReally = true;
        Cameraman.inst.followX = null;

        var alreadyFinished = MainChar.instance.y < -600f;
        if (alreadyFinished == false)
            spawnHole(true);
        MainChar.instance.beginThroughDoor(alreadyFinished);
    }

    /// <summary>
    /// Entry uses hole1 at local x 90 and exit uses hole2 at exitPos + 150, mirrored by x scale -1.
    /// y leads the character's motion and is floored at -492. Example entry: y -100, normalized
    /// speed y -0.5 and vY -10 give -100 - 20 + 5 - 10 = -125.
    /// </summary>
    private void spawnHole(bool entry)
    {
        var hole = entry ? hole1 : hole2;
        hole.parent = transform;
        float y = 0;
        if (entry)
            y= MainChar.instance.transform.position.y + MainChar.instance.totalSpeed.normalized.y * 40 +5+ MainChar.instance.vY;
        else
            y = MainChar.instance.transform.position.y + MainChar.instance.totalSpeed.normalized.y * 70 + 10 + MainChar.instance.vY*1.5f;
        y = Mathf.Max(-492, y);
        hole.localPosition = new Vector3(entry ? 90 : exitPos + 150, y, 140);
        hole.localScale = entry ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);


        if (MainCharStuckInDoorExit != null) Destroy(MainCharStuckInDoorExit.gameObject);
    }

    /// <summary>
    /// Places the character at the door's x. At the exit, the character's renderer is hidden in
    /// favour of a stuck effect chosen by character type, placed at exitPos + 85 with y floored at
    /// -500, and the character is shifted by exitPos. Speed is then set to 0 and the camera is
    /// clamped only for an entry failure.
    /// </summary>
    private void slamIntoDoorAndItsFunny()
    {
        Vector3 toSet = MainChar.instance.transform.position;
        toSet.x = transform.position.x;
        if (exited)
        {
            if (MainChar.instance.isBison)
                MainCharStuckInDoorExit = Puppet.instantiate("MainCharEffects/StuckInDoorExitBB").transform;
            else
            if (MainChar.instance.isPollo)
                MainCharStuckInDoorExit = Puppet.instantiate("MainCharEffects/StuckInDoorExitPollo").transform;
            else
                MainCharStuckInDoorExit = Puppet.instantiate("MainCharEffects/StuckInDoorExitPineA").transform;
            
            MainChar.instance.GetComponent<Renderer>().enabled = false;
            MainCharStuckInDoorExit.parent = transform;

            var y = MainChar.instance.transform.position.y + MainChar.instance.totalSpeed.normalized.y * 70;
            MainCharStuckInDoorExit.localPosition = new Vector3(exitPos + 85, Mathf.Max(y, -500), 135);
            toSet.x += exitPos;
        }
            
        MainChar.instance.transform.position = toSet;
        MainChar.instance.QuitSpecial();
        MainChar.instance.SlamIntoDoor(exited);
        GameHelper.instance.generalSpeed = 0;

        if (exited == false) ClampCamera();
    }

    /// <summary>
    /// Exit rewards: the exit hole, gold, the door count, a stomp boost outside the rift, the saved
    /// count, the eaten percentage and the HUD mark.
    /// </summary>
    private void exitDoor()
    {
        blobCam.gameObject.SetActive(true);

        var alreadyFinished = MainChar.instance.y < -600f;
        if (alreadyFinished == false)
            spawnHole(false);

        Resources.UnloadUnusedAssets();
        MainChar.instance.receiveGolds(inst.money);
        LevelEventMonitor.numDoors++;
        MainChar.instance.exitDoor(0, 0);
        if (MainChar.instance.inRift == false)
            MainChar.instance.receiveStompBoost(1f);

        // The saved door count only grows: saved 5 and run 3 keep 5.
        SaveObject.Get<Progress>().numDoors = Mathf.Max(SaveObject.Get<Progress>().numDoors, LevelEventMonitor.numDoors);

        CompilePercentEaten();

        UI.Get<DistanceLine>("hud_lengthThisRun").OnDoorSmashed(GameHelper.instance.distance);
    }

    private void CompilePercentEaten()
    {
        var f = CakePartManager.currentManager.percentEaten;
        MissionMaster2.Set("cakeEaten", f);
    }

    /// <summary>
    /// Clears what the door's fake collider touches, checked in this order with the first match
    /// winning: enemies (skipped below y -700), barrel bonuses, victims, prickly cash.
    /// </summary>
    private void OnFakeTriggerEnter2D(FakeCollider col)
    {
        var en = col.GetComponent<BasicEnemy>();
        if (en != null)
        {
            if (en.y < -700)
            {
                return;
            }

            en.dieForNothing();
        }
        else
        {
            var barrAmm = col.GetComponent<BarrelBonus>();
            if (barrAmm != null)
            {
                barrAmm.dieForNothing();
                return;
            }
            var bR = col.GetComponent<EnemyVictim>();
            if (bR != null)
            {

                bR.die(true);
            }
            else
            {
                var cash = col.GetComponent<PricklyCash>();
                if (cash != null)
                {
                    cash.dieForNothing();
                }
            }
        }
    }

    Camera cakeCamCam;
}













/// <summary>
/// Holds an asset index and min/max percent vectors; nothing here reads them.
/// </summary>
public class DoorAsset
{
    public int asset;

    public Vector2 minPercent;
    public Vector2 maxPercent;

    public DoorAsset(int asset,
        Vector2 minPercent, Vector2 maxPercent)
    {
        this.asset = asset;
        this.minPercent = minPercent;
        this.maxPercent = maxPercent;
    }
}
