/*
 * Runs the player character of a side-scrolling launch run. It covers the mouse-drag rope fling at
 * the start, then gravity, ground bounces, stomps and enemy contacts each tick, then death,
 * chili-bomb revival and the end-of-run debrief. Phases switch by swapping named update slots on
 * the `pup` scheduler ("baseUpdate", "mainUpdate", "gravityUpdate", "SpeedUpdate",
 * "currentUpdate"); setting a slot to null stops it, and delayed actions run through keyed
 * WaitToDo calls. Horizontal speed lives in GameHelper.instance.generalSpeed through the
 * generalSpeed property, so the level scrolls past the character instead of the character moving
 * in x. Special modes such as pogo, barrel, drill, honey pot and pinata are delegated to the
 * currentState object, which EnterSpecial replaces and QuitSpecial resets. Awake publishes this
 * object through the static instance, MainCharState.myChar and MainCharState.pup, and OnDestroy
 * clears them only if they still point here.
 */
using System;
using System.Collections.Generic;
using Chronos;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

/// <summary>
/// Stomp mc.
/// </summary>
public class MainChar : BasicSimpleEntity
{
    /// <summary>
    /// The height at which the game needs to snap to skyPos value instead of cam y value (and the shadow changes)
    /// </summary>
    [NonSerialized]
    public float skyPosY = 3800;
    /// <summary>
    /// Static handle to the live character, assigned in Awake and reset to null in OnDestroy only
    /// when it still refers to this object.
    /// </summary>
    public static MainChar instance;
    /// <summary>
    /// Suffix of the "att" animation in use, picked by GetNewAtt: 1 + floor(value*7) for the bison,
    /// 1 + floor(value*5) for the others.
    /// </summary>
    public int currentAttack;
    /// <summary>
    /// Set by the "nextDoor" event and by SlamIntoDoor, cleared by exitDoor and SwitchRift. While
    /// set, the stance animation becomes "attackDoor" and ZoomTo ignores any zoom-out below 1.
    /// </summary>
    public bool inDoorMode;
    public bool stomping;
    /// <summary>
    /// Set when an enemy was hit without a stomp. OnLand then skips the ground bounce. EndBounce
    /// clears it one tick after a landing, and exitDoor clears it when leaving a door.
    /// </summary>
    public bool attackedSomeone;
    public bool isDead;
    public float prevvY;
    /// <summary>
    /// Snapshot of (stomping || fallStomping) taken by BeginBounce before landing code clears those
    /// flags, so later checks such as the police branch of EnterSpecial still see how the landing
    /// began.
    /// </summary>
    public bool wasStomping;
    /// <summary>
    /// False until a stance has been chosen for the current descent; forcesUpdate picks one on the
    /// first falling tick and landing resets it.
    /// </summary>
    public bool switchedAttack;

    /// <summary>
    /// Release vector of the fling, the negation of the clamped drag offset; its length decides in
    /// OnMouseReleaseFling whether the drag launches.
    /// </summary>
    private Vector3 diffPosLaunch;
    /// <summary>
    /// World point where the drag began, at the character's depth. MouseDownFlingUpdate drags it
    /// along with the mouse whenever the offset leaves the allowed box.
    /// </summary>
    private Vector3 startPosLaunchMouse;
    private Vector3 diffPosLaunchMouse;

    public MainCharState currentState;
    /// <summary>
    /// True when the character was brought in mid-run through NewCharCalled. Start and
    /// BeginBeginGame then skip the launch setup, the delayed stomp control and the HUD
    /// special-value refresh.
    /// </summary>
    public bool called;

    public bool inNormalState = true;

    [NonSerialized]
    public float fallStompPoint = -55;

    /// <summary>
    /// Most recent enemy touched in AttackEnemy or chosen by checkEnemyToKill; a keyed wait clears
    /// it 8 ticks after AttackEnemy.
    /// </summary>
    public BasicEnemy touchedEnemy;
    FXRocketFlame rocket2;
    FXRocketFlame rocket1;
    public bool _fallStomping;
    /// <summary>
    /// Set by beginThroughDoor and cleared by exitDoor and SwitchRift. While set, stomping is
    /// disallowed, the minimum speed is not enforced, bounces lose less speed, and updateGravity
    /// lifts a slow vertical speed a little each tick.
    /// </summary>
    bool inDoor2;
    GameObject bestDistanceSymb;
    /// <summary>
    /// Marks that a stomp landed on a ground enemy; EndBounce clears it one tick after landing.
    /// </summary>
    bool stompedOnSomeone;
    /// <summary>
    /// Resting point of the slingshot, fixed per character in Start; the drag moves the character
    /// up to 150 units away from it.
    /// </summary>
    Vector3 startPos;
    /// <summary>
    /// Latch so only the first contact with the ring opponent triggers TouchOpponent.
    /// </summary>
    bool touchedOpponent;
    bool sustainedAir;
    bool sustainingAir;
    float startX;
    /// <summary>
    /// Enemy the pineapple hook is pulling toward, or null when hooking to the ground or idle.
    /// </summary>
    public BasicEnemy hookEnem;
    GlobalClock clock;
    /// <summary>
    /// Countdown until the next random speed shake in BaseUpdate, refilled to 5..14 ticks each time
    /// a shake fires.
    /// </summary>
    int updateShake;
    public bool wasUnderground;
    public bool _inCottonCandy;
    public bool inHoneyPot;
    ParticleSystem particler;
    public bool hitCakePart;
    /// <summary>
    /// Rest local position of the splat particle emitter, which SplurtMe tweens back to after
    /// moving it to a hit point.
    /// </summary>
    Vector3 particlerPos;
    /// <summary>
    /// Cake-carving particle systems found under "cakeParticles"; SlowDown plays and stops the
    /// first six, so at least six are expected there.
    /// </summary>
    ParticleSystem[] arrayOfCakeParticles;
    /// <summary>
    /// True while a chili bomb revival is pending or just ran. It blocks the death call in
    /// endOfRound and the camera centering in centerBurrito, and rekindle clears it 2 ticks after
    /// reviving.
    /// </summary>
    bool savedByChili;
    public bool go;
    HookVisual hookVisual;
    Transform grabMeIfNothing;
    float myZoomInfluence;
    /// <summary>
    /// Raises the floor height used by floorY and moves the stomp and explosion spawn points down
    /// by the same amount.
    /// </summary>
    public float groundHeightMod;
    public bool isPineapple;
    public bool isPollo;
    public bool isBison;
    /// <summary>
    /// When set, Stomp spends no stomp points and canStomp ignores the points check.
    /// </summary>
    public bool infiniteStomp;
    GameObject theCopThatHurts;
    PucksCollection stompHud;
    float _stompPoints;
    /// <summary>
    /// While true, BaseUpdate lets the character sink below floorY, LandStomp keeps the current vY,
    /// and EndBounce leaves the stomp flags alone. CottonCandyExplosion sets it for two ticks.
    /// </summary>
    public bool canGoUnder;
    /// <summary>
    /// Speed that updateGravity copies into generalSpeed once, on the next gravity step after
    /// setWantedSpeed is raised.
    /// </summary>
    public float wantedSpeed;
    public bool setWantedSpeed;
    public FakeCollider myColl;
    bool _hurted;
    Transform ropeHook;
    tk2dSlicedSprite rope;
    public bool isPaparazzi;
    /// <summary>
    /// Collider radius captured in Start, before any mode changes it.
    /// </summary>
    public float originalRadius;
    bool slowingFall;
    public ShadowCaster shadow;
    public float shadowScale;
    /// <summary>
    /// x at the start of play; the myKick setter shifts x left of it by the kick amount.
    /// </summary>
    float initx;
    float _myKick;
    bool debriefing;
    /// <summary>
    /// True during the pollo's held stomp between Stomp and Unclick; landing on an enemy or the
    /// ground releases it through Unclick(true).
    /// </summary>
    bool holdingBackStomp1;
    /// <summary>
    /// Throttle for spawnCurrency when maybeTooMuchCurrency is set: while true, a new payout skips
    /// the coin effect and is credited straight away. It resets 2 ticks after a coin batch.
    /// </summary>
    bool lastSpawnedCurrency;
    public bool maybeTooMuchCurrency;
    bool hooking;
    int timeInCotton;
    /// <summary>
    /// Limits chili-bomb revivals to one per run; set by UseChiliBomb.
    /// </summary>
    bool alreadySavedByChili;
    /// <summary>
    /// When true, endOfRound and SlamIntoDoor skip the death steps (mainDied, CompileRun, doorEnd).
    /// </summary>
    public bool doNotDie;
    GameObject myCottonCandyToActivate;
    tk2dSprite myCottonCandySpr;
    Animator myCottonCandyAnimator;
    GameObject freeFallStompGO;
    tk2dSpriteAnimator freeFallStompAnimator;
    public int numBoulderCreated;
    /// <summary>
    /// Pool stack that spawnCurrency hands to Puppet.instantiate for the coin objects.
    /// </summary>
    public Stack<GameObject> currencyStack;
    /// <summary>
    /// Set by EndGame when the character lands during the ending. It blocks the hurt mission event
    /// and the bison FX, and it changes what EndChili does.
    /// </summary>
    bool finished;
    /// <summary>
    /// Set when the round ends with "finished". After that, repositionCam ignores calls without
    /// doAnyway and rekindle moves the character with speedUpdate2 instead of speedUpdate.
    /// </summary>
    public bool finished2;
    /// <summary>
    /// Set by tryChili; endOfRound then runs the post-chili cutscene instead of the normal death
    /// steps, and FocusOnBurritoNoSlomo does nothing.
    /// </summary>
    bool savedByChiliInEndGame;
    Speedometer speedometer;
    ParticlePuppet pPup;
    public bool onLastBoss;
    /// <summary>
    /// Depth at launch, recorded again when play begins in BeginBeginBeginGame.
    /// </summary>
    public float initZ;
    /// <summary>
    /// One-tick latch: SlowDown plays its spin animation at most once per tick, cleared by a
    /// zero-delay wait.
    /// </summary>
    bool alreadyParticling;
    /// <summary>
    /// Set while the cake particles and carving sound run; cleared by the keyed wait 2 ticks after
    /// SlowDown starts them. While set, forcesUpdate spins the character in door mode.
    /// </summary>
    bool alreadyParticling2;
    public bool savedByChili2;
    /// <summary>
    /// True while the in-door spin from cake carving runs; playAnim turns "attackDoor" into
    /// "inCakeSpin" while it is set.
    /// </summary>
    bool rolling;
    AudioObject cakeLoop;
    AudioObject flyAud;
    /// <summary>
    /// Cotton-candy aftermath phases. inCotton2 holds from the crash until vY turns negative, then
    /// inCotton3 holds until vY is positive again. While either cotton flag is set, BounceOnGround
    /// treats a landing as a stomp.
    /// </summary>
    bool inCotton3;
    bool inCotton2;
    public bool inRift;
    /// <summary>
    /// vY from the previous BaseUpdate, used to spot a bounce, where vY goes from negative to
    /// positive.
    /// </summary>
    float lvY;
    /// <summary>
    /// Set by OnLand and consumed by Unclick to choose between the "notFlyingPollo" and
    /// "notFlyingPollo2" mission events.
    /// </summary>
    bool touchedGround;
    /// <summary>
    /// Ground enemies touched during one tick, collected by EffectivelyLandOnEnemy and resolved by
    /// checkEnemyToKill.
    /// </summary>
    List<BasicEnemy> touchedEnems = new List<BasicEnemy>();
    /// <summary>
    /// True until the character passes 200 units beyond the rope anchor or hits the opponent;
    /// FinishRopePhase1 then detaches the rope end.
    /// </summary>
    bool ropePhase1 = true;
    /// <summary>
    /// True from Awake until BeginBeginGame, covering the sling and opponent phase.
    /// </summary>
    public bool isLaunching = true;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="MainChar"/> is slam into gummy or grav.
    /// </summary>
    /// <value><c>true</c> if slamming in gummy or grav; otherwise, <c>false</c>.</value>
    public bool fallStomping
    {
        get { return _fallStomping; }
        // Reading the flag has no side effects; writing it is filtered by vertical direction.
        set
        {
            if (vY >= 0)
            {
                value = false;//down only!
            }
            // Only the bison shows a free-fall stomp effect, and only on an actual change. For
            // example, writing true while already true does nothing, and writing true while rising
            // (vY >= 0) becomes false and stops an active effect.
            if(isBison && value != _fallStomping && !isDead)
            {
                if(!value)
                {
                    stopFreeFallStompAnim();
                }
                else
                {
                    startFreeFallStompAnim();
                }
            }
            _fallStomping = value;
        }
    }

    public bool inCottonCandy
    {
        get { return _inCottonCandy; }
        // Mission events fire only on a real change, so setting the same value repeatedly does not
        // retrigger them.
        set
        {
            if (value != _inCottonCandy)
            {
                if (value)
                {
                    MissionMaster2.Call("inCotonCandy");
                }
                else
                {
                    MissionMaster2.Call("outCotonCandy");
                }
                _inCottonCandy = value;
            }
        }
    }

    public bool hurted
    {
        get { return _hurted; }
        // Every true assignment flashes the red screen, even if already hurt; the mission event
        // and the clear-up run only when the value changes.
        set
        {
            if(value)
            {
                UI.GetPage("RedFlash",true).Show(false,true);
            }
            if (_hurted != value)
            {
                _hurted = value;

                if (value)
                {
                    if (!finished && !finished2)
                    {
                        MissionMaster2.Call("hurt");
                    }
                } else
                {
                    if (!inRift)
                    {
                        transform.rotation = Quaternion.Euler(Vector3.zero);
                        pup.SetUpdate(null, "displayUpdate");
                    }
                }
            }
        }
    }

    public float stompPoints
    {
        // Stomp charge shown as pucks on the HUD, clamped to [0, maxStomp].
        get
        {
            return _stompPoints;
        }
        set
        {
            // A jump of more than 50 is treated as a special refill and drawn through
            // setValSpecial. For example, UseFuelFajita sets 1000: 1000 minus a current 2 exceeds
            // 50, so the value is clamped to maxStomp and shown specially. Small changes such as
            // Stomp's -1 set the HUD value directly.
            if (value - _stompPoints > 50f) {
                value = Mathf.Clamp(value, 0, maxStomp);
                stompHud.setValSpecial(value);
                _stompPoints = value;
            } else {
                value = Mathf.Clamp(value, 0, maxStomp);
                stompHud.val = _stompPoints = value;
            }
        }
    }
    public bool canStomp
    {
        get 
        {
            // The 0.97 threshold lets a puck that is almost full count as a stomp. Every other
            // condition must hold: no cooldown, not already stomping, alive, not inside a door,
            // not in cotton candy, control enabled, and the game not ending.
            return !inStompCooldown && !stomping && (_stompPoints >= 0.97f || infiniteStomp) && !isDead && !inDoor2 && !inCottonCandy && MainCharState.canControl && !GameHelper.instance.isEnding;
        }
    }
    /// <summary>
    /// Subtracted from vY each gravity step, scaled by the clock's time scale; EndRift sets it to 0
    /// to make the character float.
    /// </summary>
    public float gravity = 1.19f;
    /// <summary>
    /// Stomp capacity from CharacterStats plus any fuel bonus, set in updateStomps and
    /// UpdateStompsWithBonus.
    /// </summary>
    float maxStomp;
    float launchPower;
    float maxSpd;
    /// <summary>
    /// Speed above which BaseUpdate starts camera shakes; StartStats derives it from the
    /// speedometer maximum.
    /// </summary>
    public float minSpdForShake;

    public float cakecarverpower;
    public float speedAdd;
    public float speedAddGround;
    public float speedAddCop;
    public float bounciness;
    public float bounceLvlNorm;
    public float pickpocket;
    float strength, bodybuilding, luck;

    /// <summary>
    /// Looks up optional child objects and stats before base.Awake. Each child lookup is guarded so
    /// a character prefab without that child still initialises; rocket2 is looked up only when
    /// rocket1 exists.
    /// </summary>
    protected override void Awake()
    {
        instance = this;

        if (transform.FindChild("rocket1"))
        {
            rocket1 = transform.FindChild("rocket1").GetComponent<FXRocketFlame>();
            rocket2 = transform.FindChild("rocket2").GetComponent<FXRocketFlame>();
        }


        if (transform.FindChild("CottonCandyOver"))
        {
            myCottonCandyToActivate = transform.FindChild("CottonCandyOver").gameObject;
            myCottonCandySpr = myCottonCandyToActivate.GetComponent<tk2dSprite>();
            myCottonCandySpr.scale = Vector3.one;
            myCottonCandyAnimator = myCottonCandyToActivate.GetComponent<Animator>();
        }
        if (isBison)
        {
            if (transform.FindChild("FreeFallStompFX"))
            {
                freeFallStompGO = transform.FindChild("FreeFallStompFX").gameObject;
                freeFallStompGO.SetActive(false);
                freeFallStompAnimator = freeFallStompGO.GetComponent<tk2dSpriteAnimator>();
            }
        }
        if (transform.FindChild("policeHurtMC"))
        {
            theCopThatHurts = transform.FindChild("policeHurtMC").gameObject;
        }
        if (transform.FindChild("AnchorBoucaneAfterBurn"))
        {
            AnchorBoucaneAfterBurn = transform.FindChild("AnchorBoucaneAfterBurn").transform;
        }
        if (transform.FindChild("AnchorBoucaneAfterBurn"))
        {
            AnchorBoucaneFinishSlide = transform.FindChild("AnchorEndBoucaneSlide").transform;
        }

        // The FakeCollider is cached before StartStats and the HUD lookups because floorY and the
        // collision checks read it.
        myColl = GetComponent<FakeCollider>();

        MainCharState.myChar = this;
        MainCharState.pup = pup;

        stompHud = UI.Get<PucksCollection>("hud_pucks");

        StartStats();

        // The shadow caster is used only at quality 3 or above; otherwise shadow stays null and
        // every shadow call below is skipped.
        if (GameMaster.settings.quality >= 3)
        {
            shadow = GetComponent<ShadowCaster>();
            if (shadow)
            {
                shadowScale = shadow.scale;
            }
        }

        currencyStack = Puppet.GetStack("MainCharEffects/currency");

        speedometer = UI.Get<Speedometer>("hud_currentSpeed");
        // The speedometer scale is set from maxSpd, which StartStats has just filled in.
        speedometer.SetMaxSpeed(maxSpd);

        pPup = GetComponent<ParticlePuppet>();

        base.Awake();
        isLaunching = true;

        initZ = z;

		// Re-pitches sound effects whenever a "changePitch" value is broadcast.
		PuppetMaster.caller.Listen<float>("changePitch", onChangePitch);

    }
    /// <summary>
    /// Maps a pitch value onto the sound effects now playing, softened per category. For example, p
    /// = 0 gives SFX a pitch of 0.25 and SFX3 a pitch of 0.8, and p = 1 gives both 1.
    /// </summary>
    void onChangePitch(float p)
    {
		List<AudioObject> allSFX = AudioController.GetPlayingAudioObjectsInCategory("SFX");
		int j = allSFX.Count;
		
		while (j-- > 0) {
			if (allSFX [j].category.Name == "SFX") {
				allSFX [j].pitch = (1 + (p * 3)) / 4;
			} else if (allSFX [j].category.Name == "SFX3") {
				allSFX [j].pitch = (4 + p) / 5;
			}
		}
	}
    /// <summary>
    /// Finishes setup once all objects exist: it places the character on the sling, hooks into
    /// global events, and starts the launch controls unless the character was called in mid-run.
    /// </summary>
    void Start()
    {
        // Without a ShadowCaster component the character object deactivates itself and skips the
        // rest of Start.
        if (GetComponent<ShadowCaster>() == null) {
			gameObject.SetActive(false);
			return;
		}
        // The stomp HUD is filled now and filled again 2 ticks later.
        updateStomps();
        PuppetMaster.WaitToDo(updateStomps, 2);
        pup.myPlayer = 1;

        if (shadow)
        {
            shadow.disable();
        }
        startX = x;

        particler = transform.FindChild("particler").GetComponent<ParticleSystem>();
        arrayOfCakeParticles = transform.FindChild("cakeParticles").GetComponentsInChildren<ParticleSystem>();
        // Cake particles are cleared now and cleared again 2 ticks later.
        clearAllParticles();
        pup.WaitToDo(clearAllParticles, 2);
        particlerPos = particler.transform.localPosition;

        hookVisual = GetComponentInChildren<HookVisual>();
        if (hookVisual != null) {
        	hookVisual.gameObject.SetActive(false);
        }
		grabMeIfNothing = GameObject.Find ("GrabMeIfNothing").transform;
        GameMaster.caller.Listen("nextDoor", enterDoorState);
        GameMaster.caller.Listen ("goldenMolePop", onGoldenMolePop);

        // Fresh run: hold the prepare pose, reset kill money, lock stomp control and set up the
        // best-distance marker and the sling. Each character type starts from its own fixed sling
        // position, which becomes startPos.
        if (!called)
        {
            playAnim("prepareToLaunch");
            GameMaster.playerStats.killMoney = 0;
            MainCharState.canControl = false;
            StartBestDist();
            StartFling();
            if(isBison)
            {
                transform.position = new Vector3(25.93143f, -479.2234f, 129.5f);
            }
            else if(isPollo)
            {
                transform.position = new Vector3(51.1405f, -451.3705f, 129.5f);
            }
            else
            {
                transform.position = new Vector3(76.59482f, -461.957f, 129.5f);
            }
            startPos = transform.position;
        }
        else
        {
            GameHelper.instance.camera.toFollow = trans;
        }

		clock = GlobalClock.theClock;
		originalRadius = col.radius;
		// Gives the splat emitter one collision plane for each registered explosion collider,
		// indexed the same way.
		int count = UnityParticleExplosion.allColliders.Count;
		while (count-- > 0) {
			particler.collision.SetPlane (count, UnityParticleExplosion.allColliders [count]);
		}
		Explosion.resetEnemsTouched();
        // Publishes a frame-rate-corrected time scale every tick: the clock scale times
        // smoothDeltaTime divided by 1/60. At 30 fps and scale 1 this gives about 2, so per-tick
        // motion keeps pace with real time.
        GameMaster.allPlaysPuppet.SetUpdate(() =>
        {
			GameHelper.timeTimeScale = tm.timeScale * Time.smoothDeltaTime / 0.016666f;
        }, "resetTimtimeScale", UpdatePhase.MAIN, 1000000000);

        SpawnFairies();

        UI.Get("fieldRiftLevelHud").gameObject.SetActive(false);

        if (SaveObject.Get<Progress>().firstLaunch)
        {
            UI.GetPage("SlidePointer", true).Show(false, false);
        }
    }
    /// <summary>
    /// Stops, pauses and empties every cake particle system, through pPup as well as directly.
    /// </summary>
    void clearAllParticles()
    {
        int j = arrayOfCakeParticles.Length;
        while (j-- > 0)
        {
            pPup.Stop(arrayOfCakeParticles[j]);
            arrayOfCakeParticles[j].Pause();
            arrayOfCakeParticles[j].Stop();
            arrayOfCakeParticles[j].Clear();
        }
    }

    /// <summary>
    /// Spawns one companion for each owned booster, staggered 25, 35, 45 and 55 ticks after start.
    /// The first meeting of each counts toward "buddiesMet", and "buddiesLaunch" records how many
    /// came this run (0 to 4).
    /// </summary>
    void SpawnFairies()
    {
        int howManyBuddies = 0;
        if (SaveObject.Get<Progress>().paparazziPepper > 0)
        {
            pup.WaitToDo(() =>
            {
                Puppet.instantiate("fairies/Tacorazzi", transform.position + new Vector3(0, 0, 1), null);
            }, 25);
            if (!SaveObject.Get<Progress>().firstTimeTaco)
            {
                MissionMaster2.Increment("buddiesMet", 1);
            }
            SaveObject.Get<Progress>().firstTimeTaco = true;
            howManyBuddies++;
        }
        if (SaveObject.Get<Progress>().fuelFajita > 0)
        {
            pup.WaitToDo(() =>
            {
                Puppet.instantiate("fairies/RocketFuel", transform.position + new Vector3(0, 0, 1), null);
            }, 35);
            if (!SaveObject.Get<Progress>().firstTimeFajita)
            {
                MissionMaster2.Increment("buddiesMet", 1);
            }
            SaveObject.Get<Progress>().firstTimeFajita = true;
            howManyBuddies++;
        }
        if (SaveObject.Get<Progress>().chiliBomb > 0)
        {
            pup.WaitToDo(() =>
            {
                Puppet.instantiate("fairies/ChiliBomb", transform.position + new Vector3(0, 0, 1), null);
            }, 45);
            if (!SaveObject.Get<Progress>().firstTimeChili)
            {
                MissionMaster2.Increment("buddiesMet", 1);
            }
            SaveObject.Get<Progress>().firstTimeChili = true;
            howManyBuddies++;
        }
        if (GameMaster.playerStats.doubleMoney)
        {
            pup.WaitToDo(() =>
            {
                Puppet.instantiate("fairies/Paypals", transform.position + new Vector3(0, 0, 1), null);
            }, 55);
            if (!SaveObject.Get<Progress>().firstTimeMoneyachi)
            {
                MissionMaster2.Increment("buddiesMet", 1);
            }
            SaveObject.Get<Progress>().firstTimeMoneyachi = true;
            howManyBuddies++;
        }
        
        // This increment runs on every launch, whether or not any companion was spawned.
        MissionMaster2.Increment("buddiesMet", 1);
        MissionMaster2.Set("buddiesLaunch", howManyBuddies);
    }

    public void SpawnPinataFairy()
    {
        Puppet.instantiate("fairies/Pinata", transform.position + new Vector3(0, 0, -2), null);
    }

    /// <summary>
    /// Sets up the slingshot. The rope is redrawn every late update, and the fling input is armed
    /// 20 ticks later.
    /// </summary>
    void StartFling()
    {
        rope = GameObject.Find("rope").GetComponentInChildren<tk2dSlicedSprite>();

        pup.Listen("stageDestroyed", StopRope);

        ropeHook = transform.FindChild("ropeHook");
        ropeHook.gameObject.SetActive(true);
        pup.SetUpdate(UpdateRope, "updateRope", UpdatePhase.LATE, 0);

        pup.WaitToDo(() =>
        {
            pup.RegisterControl(InputPhase.DOWN, ControllerButton.Mouse0, OnMouseDownFling, "fling", 30, 15);
        }, 20, null, UpdatePhase.POST_MAIN, 0);
    }
    /// <summary>
    /// Stretches the rope sprite from its anchor to ropeHook: it rotates the rope's parent to the
    /// angle of the gap and sets the sliced width to the gap length, doubled when firstisHD is set.
    /// Once BeginBeginGame sets rope to null, the update removes itself.
    /// </summary>
    void UpdateRope() {
        if (rope == null) {
            pup.SetUpdate(null, "updateRope", UpdatePhase.LATE, 0);
        } else {
            Vector3 diff = (rope.transform.position - ropeHook.position);
            diff.z = 0;
            float euZ = (Mathf.Atan2(diff.normalized.y, diff.normalized.x) * Mathf.Rad2Deg);
            rope.transform.parent.rotation = Quaternion.AngleAxis(euZ, Vector3.forward);

            rope.dimensions = new Vector2(diff.magnitude * (GameHelper.instance.firstisHD ? 2 : 1), rope.dimensions.y);
        }
    }
    /// <summary>
    /// Starts a drag. The press point is converted to world space at the character's depth so later
    /// mouse positions compare in the same plane. The fling control is then re-registered for the
    /// button release.
    /// </summary>
    void OnMouseDownFling()
    {
        startPosLaunchMouse = Input.mousePosition;
        startPosLaunchMouse.z = transform.position.z - GameHelper.instance.camera.transform.position.z;
        Vector3 startpos = GameHelper.instance.camera.cam.ScreenToWorldPoint(startPosLaunchMouse);
        startpos.z = transform.position.z;
        startPosLaunchMouse = startpos;

        playAnim("launchPull");
        AudioController.Play("BB3_SFX_Cable_Stretch");
        pup.SetUpdate(MouseDownFlingUpdate, "mouseDownFlingUpdate", UpdatePhase.MAIN, 0);

        pup.RegisterControl(InputPhase.UP, ControllerButton.Mouse0, OnMouseReleaseFling, "fling", 30, 15);
    }


    /// <summary>
    /// A pull shorter than 100 units snaps back through returnToOrigin and re-arms the press
    /// control. A longer pull launches from the hook toward the rope anchor and removes the fling
    /// controls.
    /// </summary>
    void OnMouseReleaseFling()
    {
        if (diffPosLaunch.magnitude < 100)
        {
            pup.SetUpdate(returnToOrigin, "mouseDownFlingUpdate", UpdatePhase.MAIN, 0);
            pup.RegisterControl(InputPhase.DOWN, ControllerButton.Mouse0, OnMouseDownFling, "fling", 30, 15);
            playAnim("prepareToLaunch");
        }
        else
        {
            AudioController.Play("BB3_SFX_Cable_Boing_ALT");
            AudioController.StopMusic(0);
            pup.SetUpdate(null, "mouseDownFlingUpdate", UpdatePhase.MAIN, 0);


            Vector3 dir = rope.transform.position - ropeHook.position;
            OnLaunch0(dir);

            pup.UnRegisterControl("fling");
            GameMaster.caller.Call("LaunchBegin");
        }
    }

    /// <summary>
    /// Halves the remaining offset each tick, e.g. 120, 60, 30, 15, so the character eases back to
    /// the sling point; it keeps running until a new drag replaces the slot.
    /// </summary>
    void returnToOrigin()
    {
        transform.position += diffPosLaunch * 0.5f;
        diffPosLaunch *= 0.5f;
    }

    /// <summary>
    /// Turns the mouse drag into a slingshot pull limited by a per-character angle window and a
    /// 150-unit radius. It moves the character there and stores the opposite vector as the launch
    /// direction.
    /// </summary>
    void MouseDownFlingUpdate()
    {
        //amount of degrees (in positive) you can go to the left before stopping
        float maxAngleLeft = 0;
        float maxAngleRight;
        float maxAngleDown;
        if (isBison)
        {
            maxAngleLeft = -108;
            maxAngleRight = -22;
            maxAngleDown = 65;
        }
        else if(isPineapple)
        {
            maxAngleLeft = -100;
            maxAngleRight = -10;
            maxAngleDown = 0;
        }
        else
        {
            maxAngleLeft = -90;
            maxAngleRight = -18;
            maxAngleDown = -10;
        }
        // On the first-ever launch the window narrows, e.g. to -90..-45 for the default character,
        // so the pull keeps a steeper angle.
        if (SaveObject.Get<Progress>().firstLaunch)
        {
            maxAngleRight = -45;
        }

        Vector3 stuffToReachPoint = Input.mousePosition;
        stuffToReachPoint.z = transform.position.z - GameHelper.instance.camera.transform.position.z;
        Vector3 stuff = GameHelper.instance.camera.cam.ScreenToWorldPoint(stuffToReachPoint);
        stuff.z = transform.position.z;
        diffPosLaunchMouse = (stuff - startPosLaunchMouse);
        diffPosLaunch = diffPosLaunchMouse;


        // Keeps the raw offset inside a box, x in [-150, 0] and y in [-150, maxAngleDown], by
        // dragging the origin along with the mouse. Reversing direction then responds at once
        // instead of first retracing the excess.
        if (diffPosLaunch.x > 0)
        {
            startPosLaunchMouse.x = stuff.x;
        }
        else if (diffPosLaunch.x < -150)
        {
            startPosLaunchMouse.x = stuff.x + 150;
        }


        if (diffPosLaunch.y > maxAngleDown)
        {
            startPosLaunchMouse.y = stuff.y - maxAngleDown;
        }
        else if (diffPosLaunch.y < -150)
        {
            startPosLaunchMouse.y = stuff.y + 150;
        }

        diffPosLaunchMouse = (stuff - startPosLaunchMouse);
        diffPosLaunch = diffPosLaunchMouse;

        float magn = diffPosLaunch.magnitude;
        // Angle measured from straight down: a pull of (0, -100) gives 0, (-100, 0) gives -90, and
        // (-100, -100) gives -45, which is then clamped into the left/right window.
        float angle = Mathf.Atan2(diffPosLaunch.x, -diffPosLaunch.y) * 180 / Mathf.PI;
        //stop the left-and-right angle to reach max point
        if (angle < maxAngleLeft)
            angle = maxAngleLeft;
        else if (angle > maxAngleRight)
            angle = maxAngleRight;

        // Any upward part, allowed up to maxAngleDown for some characters, is dropped so it adds
        // no length.
        if (diffPosLaunch.y > 0)
        {
            diffPosLaunch.y = 0;
            magn = diffPosLaunch.magnitude;
        }
        // Rotates back to a direction vector. For -45 the result is -135 degrees, so a pull of
        // about 141 becomes cercle (-100, -100); negated, that gives a launch vector of (100, 100)
        // with length about 141, which is over the 100 launch threshold.
        angle = (angle - 90) / 180 * Mathf.PI;
        Vector2 cercle = new Vector2(Mathf.Cos(angle) * magn, Mathf.Sin(angle) * magn);

        if (cercle.magnitude > 150)
        {
            cercle = cercle.normalized * 150;
        }
        transform.position = startPos + (Vector3)cercle;

        diffPosLaunch = -cercle;
    }

    /// <summary>
    /// Signed angle of the segment vec1→vec2 against the +x axis, negative when vec2 is below vec1;
    /// e.g. (0,0)→(0,-1) gives -90.
    /// </summary>
    float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
    {
        Vector2 diference = vec2 - vec1;
        float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;
        return Vector2.Angle(Vector2.right, diference) * sign;
    }

    /// <summary>
    /// Places the best-distance marker in the level when there is a record worth showing. Outside a
    /// rift it sits at bestDistance. Inside a rift it sits at the rift best minus the distance
    /// already accumulated, plus 2000.
    /// </summary>
    void StartBestDist()
    {
        if ((SaveObject.Get<Progress>().bestDistance > 500 && (int) SaveObject.Get<Progress>().rift == 0)
        || (SaveObject.Get<Progress>().bestDistanceRift - SaveObject.Get<Progress>().bestDistanceCumulated)  > 2000) {
            if (bestDistanceSymb)
            {
                UnityEngine.Object.Destroy(bestDistanceSymb.gameObject);
            }
            // With a normal-run record beyond dLvl5 + 9500, no marker is shown; any previous one
            // has already been destroyed above.
            if (SaveObject.Get<Progress>().bestDistance > Level1.dLvl5 + 9500 && GameHelper.instance.riftLevel == 0) {
                return;
            }
            bestDistanceSymb = Puppet.instantiate("Backgrounds/HiDistanceField");
            bestDistanceSymb.transform.parent = GameHelper.instance.levelContainer;
            bestDistanceSymb.GetComponent<HiDistance>().ShowRecord();
            Vector3 aux = bestDistanceSymb.transform.localPosition;
            aux.y = -606;
            aux.z = -100;
            aux.x += 1000;
            if (GameHelper.instance.riftLevel > 0) {
                aux.x = SaveObject.Get<Progress>().bestDistanceRift - SaveObject.Get<Progress>().bestDistanceCumulated;
            } else {
                aux.x = SaveObject.Get<Progress>().bestDistance;
            }
            if (GameHelper.instance.riftLevel > 0) {
                aux.x += 2000;
            }
            bestDistanceSymb.transform.localPosition = aux;
        }
    }

    /// <summary>
    /// Copies upgrade-driven stats from CharacterStats into fields.
    /// </summary>
    void StartStats()
    {
        launchPower = CharacterStats.launchPower;

        cakecarverpower = CharacterStats.cakecarver;

        pickpocket = CharacterStats.pickpocket;

        bounciness = CharacterStats.bounciness;
        // Bounciness level divided by 9, so level 9 gives 1 and level 3 gives about 0.33; OnLaunch
        // and calcFinalRebound scale with it.
        bounceLvlNorm = (int)SaveObject.Get<Progress>().bounciness / 9f;

        speedAdd = CharacterStats.speedAdd;
        speedAddGround = CharacterStats.speedAddGround;
        speedAddCop = CharacterStats.speedAddCop;

        strength = CharacterStats.strength;
        bodybuilding = CharacterStats.bodybuilding;

        // The shake threshold follows the top speed, with limits at both ends. At or below the
        // level-4 reference it is that reference minus 3. Above the midpoint of the level-7 and
        // level-8 references it is that midpoint. In between it is the top speed minus 3.
        maxSpd = minSpdForShake = CharacterStats.speedometer;
        if(maxSpd <= CharacterStats.speedometerForShake(4))
        {
            minSpdForShake = CharacterStats.speedometerForShake(4) - 3;
        }
        else if(maxSpd > (CharacterStats.speedometerForShake(7) + CharacterStats.speedometerForShake(8)) * 0.5f)
        {
            minSpdForShake = (CharacterStats.speedometerForShake(7) + CharacterStats.speedometerForShake(8)) * 0.5f;
        }
        else
        {
            minSpdForShake = minSpdForShake - 3;
        }

        luck = CharacterStats.luck;
    }

    /// <summary>
    /// Rebuilds the stomp HUD with no bonus pucks and refills the charge to maxStomp. The total is
    /// first set to 1 and repopulated before the real total is applied. _stompPoints is written
    /// directly, skipping the clamp and HUD logic of the property.
    /// </summary>
    void updateStomps()
    {
        float specialStomp = 0;
        stompHud.total = 1;
        stompHud.populate();
        maxStomp = CharacterStats.maxStomp + specialStomp;
        stompHud.total = _stompPoints = maxStomp;
        stompHud.numSpecialPucks = specialStomp;
        stompHud.populate();
        if (!called)
        {
            stompHud.setValSpecial(stompPoints);
        }

        // A first-ever launch starts with an empty stomp charge.
        if (SaveObject.Get<Progress>().firstLaunch)
        {
            stompPoints = 0;
        }
    }
    /// <summary>
    /// Adds stomp charge through the clamped property, then plays the HUD highlight.
    /// </summary>
    public void sompHudFeedback(float stomp)
    {
        stompPoints += stomp;
        stompHud.AwesomeFeedback();
    }

    /// <summary>
    /// Spends one fajita to enlarge the stomp capacity by CharacterStats.fuelAdd bonus pucks and
    /// refill it, using the same HUD rebuild order as updateStomps.
    /// </summary>
    public void UpdateStompsWithBonus()
    {
        SaveObject.Get<Progress>().fuelFajita--;

        float specialStomp = CharacterStats.fuelAdd;
        stompHud.total = 1;
        stompHud.populate();
        maxStomp = CharacterStats.maxStomp + specialStomp;
        stompHud.total = _stompPoints = maxStomp;
        stompHud.numSpecialPucks = specialStomp;
        stompHud.populate();
        stompHud.setValSpecial(stompPoints);
        stompHud.AwesomeFeedback();
    }

    /// <summary>
    /// Fires the sling. Velocity is the launch direction normalised, times launchPower, with 10
    /// added upward; e.g. power 40 toward (1,1) gives vX ≈ 28.3 and vY ≈ 38.3. The opponent
    /// collision check and gravity then run each tick.
    /// </summary>
    void OnLaunch0(Vector3 launchData)
    {
        // An event mask of 0 stops the camera from delivering input events to objects from here
        // on.
        GameHelper.instance.camera.cam.eventMask = 0;

        // A pull too short to normalise falls back to a straight horizontal launch.
        if (launchData.magnitude < 1)
        {
            launchData = new Vector3(1, 0);
        }
        float normalizedPower = launchPower;

        vX = launchData.normalized.x * normalizedPower;
        vY = (launchData.normalized.y * normalizedPower) + 10;

        playAnim("launch");
        ropeHook.gameObject.SetActive(false);

        pup.SetUpdate(AgainstOpponentUpdate, "baseUpdate", UpdatePhase.MAIN, 0);
        pup.SetUpdate(updateGravity, "gravityUpdate", UpdatePhase.MAIN, 0);

        if(SaveObject.Get<Progress>().portalOpen)
        {
            gameObject.layer = 4;
        }
    }
    /// <summary>
    /// Runs during the flight toward the opponent. Passing x 740 without hitting the opponent
    /// counts as a missed launch and starts the run; passing 200 units beyond the rope anchor
    /// releases the rope end.
    /// </summary>
    void AgainstOpponentUpdate()
    {
        myColl.CheckCollisions();
        if (x > 740)
        {
            MissionMaster2.Call("missLaunch");
            BeginBeginBeginGame();
        }
        if (ropePhase1)
        {
            if (x > rope.transform.position.x + 200)
            {
                FinishRopePhase1();
            }
        }
    }

    /// <summary>
    /// Detaches the rope end onto the "ropeComeback" object, placed at the hook but no more than
    /// 200 right of or 80 above the anchor. An elastic tween of 0.5 s pulls it back to the anchor,
    /// and UpdateRope keeps drawing to it.
    /// </summary>
    void FinishRopePhase1()
    {
        ropePhase1 = false;
        Transform rC = GameObject.Find("ropeComeback").transform;

        Vector3 pos = ropeHook.position;
        pos.x = Mathf.Min(pos.x, rope.transform.position.x + 200);
        pos.y = Mathf.Min(pos.y, rope.transform.position.y + 80);

        rC.position = pos;
        ropeHook = rC;

        pup.Tween("ropeComeback", rC.DOLocalMove(rope.transform.parent.parent.InverseTransformPoint(rope.transform.position), 0.5f).SetEase(Ease.OutElastic));
    }
    void StopRope()
    {
        pup.SetUpdate(null, "updateRope", UpdatePhase.MAIN, 0);
        pup.CancelTween("ropeComeback");
    }
    /// <summary>
    /// Switches from the sling scene to scrolling play. The character moves back to x ≈ 141.35, and
    /// the level and camera move left by the same amount, which starts the run distance; e.g. x 900
    /// gives a shift of 758.65. Horizontal velocity is handed to the shared generalSpeed and vX is
    /// zeroed.
    /// </summary>
    void BeginBeginBeginGame()
    {
        float moveX = x - 141.3498f;
        x -= moveX;

        // A non-zero generalSpeed (set by OnLaunch after hitting the opponent) becomes vX first,
        // so the hand-over below keeps it instead of the flight's own vX.
        if(generalSpeed != 0)
        {
            vX = generalSpeed;
        }
        generalSpeed = 0;

        GameHelper.instance.distance = moveX;
        GameHelper.instance.levelContainer.Translate(new Vector3(-moveX, 0, 0));
        GameHelper.instance.camera.transform.Translate(new Vector3(-moveX, 0, 0));
        GameHelper.instance.UpdateDistance();

        generalSpeed = vX;

        // Objects listening for "translateThem" get the same shift so they keep their places
        // relative to the level.
        GameMaster.caller.Call("translateThem", -moveX);

        vX = 0;
        BeginBeginGame();
        GameHelper.instance.TutoSetup();
        GameMaster.caller.Call("launch", 1f);
        MissionMaster2.Call("launch");
        pup.CancelTween("centerMe");
        UI.Get<DistanceLine>("hud_lengthThisRun").InitializeSession();
        GameHelper.instance.camera.toFollow = trans;
        if(!hurted)
        {
            ChangeNormalStance();
        }
        // After a 1.2 s delay the camera zoom eases back to 1 over 1.21 s.
        pup.Tween("ZoomBackToNormalAfterLaunchMan", DOTween.To(() => camZoom.ZoomFactor, (juju) => camZoom.ZoomFactor = juju, 1f, 1.21f).SetEase(Ease.InQuart).SetDelay(1.2f));
        initZ = z;
    }
    /// <summary>
    /// Sets speed and bounce after hitting the opponent in a given stance. Power is launchPower
    /// times launchPercent, at least 14. For an open stance, with power 100 and bounceLvlNorm 0.5,
    /// vY = 47 + 3.3 + 5 = 55.3. "defend" gives vY 30 and power 30, and triggers Electrocuted. The
    /// real start of play is delayed 10 ticks.
    /// </summary>
    void OnLaunch(float launchPercent, string stance)
    {
        float launch_power = launchPower * launchPercent;
        if (launch_power < 14)
        {
            launch_power = 14;
        }

        if (isPaparazzi)
        {
            launch_power *= CharacterStats.pepperSpeedMult;
            PuppetMaster.gameState = GameState.DIALOGUE;
            GameMaster.caller.Call("paparazziPlease");
        }

		pup.SetUpdate(BaseUpdate, "baseUpdate", UpdatePhase.MAIN, 1000000);
        pup.SetUpdate(null, "gravityUpdate", UpdatePhase.MAIN, 0);
        pup.WaitToDo(BeginBeginBeginGame, 10, "beginbeginbegin");

        anim.AnimationCompleted = ChangeNormalStance;

        // Against the first opponent (curOpponent 0), any stance other than open uses base 40
        // instead of 32, and the defend branch is not reached.
        if (SaveObject.Get<Progress>().curOpponent == 0 && stance != "open")
        {
            vY = 40 + launch_power * 0.33f * 0.1f + bounceLvlNorm * 10f;
        }
        else
        {
            if (stance == "open")
            {
                vY = 47 + launch_power * 0.33f * 0.1f + bounceLvlNorm * 10f;
            }
            else if (stance == "defend")
            {
                vY = 30;
                Electrocuted();
                launch_power = 30;
            }
            else
            {
                vY = 32 + launch_power * 0.33f * 0.1f + bounceLvlNorm * 10f;
            }
        }

        generalSpeed = launch_power;
    }

    /// <summary>
    /// Freezes the character for the electrocution animation by removing its main and base updates.
    /// Electrocuted2 restores control after 30 ticks, and play begins after 40 under the same
    /// "beginbeginbegin" key.
    /// </summary>
    void Electrocuted()
    {
        pup.SetUpdate(null, "mainUpdate", UpdatePhase.MAIN, 0);
        pup.SetUpdate(null, "baseUpdate", UpdatePhase.MAIN, 1000000);
		playAnim ("launchElectrocuted", true);
        pup.WaitToDo(Electrocuted2, 30);
        pup.WaitToDo(BeginBeginBeginGame, 40, "beginbeginbegin");
        anim.AnimationCompleted = null;
    }

    /// <summary>
    /// Ends the shock: the game state returns to LEVEL, a normal hurt is applied, and vertical
    /// motion resumes.
    /// </summary>
    void Electrocuted2()
    {
        PuppetMaster.gameState = GameState.LEVEL;
        OnHurt(false);
        pup.SetUpdate(null, "baseUpdate", UpdatePhase.MAIN, 1000000);
        pup.SetUpdate(update, "mainUpdate", UpdatePhase.MAIN, 0);
    }

    /// <summary>
    /// Ends any floating or flapping phase by clearing both air flags and cancelling every related
    /// update and wait.
    /// </summary>
    void cancelFloat()
    {
        sustainingAir = false;
        sustainedAir = false;
        pup.SetUpdate(null, "sustainAir", UpdatePhase.MAIN, 0);
        pup.CancelWaitToDo("sustainAir");
        pup.CancelUpdate("sustainAirUpdate");
        pup.CancelUpdate("polloFlap");
    }
    /// <summary>
    /// Lowest y the character's centre may reach: -635 plus collider radius, minus collider y
    /// offset, plus groundHeightMod. For example, radius 60 with no offset or modifier gives -575.
    /// </summary>
    public float floorY
    {
        get {
            return -635 + myColl.radius - myColl.offset.y + groundHeightMod;
        }
    }
    /// <summary>
    /// Main per-tick rule pass during play: minimum speed, collisions, ground and sky limits, speed
    /// shake, the soft speed cap and bounce detection.
    /// </summary>
    void BaseUpdate()
    {
        if (generalSpeed < minGameSpd && !isDead && !inDoor2)
        {
            generalSpeed = minGameSpd;
        }
        myColl.CheckCollisions();
        if (!inRift)
        {
            // Below the floor the character is put back on it. Outside the rift canGoUnder is the
            // only way past this.
            if (y < floorY)
            {
                if (!canGoUnder)
                {
                    y = floorY;
                    // `&&` binds tighter than `||`, so OnLand is skipped either while rising (vY >
                    // 0) or during a pineapple hook stomp that is neither in cotton candy nor in
                    // infinite stomp mode; the hook code handles that landing.
                    if (isPineapple && !inCottonCandy && stomping && !(currentState is MainCharStateInfiniteStomp) || vY > 0)
                    {
                        return;
                    }
                    currentState.OnLand();
                }
            }
            else if (y > skyPosY)
            {
                if (!stomping || !isPineapple)
                {
                    if (!inCottonCandy)
                    {
                        vY += 20;
                        inCottonCandy = true;
                        timeInCotton = 0;
                        rend.enabled = false;
                        myCottonCandyToActivate.SetActive(true);
                        myCottonCandyAnimator.Play("CottonCandy");
                        numBoulderCreated = 0;
                        stompPoints += 0.5f;
                        pup.SetUpdate(checkIfCottonNow, "checkCotton", UpdatePhase.MAIN, 0);
                    }
                    else
                    {
                        stompPoints += .03f;
                    }
                }
            }
        }

        if (isBison && vY > 0)
        {
            fallStomping = false;
        }

        // Shake strength grows with the excess over the threshold: speed 150 with threshold 100 at
        // scale 1 gives 1.5, so emp = 0.15, and a shake fires every 5 to 14 ticks.
        float shakeAmount = (generalSpeed - minSpdForShake) * tm.timeScale * 0.01f + 1;
        if (shakeAmount > 1)
        {
            if (updateShake-- < 0)
            {
                updateShake = UnityEngine.Random.Range(5, 15);
                float emp = shakeAmount * 0.1f;
                GameHelper.instance.shaker.Shake(0.5f, new Vector2(
                    Mathf.Max(0, UnityEngine.Random.Range(-80f + emp * 8, 30f + emp * 3)) * emp,
                    Mathf.Max(0, UnityEngine.Random.Range(-80f + emp * 8, 30f + emp * 3)) * emp),
                    UnityEngine.Random.Range(11, 24), 180f);
            }
        }
        bool inBarrel = false;
        if (currentState is MainCharStateBarrel)
        {
            inBarrel = ((MainCharStateBarrel)currentState).inBarrel;
        }
        // Speed above maxSpd is not cut off but decays: at time scale 1 the excess shrinks 0.25%
        // per tick, e.g. max 200 and speed 240 gives 239.9. The barrel mode is exempt while inside
        // a barrel.
        if (generalSpeed > maxSpd && !inBarrel)
        {
            float excess = generalSpeed - maxSpd;
            excess *= Mathf.Lerp(1, 0.9975f, tm.timeScale);
            generalSpeed = maxSpd + excess;
        }
        // A change from falling to rising counts as a bounce; the mission event is sent 2 ticks
        // later.
        if (lvY < 0 && vY > 0)
        {
            pup.WaitToDo(() =>
            {
                MissionMaster2.Call("bounce");
            }, 2);
        }
        lvY = vY;
    }
    /// <summary>
    /// Holds the character 50 units above the sky line while vY climbs by 1 per tick against
    /// updateGravity's pull. When vY goes negative, or a door is entered, it starts a cotton-candy
    /// dive at -75.
    /// </summary>
    void checkIfCottonNow()
    {
        y = skyPosY + 50;
        vY += 1;
        if (vY < 0 || inDoor2)
        {
            vY = -75;
            stomping = true;
            EnterCottonCandy();
        }
    }

    /// <summary>
    /// Starts the cotton-candy dive: it leaves any special mode, clears the hurt state, plays the
    /// dive pose and stops the sky hold.
    /// </summary>
    void EnterCottonCandy()
    {
        QuitSpecial();
        AudioController.Play("BB3_SFX_Cotton_Candy_Crash_Whistle");
        hurted = false;
        playAnim("att2");
        timeInCotton = 0;
        pup.SetUpdate(null, "checkCotton", UpdatePhase.MAIN, 0);
    }

    /// <summary>
    /// Picks a fresh attack stance. The optional parameters let it serve as the animator's
    /// AnimationCompleted callback, which it clears at once so it runs only once per assignment.
    /// </summary>
    void ChangeNormalStance(tk2dSpriteAnimator arg1 = null, tk2dSpriteAnimationClip arg2 = null)
    {
        anim.AnimationCompleted = null;
        switchedAttack = true;

        currentAttack = GetNewAtt();

        if (!inDoorMode)
        {
            if (!stomping)
            {
                playAnim("att" + currentAttack);
            }
        }
        else
        {
            playAnim("attackDoor");
        }

    }
    /// <summary>
    /// Random stance number, drawn with a wider range for the bison (7 values) than for the other
    /// characters (5 values).
    /// </summary>
    public int GetNewAtt()
    {
        int random = (int)(UnityEngine.Random.value * 7 + 1);
        
        if (!isBison)
        {
            random = (int)(UnityEngine.Random.value * 5 + 1);
        }

        return random;
    }

    /// <summary>
    /// Ground contact handler that currentState forwards to. BeginBounce must run first so the
    /// stomp flags are captured before EndBounce clears them.
    /// </summary>
    public void OnLand()
    {
        BeginBounce();
        // Dying into the ground while inside a door ends the round at once.
        if (isDead && inDoorMode)
        {
            endOfRound("ground");
            return;
        }
        StompCooldown(2);
        MissionMaster2.Call("touchGround");
        switchedAttack = false;
        if (inDoor2)
        {
            attackedSomeone = false;
            touchedEnems.Clear();
        }
        // Reads as stomping || (fallStomping && y < -500). A free-fall stomp softens the rebound
        // to 75% of vY. A stomp landing then triggers LandStomp unless dead.
        if (stomping || fallStomping && y < -500)
        {
            if (fallStomping && !stomping)
            {
                vY *= 0.75f;
                MissionMaster2.Call("freeFallStomp");
            }
            if (!stomping && !stompedOnSomeone && !fallStomping)
            {
                currentState.BounceOnGround();
            }
            if (!isDead)
            {
                LandStomp();
            }
        }
        else
        {
            AudioController.Play("groundImpact");
            if (!attackedSomeone)
            {
                currentState.BounceOnGround();
            }

        }
        cancelFloat();
        touchedGround = true;
        EndBounce();
        // A landing during the ending sequence switches to the ending state, unless inside a door.
        if (GameHelper.instance.isEnding && !inDoorMode)
        {
            EndGame();
        }
    }

    /// <summary>
    /// Pushes the character up at 50 and re-applies that one tick later, then marks the run
    /// finished and installs the ending state.
    /// </summary>
    private void EndGame()
    {
        vY = 50;
        pup.WaitToDo(() =>
        {
            vY = 50;
        }, 1);
        finished = true;
        currentState = new MainCharStateEnding();
        if(isBison)
            stopFreeFallStompAnim();
    }

    /// <summary>
    /// Must run before any code that clears stomping or fallStomping in the same landing.
    /// </summary>
    public void BeginBounce()
    {
		wasStomping = (stomping || fallStomping);
    }
    /// <summary>
    /// A held pollo stomp is cancelled right away. The stomp and attack flags are cleared one tick
    /// later under "endBounce", unless the character may currently go underground.
    /// </summary>
    public void EndBounce()
    {
        if (holdingBackStomp1)
        {
            Unclick(true);
        }
        pup.WaitToDo(() =>
        {
            if (canGoUnder)
            {
                return;
            }
            fallStomping = wasStomping = stomping = stompedOnSomeone = attackedSomeone = false;
        }, 1, "endBounce");
    }
    /// <summary>
    /// Ground bounce without a stomp. In cotton candy it becomes a stomp landing. Outside doors it
    /// rebounds, plays a hurt and costs speed. Inside a door it costs less speed and rebounds with
    /// at least calcFinalRebound(26..31); 4 × vY is negative while falling, so the rebound usually
    /// wins.
    /// </summary>
    public void BounceOnGround()
    {
        if (inCottonCandy || inCotton3)
        {
            LandStomp();
            return;
        }
        if (!inDoor2)
        {
            CalculateReboundOnGround();
            OnHurt();
            LoseSpeedOnGround();
        }
        else
        {
            LoseSpeedOnGround(true);
            vY = Mathf.Max(vY * 4, calcFinalRebound(UnityEngine.Random.Range(26, 32)));
        }
    }

    /// <summary>
    /// Sets vY now and again one tick later, so a change made by other code in between does not
    /// keep.
    /// </summary>
    public void SetvYAfter(float speed)
    {
        vY = speed;
        pup.WaitToDo(() =>
        {
            vY = speed;
        }, 1);
    }

    public void CalculateReboundOnGround()
    {
        vY = calcFinalRebound(UnityEngine.Random.Range(28, 32));
    }

    /// <summary>
    /// Stomp impact on the ground or an air target. It sends the mission events, starts a cooldown
    /// and a fresh bounce snapshot, and rebounds with at least calcFinalRebound(35). The explosion
    /// depends on mode: normal stomp explosion, cotton-candy crash, or none in infinite stomp. The
    /// state's own LandStomp runs last.
    /// </summary>
    void LandStomp()
    {
        if (isDead)
        {
            return;
        }
        if (!hurted)
        {
            playAnim("att1Impact");
        }

        MissionMaster2.Call("startStomp");

        pup.WaitToDo(() =>
        {
            MissionMaster2.Call("stompFinished");
        }, 5);


        StompCooldown(2);
        BeginBounce();
        if (!canGoUnder)
        {
            vY = calcFinalRebound(35);
        }

        if (!inCottonCandy)
        {
            if (!(currentState is MainCharStateInfiniteStomp))
            {
                AudioController.Play("BB3_SFX_Rocketslam_Ground_Impact");
                StompExplosion();
                if (isPineapple)
                {
                    HookFinish(true);
                }
            }
        }
        else
        {
            CottonCandyExplosion();
        }
        switchedAttack = false;
        currentState.LandStomp();
        EndBounce();
    }

    /// <summary>
    /// Cotton-candy crash: a forced horizontal boost, an explosion near the floor, a short
    /// zoom-and-slow-motion beat, and a 43..46 vertical rebound applied over two ticks. canGoUnder
    /// is held for two ticks, and inCotton2 starts the aftermath phases read by updateGravity.
    /// </summary>
    void CottonCandyExplosion()
    {
        AudioController.Play("BB3_SFX_Cotton_Candy_Crash_impact");
        MissionMaster2.Increment("cottonCandyImpact", 1);
        receiveHorizontalBoost(35f, 0.75f, true);
        y = floorY + 5;
        GameObject psGO = Puppet.instantiate("MainCharEffects/cottonExplosion", transform.position + new Vector3(vX, -20, -10));
        psGO.transform.parent = transform.parent;
        psGO.GetComponent<Explosion>().init2();

        inCottonCandy = false;
        UnFocusOnBurrito(1f, .1f);
        ZoomTo(1.3f, 0.55f, 1.2f, Ease.OutQuad);
        SlowMoFade(0.04f, 5, 0.1f, 0.1f);
        pup.WaitToDo(() =>
        {
            ZoomTo(0.8f, 0.55f, 1.2f, Ease.OutQuad);
        }, 2);
        SetvYAfter(UnityEngine.Random.Range(43, 47));

        canGoUnder = true;
        GameHelper.instance.shaker.Shock(0.3f, new Vector2(50, -150), 15, 0.01f);
        pup.WaitToDo(() => {
            canGoUnder = false;
        }, 2);
        wasStomping = stomping = false;
        inCotton2 = true;
        myCottonCandyAnimator.Stop();
        rend.enabled = true;

        // Two ticks later either five boulders are spawned around the cloud or, inside a door, the
        // cake manager carves sections within 500 units.
        pup.WaitToDo(() =>
        {
            GameHelper.instance.spawnParticles(this, "enemies/02_particles/CottonCandyImpactOozePart", 110, -85, 0, -25, false, -26);
            if (!inDoor2)
            {
                numBoulderCreated = 0;
                Puppet.instantiate("MainCharEffects/CottonBoulder", myCottonCandyToActivate.transform.position + new Vector3(-88, 38, -40));
                Puppet.instantiate("MainCharEffects/CottonBoulder", myCottonCandyToActivate.transform.position + new Vector3(65, 70, -40));
                Puppet.instantiate("MainCharEffects/CottonBoulder", myCottonCandyToActivate.transform.position + new Vector3(190, 50, -40));
                Puppet.instantiate("MainCharEffects/CottonBoulder", myCottonCandyToActivate.transform.position + new Vector3(-200, 95, -40));
                Puppet.instantiate("MainCharEffects/CottonBoulder", myCottonCandyToActivate.transform.position + new Vector3(-57, 152, -40));
            }
            else
            {
                CakePartManager.currentManager.touchChar = false;
                CakePartManager.currentManager.VerifyDistanceSections(transform.position, 500);
            }
        }, 2, "SpawnCrashCottonPart");

        GameHelper.instance.spawnParticles(this, "enemies/02_particles/CottonCandyPart", -10, myCottonCandyToActivate.transform.position.y - transform.position.y + 100, -16, -14, false, 0);
        myCottonCandySpr.scale = Vector3.one;
        myCottonCandyToActivate.SetActive(false);
    }

    /// <summary>
    /// Bursts the cloud into particles and re-parents it to the character at its rest offset,
    /// hidden.
    /// </summary>
    void CottonCandyAnimCompleted()
    {
        GameHelper.instance.spawnParticles(this, "enemies/02_particles/CottonCandyPart", 0, myCottonCandyToActivate.transform.position.y - transform.position.y - 25, -16, -14, false, 0);
        myCottonCandySpr.scale = Vector3.one;
        myCottonCandyToActivate.transform.parent = trans;
        myCottonCandyToActivate.transform.localPosition = new Vector3(20, -45, -30);
        myCottonCandyToActivate.SetActive(false);
    }

    /// <summary>
    /// Upward speed after a ground contact. It scales the impact speed by a factor that grows with
    /// bounciness and world speed, capped at 0.8, with a floor of minRebound. Example: speed 100,
    /// bounceLvlNorm 0.5, vY -60, minRebound 28. The floor becomes 28 + 6 + 5 = 39. The base
    /// becomes 60 + 6 = 66, times min(0.65 + 0.033, 0.8) = 0.683, giving ≈ 45.1, which beats 39.
    /// </summary>
    public float calcFinalRebound(float minRebound = 0, float bounceAbsorb = 0)
    {
        float base_vY = 0;

        float bonusBounce = Mathf.Min(generalSpeed * 0.05f, 6);
        minRebound += (bounceLvlNorm * 12) + bonusBounce;

        // For a pineapple hook stomp, e.g. a starting distance of 750 gives 50 + 18 × 0.5 = 59.
        if (isPineapple && stomping)
        {
            //pineapple stomp (speed too high with seafood pineapples, especially with high bounciness)
            base_vY = (50 + (18 * Mathf.Min(pineappleHookDistToTarget / 1500f, 1)));
        }
        else
        {
            base_vY = Mathf.Abs(vY);
        }

        base_vY += (bounceLvlNorm * 12);

        float toAdd = 0.6f + (bounceLvlNorm * 0.1f);

        // Speed factor that rises 0.00033 per unit up to speed 200 (0.066), then at half that
        // slope.
        float factor2;
        if(generalSpeed < 200)
        {
            factor2 = (generalSpeed) * 0.00033f;
        }
        else
        {
            factor2 = (0.066f + ((generalSpeed - 200) * 0.000165f));
        }
        
        base_vY *= Mathf.Min(toAdd + factor2, 0.8f);

        base_vY *= (1 - bounceAbsorb);
        base_vY = Mathf.Max(base_vY, minRebound);

        return base_vY;
    }

    /// <summary>
    /// Spawns the stomp explosion under the character, the bison having its own prefab, and parents
    /// it to the character's parent so it stays put in the level.
    /// </summary>
    public void StompExplosion()
    {
        GameObject psGO;
        if(isBison)
        {
            psGO = Puppet.instantiate("MainCharEffects/burritoStompExplosion",
            transform.position + new Vector3(vX, -myColl.radius + 30 - groundHeightMod, -10));
        }
        else
        {
            psGO = Puppet.instantiate("MainCharEffects/stompExplosion",
                transform.position + new Vector3(vX, -myColl.radius + 30 - groundHeightMod, -10));
        }
        psGO.transform.parent = transform.parent;
        psGO.GetComponent<Explosion>().init2();
    }

    /// <summary>
    /// Speed lost on a plain ground bounce; a result below 9 ends the run. The multiplier falls
    /// with level step or rift depth, rises with friction upgrades, and is clamped to [0.95, 1].
    /// Example: step 2 with upgrade average 1 gives 0.98 - 0.04 + 0.025 = 0.965.
    /// </summary>
    void LoseSpeedOnGround(bool inDoor = false)
    {
        float multi;

        if (GameHelper.instance.riftLevel == 0)
        {
            multi = Mathf.Clamp(0.98f - (GameHelper.instance.currentStep * 0.02f) + GameHelper.avgUpgLvlsForFriction * 0.025f, 0.95f, 1);
        }
        else
        {
            multi = Mathf.Clamp(0.90f - (GameHelper.instance.riftLevel * 0.00667f * GameHelper.riftLevelMultiplier) + GameHelper.avgUpgLvlsForFriction * 0.02f, 0.95f, 1);
        }

        // Inside a door two thirds of the remaining loss is forgiven, e.g. 0.965 becomes ≈ 0.988.
        if (inDoor)
        {
            multi += (1 - multi) * 0.66f;
        }
            
        generalSpeed *= multi;

        // Flat slowdown from calcSpeedBonusBasedOnStrugglSpd, at most -2. Inside a door it is cut
        // to a third but still at least -2. A fixed extra 2 is then taken off.
        float spdBoost = calcSpeedBonusBasedOnStrugglSpd(FieldStats.groundSlowing + speedAddGround, GameHelper.targetHelpSpdBoost, generalSpeed, 0.5f);

        spdBoost = Mathf.Min(spdBoost, -2);
        if (inDoor)
        {
            GameHelper.instance.shaker.Shock(0.1f, new Vector2((UnityEngine.Random.value > 0.5f ? -8 : 8), -8), 10, 0.1f);
            spdBoost = Mathf.Max(spdBoost * 0.33f, -2);
        }
        else
        {
            GameHelper.instance.shaker.Shock(0.1f, new Vector2((UnityEngine.Random.value > 0.5f ? -20 : 20), -20), 20, 0.1f);
        }

        generalSpeed += spdBoost;

        generalSpeed -= 2;
        if (generalSpeed < 9)
        {
            generalSpeed = 0;
            endOfRound("ground");
        }
    }
    /// <summary>
    /// Hurt reaction: spin, a small vertical nudge and a hurt animation. Spin speed grows with the
    /// square root of world speed: speed 100 with a roll of 0.5 gives vR = -1 - 10 × 1.5 = -16. The
    /// vY nudge lies between -2 and +3.
    /// </summary>
    public void OnHurt(bool onPolice = false)
    {
        hurted = true;
        float result = UnityEngine.Random.value;
        vR = -result * 2 - Mathf.Sqrt(generalSpeed) * (1 + result);
        vY += ((result) * -5 + 3);

        transform.rotation = Quaternion.Euler(Vector3.zero);

        if (onPolice && !stoppedByPolice)
        {
            //hurt by Polis
            theCopThatHurts.SetActive(true);
            // playAnim may refuse the animation, so the cop sprite is placed according to the
            // animation actually playing, with one pose set for each character type.
            playAnim("hurtPolice" + (int)(UnityEngine.Random.value * 3 + 1));
            if (isBison)
            {
                if (currentAnim == "hurtPolice1")
                {
                    theCopThatHurts.transform.localPosition = new Vector3(-84, 108, 0);
                    theCopThatHurts.transform.eulerAngles = new Vector3(0, 0, 267);
                }
                else if (currentAnim == "hurtPolice2")
                {
                    theCopThatHurts.transform.localPosition = new Vector3(75, 99, 0);
                    theCopThatHurts.transform.eulerAngles = new Vector3(0, 0, 171);
                }
                else
                {
                    theCopThatHurts.transform.localPosition = new Vector3(57, -60, 0);
                    theCopThatHurts.transform.eulerAngles = new Vector3(0, 0, 74);
                }
            }
            else if (isPollo)
            {
                if (currentAnim == "hurtPolice1")
                {
                    theCopThatHurts.transform.localPosition = new Vector3(119, 46, 0);
                    theCopThatHurts.transform.eulerAngles = new Vector3(0, 0, 151);
                }
                else if (currentAnim == "hurtPolice2")
                {
                    theCopThatHurts.transform.localPosition = new Vector3(-91, 95, 0);
                    theCopThatHurts.transform.eulerAngles = new Vector3(0, 0, 256);
                }
                else
                {
                    theCopThatHurts.transform.localPosition = new Vector3(-72, 64, 0);
                    theCopThatHurts.transform.eulerAngles = new Vector3(0, 0, 246);
                }
            }
            else
            {
                if (currentAnim == "hurtPolice1")
                {
                    theCopThatHurts.transform.localPosition = new Vector3(104, 15, 0);
                    theCopThatHurts.transform.eulerAngles = new Vector3(0, 0, 118.5f);
                }
                else if (currentAnim == "hurtPolice2")
                {
                    theCopThatHurts.transform.localPosition = new Vector3(-64, -75, 0);
                    theCopThatHurts.transform.eulerAngles = new Vector3(0, 0, -19);
                }
                else
                {
                    theCopThatHurts.transform.localPosition = new Vector3(-82, -83, 0);
                    theCopThatHurts.transform.eulerAngles = new Vector3(0, 0, 349);
                }
            }
        }
        else
        {
            playAnim("hurt" + (int)(UnityEngine.Random.value * 3 + 1));
            rolling = false;
            Puppet.instantiate("MainCharEffects/SplurtBoucaneHitGround", transform.position + new Vector3(0, -40, -150));
        }
        pup.SetUpdate(HurtUpdate, "displayUpdate", UpdatePhase.MAIN, 0);
    }

    /// <summary>
    /// Spins the character each tick, at least 0.4 degrees clockwise.
    /// </summary>
    public void HurtUpdate()
    {
        transform.Rotate(new Vector3(0, 0, Mathf.Min(vR * tm.timeScale, -0.4f)));
    }

    /// <summary>
    /// World scroll speed stored on GameHelper; each write also sends the new and previous values
    /// to the speedometer.
    /// </summary>
    public float generalSpeed
    {
        get
        {
            return GameHelper.instance.generalSpeed;
        }
        set
        {
            float lastSpeed = GameHelper.instance.generalSpeed;
            GameHelper.instance.generalSpeed = value;
            speedometer.SetSpeed(value, lastSpeed);
        }
    }

    /// <summary>
    /// Blocks stomping for `time` ticks under the "stompCooldown" key. A pending cooldown whose
    /// time is already at least as long is left in place. When it ends it also clears the
    /// stepped-on-gummy marker.
    /// </summary>
    public void StompCooldown(int time)
    {
        Delay d = pup.GetWaitToDo("stompCooldown");
        if(d != null)
        {
            if(d.time >= time)
            {
                return;
            }
        }
        inStompCooldown = true;
        pup.WaitToDo(() =>
        {
            inStompCooldown = inStompCooldownSteppedOnGummy = false;
        }, time, "stompCooldown");
    }
    bool inStompCooldownSteppedOnGummy;
    bool inStompCooldown;
    /// <summary>
    /// Enters normal play. It sets the normal state and the default camera, and schedules stomp
    /// control (12 ticks) and the fuel call (30). Speed and base rules move to the late phase, and
    /// the launch gravity update is removed.
    /// </summary>
    void BeginBeginGame()
    {
        rope = null;
        MainCharState.lastState = null;
        currentState = new MainCharStateNormal();
        GameHelper.instance.camera.wantedPosition = defaultCamPos;

        camZoom = Cameraman.inst.GetComponent<tk2dCamera>();

        if (!called)
        {
            pup.WaitToDo(BeginStompControl, 12);
            pup.WaitToDo(() =>
            {
                GameMaster.caller.Call("callFuel");
            }, 30);
            // The pollo tutorial pop-up appears once ever, 30 ticks in, on the first pollo run.
            if (isPollo && !SaveObject.Get<Progress>().polloPlayed)
            {
                SaveObject.Get<Progress>().polloPlayed = true;
                pup.WaitToDo(() =>
                {
                    UI.GetPage("pop_tutoPollo", true).Show(false, false);
                }, 30);
            }
            GameMaster.caller.Call("BeginBeginGame");
        }

        heightForCam = y;
        if (shadow)
        {
            shadow.enable();
        }
        pup.SetUpdate(speedUpdate, "SpeedUpdate", UpdatePhase.LATE, 0);
        pup.SetUpdate(BaseUpdate, "baseUpdate", UpdatePhase.LATE, 0);
        pup.SetUpdate(null, "gravityUpdate", UpdatePhase.MAIN, 0);

        initx = x;

        AudioController.SetCategoryVolume("BGM", 1.0f);
        AudioController.PlayMusic ("gameplay1", 1.0f, 0.0f, 0.0f);

        isLaunching = false;

        if(!SaveObject.Get<Progress>().portalOpen)
        {
            MissionMaster2.Call("notInRift");
        }
    }
    /// <summary>
    /// Tweens the camera zoom to `amount`. With a resetTime it returns to 1 after that delay, over
    /// backTime, which defaults to 2.2 × time (0.55 gives 1.21). In door mode any zoom-out below 1
    /// is ignored. New calls replace the "ZoomCam" tween on pup.
    /// </summary>
    public void ZoomTo(float amount, float time = 0.55f, float resetTime = 1.2f, Ease easeType = Ease.OutQuad, float backTime = -1)
    {
        if(inDoorMode && (amount < 1))
        {
            return;
        }
        if(backTime == -1)
        {
            backTime = time * 2.2f;
        }
        if (resetTime == 0)
        {
            pup.Tween("ZoomCam", DOTween.To(() => camZoom.ZoomFactor, (x) => camZoom.ZoomFactor = x, amount, time).SetEase(easeType));
        }
        else
        {
            pup.Tween("ZoomCam", DOTween.To(() => camZoom.ZoomFactor, (x) => camZoom.ZoomFactor = x, amount, time).SetEase(easeType), DOTween.To(() => camZoom.ZoomFactor, (x) => camZoom.ZoomFactor = x, 1f, backTime).SetEase(Ease.InQuart).SetDelay(resetTime));
        }
    }

    /// <summary>
    /// Same as ZoomTo, but the tween runs on GameMaster.allPlaysPuppet, so it does not depend on
    /// this character's scheduler.
    /// </summary>
    public void ZoomTo2(float amount, float time = 0.55f, float resetTime = 1.2f, Ease easeType = Ease.OutQuad, float backTime = -1)
    {
        if (inDoorMode && (amount < 1))
        {
            return;
        }
        if (backTime == -1)
        {
            backTime = time * 2.2f;
        }
        if (resetTime == 0)
        {
            GameMaster.allPlaysPuppet.Tween("ZoomCam", DOTween.To(() => camZoom.ZoomFactor, (x) => camZoom.ZoomFactor = x, amount, time).SetEase(easeType));
        }
        else
        {
            GameMaster.allPlaysPuppet.Tween("ZoomCam", DOTween.To(() => camZoom.ZoomFactor, (x) => camZoom.ZoomFactor = x, amount, time).SetEase(easeType), DOTween.To(() => camZoom.ZoomFactor, (x) => camZoom.ZoomFactor = x, 1f, backTime).SetEase(Ease.InQuart).SetDelay(resetTime));
        }
    }

    tk2dCamera camZoom;
    float initialCameraZoom;
    void EaseToSupposedZoom()
    {
        initialCameraZoom = camZoom.ZoomFactor;
        myZoomInfluence = 0;
    }
    void UpdateCameraZoom()
    {
        if (inDoorMode)
        {
            return;
        }
    }

    float GetZoomFromHeight(float heightForCam)
    {
        return currentState.GetZoomFromHeight(heightForCam);
    }

    void UpdateCameraZoomLerp()
    {
        UpdateHeightForCam();
    }

    public float heightForCam;
    bool lastWasHigher;
    /// <summary>
    /// Tracks the highest y reached for camera framing. When a descent begins, heightForCam eases
    /// to -500 over 1.8 s after a 2.3 s delay, and climbing above the stored peak again cancels
    /// that tween.
    /// </summary>
    void UpdateHeightForCam()
    {
        if (heightForCam < y)
        {
            heightForCam = y;
            if(!lastWasHigher)
            {
                pup.CancelTween("lowerCamHeight");
            }
            lastWasHigher = true;
        }
        else if (lastWasHigher)
        {
            lastWasHigher = false;
            pup.Tween("lowerCamHeight", DOTween.To(() => heightForCam, (x) => heightForCam = x, -500, 1.8f).SetEase(Ease.InOutSine).SetDelay(2.3f));
        }
    }
    void BeginStompControl()
    {
        MainCharState.canControl = true;
    }




    /// <summary>
    /// Input entry point for stomps. When a stomp is not allowed, the "badStomp" call is made only
    /// when the charge is below 1 in normal state. A limited 5-count update then retries, so a
    /// press made during a cooldown can still fire; after Stomp, stomping is true, so the retry
    /// cannot stomp twice.
    /// </summary>
    public void TryToStompOnInput()
    {
        if (!canStomp)
        {
            if (_stompPoints < 1 && inNormalState)
            {
                Master.caller.Call("badStomp");
            }
            PuppetMaster.GetStaticPuppet(GameState.ALL).SetLimitedUpdate(checkIfCanStompLater, "checkStompLater", 5, UpdatePhase.MAIN, 0);
        }
        else
            Stomp();
    }

    /// <summary>
    /// Tweens myKick out to `amount` and back to 0. Through the myKick setter this pushes x left of
    /// initx and shifts the camera by a quarter, e.g. 250 gives x = initx - 250 and a camera offset
    /// of 62.5.
    /// </summary>
    public void Kickback(float amount = 250, float kickTime = 0.1f, float sustain = 0, float easeBack = 0.9f, Ease kickEase = Ease.OutCubic, Ease backEase = Ease.InOutQuad)
    {
        pup.Tween("kickback",
        DOTween.To(() => myKick, (x) => myKick = x, amount, kickTime).SetEase(kickEase),
        DOTween.To(() => myKick, (x) => myKick = x, 0, easeBack).SetEase(backEase).SetDelay(kickTime + sustain));
    }

    /// <summary>
    /// Setting 1000 is clamped to the maximum by stompPoints and drawn as a special refill.
    /// </summary>
    private void UseFuelFajita()
    {
        if (SaveObject.Get<Progress>().fuelFajita > 0)
        {
            stompPoints = 1000;
            SaveObject.Get<Progress>().fuelFajita--;
        }
    }

    void checkIfCanStompLater()
    {
        if (canStomp)
        {
            Stomp();
        }
    }
    /// <summary>
    /// Starts a stomp. It ends floating and hurt, spends one charge unless infiniteStomp, then
    /// either throws the pineapple hook or dives. The dive sets vY = min(-45, vY - 5), e.g. rising
    /// at 20 becomes -45 and falling at -60 becomes -65.
    /// </summary>
    void Stomp()
    {
        cancelFloat();
        if (hurted)
        {
            hurted = false;
        }
        fallStomping = false;
        stomping = true;
        if (!infiniteStomp)
        {
            stompPoints--;
        }
        if (isPineapple && !(currentState is MainCharStateInfiniteStomp))
        {
            BeginHook();
        }
        else
        {
            if (currentState is MainCharStateInfiniteStomp)
            {
                ((MainCharStateInfiniteStomp)currentState).OnStomp();
            }
            playAnim("stomp");
            vY = Mathf.Min(-45, vY - 5);
            // The pollo first slows (vY × 0.8) and holds the stomp. BeginSustain starts after 5
            // ticks and Unclick forces the release after 45; the rockets fire only at release.
            if (isPollo && !(currentState is MainCharStateInfiniteStomp))
            {
                MissionMaster2.Call("flyingPollo");
                vY *= 0.8f;
                flyAud = AudioController.Play("BB3_SFX_ElPollo_Flap_Fly");
                holdingBackStomp1 = true;
                pup.WaitToDo(BeginSustain, 5, "beginSustain");

                pup.WaitToDo(Unclick, 45, "unholdbackStomp", UpdatePhase.LATE, -10000);

                pup.SetUpdate(rotateForDive, "rotateForDive", UpdatePhase.MAIN, 0);
                playAnim("stompHold");
            }
            else
            {
                // The rockets are shown after playAnim("stomp"), because a successful playAnim
                // hides them.
                if (!infiniteStomp)
                {
                    rocket1.Show();
                    rocket2.Show();
                    burstStompBoucane();
                }
            }
        }
    }

    /// <summary>
    /// Shows the bison's free-fall flame: it plays "ignition" and then hands over to the looping
    /// clip through AnimationCompleted. Nothing happens once the run is finished or ending.
    /// </summary>
    public void startFreeFallStompAnim()
    {
        if(!finished && !finished2 && !(currentState is MainCharStateEnding))
        {
            freeFallStompGO.SetActive(true);
            freeFallStompAnimator.Play("ignition");
            freeFallStompAnimator.AnimationCompleted = LoopFreeFallStompAnim;
        }
    }

    public void stopFreeFallStompAnim()
    {
        freeFallStompGO.SetActive(false);
        freeFallStompAnimator.AnimationCompleted = null;//do not forget
        freeFallStompAnimator.Stop();
    }
    /// <summary>
    /// Tilts the pollo toward its vertical speed, using only a quarter of a downward speed. vY -40
    /// gives atan2(-10, 32) ≈ -17°, and vY 32 gives 45°.
    /// </summary>
    void rotateForDive()
    {
        float angle = Mathf.Atan2(vY > 0 ? vY : vY * 0.25f, 32) * Mathf.Rad2Deg;
        myTrans.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }
    /// <summary>
    /// Second phase of the pollo hold: vY is damped again and HoldBackStomp takes over each tick.
    /// </summary>
    void BeginSustain()
    {
        stomping = true;
        vY *= 0.8f;
        pup.SetUpdate(HoldBackStomp, "holdBackStomp", UpdatePhase.MAIN, 0);
    }
    /// <summary>
    /// Pulls vY upward each tick: ×0.96 then +5, and another +5 while vY ≤ 6. For example -30
    /// becomes -18.8. Once vY passes 39 the hold pose returns and the dive tilt stops.
    /// </summary>
    void HoldBackStomp()
    {
        vY *= 0.96f;
        vY += 5;
        if (vY > 6)
        {
            playAnim("stompDive");
        }
        else
        {
            vY += 5;
        }
        if (vY > 39)
        {
            playAnim("stompHold");
            myTrans.rotation = new Quaternion();
            pup.SetUpdate(null, "rotateForDive", UpdatePhase.MAIN, 0);
            pup.SetUpdate(null, "holdBackStomp", UpdatePhase.MAIN, 0);
        }
    }
    internal void Unclick()
    {
        Unclick(false);
    }
    /// <summary>
    /// Ends the pollo hold. The mission event depends on whether the ground was touched since the
    /// last release, the flap sound and every hold timer stop, and the tilt resets while stomping.
    /// </summary>
    internal void Unclick(bool onCancel)
    {
        if(!touchedGround)
        {
            MissionMaster2.Call("notFlyingPollo");
        }
        else
        {
            MissionMaster2.Call("notFlyingPollo2");
        }
        touchedGround = false;
        if(flyAud)
        {
            flyAud.Stop();
            flyAud = null;
        }
        pup.SetUpdate(null, "rotateForDive", UpdatePhase.MAIN, 0);
        pup.SetUpdate(null, "holdBackStomp", UpdatePhase.MAIN, 0);
        pup.CancelWaitToDo("beginSustain");
        pup.CancelWaitToDo("unholdbackStomp");
        pup.CancelWaitToDo("holdBack2");

        if(stomping)
        {
            myTrans.rotation = new Quaternion();
        }

        // A cancel only drops the hold. A real release outside a door fires the rockets and dives
        // at min(-55, vY - 10); inside a door the stomp is just dropped.
        if(onCancel)
        {
            holdingBackStomp1 = false;
        }
        else if (holdingBackStomp1)
        {
            holdingBackStomp1 = false;
            playAnim("stomp");
            if (inDoor2)
            {
                stomping = false;
            }
            else
            {
                rocket1.Show();
                rocket2.Show();
                burstStompBoucane();
                vY = Mathf.Min(-55, vY - 10);
            }
        }
    }
    /// <summary>
    /// Pineapple stomp: it throws the hook with a small upward vY of 15 and picks a target.
    /// </summary>
    void BeginHook()
    {
        MissionMaster2.Call("beginHook");
        AudioController.Play("BB3_SFX_Pineapple_Hook_Throw");
        playAnim("stomp");
        hooking = true;
        vY = 15;
        ChooseGummyToAim();
    }
    /// <summary>
    /// Picks a hook target from colliders inside a four-point area around the character reaching
    /// far ahead and below. The highest priority wins; ties go to the one nearer a point 200 below
    /// the character. With no target the hook goes to the ground after 5 ticks; the rockets show
    /// after 8 either way.
    /// </summary>
    void ChooseGummyToAim()
    {
        Vector2 pos = transform.position;
        List<FakeCollider> gumms = FakeCollider.GetAllInCustomCoords(pos + new Vector2(-110, 150), pos + new Vector2(-300, -1600), pos + new Vector2(200, 150), pos + new Vector2(1900, -1500));
        int j = gumms.Count;
        BasicEnemy finalGum = null;
        Transform finalGumTr = null;
        // -10 means "nothing chosen yet", so the first candidate is taken whatever its priority.
        int teste = -10;
        EnemyVictim finalVictim = null;
        Vector3 diff44 = new Vector3(0, -200, 0);
        while (j-- > 0)
        {
            BasicEnemy e = gumms[j].GetComponentInParent<BasicEnemy>();
            if (e != null)
            {
                if (teste < -1)
                {
                    finalGum = e;
                    teste = e.priority;
                    finalGumTr = e.transform;
                }
                else
                {
                    if (e.priority > teste || (e.priority == teste && (e.transform.position - (transform.position + diff44)).sqrMagnitude < (finalGumTr.transform.position - (transform.position + diff44)).sqrMagnitude))
                    {
                        finalGum = e;
                        teste = e.priority;
                        finalGumTr = e.transform;
                    }
                }
            }
            else
            {
                EnemyVictim victim = gumms[j].GetComponentInParent<EnemyVictim>();
                if (victim != null)
                {
                    // Victims take part with a priority of at least 2.
                    if (victim.enemyPriority < 2) {
                        victim.enemyPriority = 2;
                    }
                    if (teste < -1)
                    {
                        finalGumTr = victim.transform;
                        teste = victim.enemyPriority;
                        finalVictim = victim;
                    }
                    else
                    {
                        if (victim.enemyPriority > teste || (victim.enemyPriority == teste && (victim.transform.position - (transform.position + diff44)).sqrMagnitude < (finalGumTr.transform.position - (transform.position + diff44)).sqrMagnitude))
                        {
                            finalVictim = victim;
                            teste = victim.enemyPriority;
                            finalGumTr = victim.transform;
                        }
                    }
                }
            }
        }
        if ((finalGum != null || finalVictim != null) && teste > -1)
        {
            // A chosen victim is turned back into its enemy before hooking, so the hook follows a
            // live BasicEnemy.
            if (finalVictim != null) {
                finalGum = finalVictim.RevertToEnemy(true);
            }
            hookToEnemy(finalGum);
        }
        else
        {
            pup.WaitToDo(() =>
            {
                hookToGround();
            }, 5, "hookBegin");
        }
        pup.WaitToDo(() =>
        {
            rocket1.Show();
            rocket2.Show();
            burstStompBoucane();
        }, 8, "showPineRockets");
    }
    /// <summary>
    /// Hooks the shared ground grab point under the character, records the height as the hook
    /// distance, and stops vertical updates until HookFinish resumes them. The pull speed rises
    /// from 5 to 100 over 0.28 s.
    /// </summary>
    void hookToGround()
    {
        pineappleHookDistToTarget = y;
        Transform t = grabMeIfNothing.transform;
        Vector3 posi = t.position;
        posi.x = x;
        t.position = posi;
        hookVisual.HookTo(t, false);
        stopVerticalFor(10000);
        vY = 0;
        hookEnem = null;
        hookSpeedMagnitude = 5f;
        pup.Tween("hookTween", DOTween.To(() => hookSpeedMagnitude, (xm) => hookSpeedMagnitude = xm, 100, 0.28f).SetEase(Ease.InQuad));
        pup.SetUpdate(updateHook, "hookUpdate", UpdatePhase.LATE, 0);
    }
    /// <summary>
    /// Attaches the hook visual to the enemy's hook point, or to its transform when it has none.
    /// The pull itself starts 5 ticks later.
    /// </summary>
    void hookToEnemy(BasicEnemy enem)
    {
        pineappleHookDistToTarget = y - enem.y;
        hookEnem = enem;
        hookVisual.HookTo(enem.hookMeTransform != null ? enem.hookMeTransform : enem.transform, false);
        pup.WaitToDo(() =>
        {
            hookToEnemy2(enem);
        }, 5, "hookBegin");
        enem.getHooked();
    }
    void hookToEnemy2(BasicEnemy enem)
    {
        stopVerticalFor(10000);
        vY = 0;
        hookSpeedMagnitude = 5f;
        pup.Tween("hookTween", DOTween.To(() => hookSpeedMagnitude, (x) => hookSpeedMagnitude = x, 100, 0.28f).SetEase(Ease.InQuad));
        pup.SetUpdate(updateHook, "hookUpdate", UpdatePhase.POST_MAIN, -100000000);
    }

    float hookSpeedMagnitude;
    /// <summary>
    /// Moves the character straight down toward the hook target at the current pull speed. The
    /// horizontal gap is handed to GameHelper.hookSpeed at 35% instead of moving the character in
    /// x.
    /// </summary>
    void updateHook()
    {
        bool wasKilled = false;
        if (hookEnem)
        {
            // A target that died or was disabled mid-pull releases the hook, keeping the pull
            // speed as vY.
            if (hookEnem.isDead || !hookEnem.enabled)
            {
                hookEnem = null;
                wasKilled = true;
            }
        }
        Vector3 d;
        if (hookEnem != null)
        {
            d = hookEnem.transform.position - transform.position;
        }
        else {
            // Without an enemy the target is y = -575.
            d = new Vector3(0, -575 - transform.position.y, 0);
        }
        d.z = 0;
        if (wasKilled)
        {
            HookFinish(true);
            vY = (d.normalized * hookSpeedMagnitude).y;
        }
        else
        {
            GameHelper.instance.hookSpeed = d.x * 0.35f;
            d.x = 0;
            transform.position += (d.normalized * hookSpeedMagnitude);
            // Arrival is when the vertical gap is within 150 plus one step of pull, e.g. gap 240
            // at speed 100 gives 90 < 100. The character snaps to the target height and finishes
            // with a stomp landing.
            if ((d.magnitude - 150) < hookSpeedMagnitude)
            {
                if (hookEnem)
                {
                    hookEnem.x = x;
                    y = hookEnem.transform.position.y;
                }
                else
                {
                    y = -575;
                }
                HookFinish(false);
            }
        }
    }
    //distance to target in the beggining of hook, so
    //pineapple doesn't go out of control with the distance from
    //skies to ground, and then land back down huuge and overshoot.
    float pineappleHookDistToTarget;
    
    /// <summary>
    /// Ends a hook once; the guard makes repeat calls no-ops. vY becomes -1 above the floor and
    /// vertical updates resume. Unless the target died, the landing counts as a stomp. A hooked
    /// enemy is released and its special effect queued, and the stomp flags clear 2 ticks later.
    /// </summary>
    void HookFinish(bool enemyDead = false)
    {
        if(!hooking)
        {
            return;
        }
        hooking = false;
        GameHelper.instance.hookSpeed = 0;
        vY = -1;
        y = Mathf.Max(y, floorY);
        finishHookUpdates();
        SendMessage("bnob", this, SendMessageOptions.DontRequireReceiver);
        stopVerticalFor(-1);
        stomping = true;
        if (!enemyDead && !isDead)
        {
            LandStomp();
        }

        if (hookEnem)
        {
            hookEnem.HookedFinish();
            hookEnem.x = x;
            QueueSpecialEffect(hookEnem);
        }
        hookEnem = null;
        hookVisual.Stop();
        pup.WaitToDo(() =>
        {
            attackedSomeone = stomping = false;
            MissionMaster2.Call("endHook");
        }, 2);
    }

    /// <summary>
    /// Cancels every timer and tween linked to the hook.
    /// </summary>
    void finishHookUpdates()
    {
        pup.SetUpdate(null, "hookUpdate", UpdatePhase.MAIN, 0);
        pup.CancelTween("hookTween");
        pup.CancelWaitToDo("hookFinish");
        pup.CancelWaitToDo("hookBegin");
        pup.CancelWaitToDo("showPineRockets");
    }

    /// <summary>
    /// Per-tick force step: gravity, then the bison's automatic free-fall stomp, the door-mode
    /// spin, and the stance change when a descent begins.
    /// </summary>
    public void forcesUpdate()
    {
        updateGravity();

        if (vY < fallStompPoint && !stomping && !fallStomping && isBison && inNormalState)
        {
            fallStomping = true;
        }

        if (vY < 25 && inDoorMode && !isDead && !stomping && inNormalState)
        {
            playAnim("attackDoor");
        }

        // In door mode, carving adds spin (-2.5 per tick while the cake effect runs). The spin is
        // applied, decays by 0.84 per tick, and stops with the rotation reset once it is slower
        // than -2.5.
        if (inDoorMode && inNormalState && !isDead)
        {
            if (alreadyParticling2)
            {
                rolling = true;
                vR -= 2.5f;
            }
            if(inCottonCandy)
            {
                vR = 0;
                myTrans.rotation = new Quaternion();
                rolling = false;
            } else if (rolling)
            {
                myTrans.Rotate(new Vector3(0, 0, vR));
                if (vR > -2.5f)
                {
                    vR = 0;
                    rolling = false;
                    myTrans.rotation = new Quaternion();
                }
                vR *= 0.84f;
            }
            else
            {
                vR = 0;
                myTrans.rotation = new Quaternion();
            }
        }
        if (vY < 0 && !switchedAttack && !stomping && !isDead && !hurted && inNormalState)
        {
            if (inDoorMode)
            {
                playAnim("attackDoor");
                switchedAttack = true;
            }
            else
            {
                MissionMaster2.Call("goDown");
                ChangeNormalStance();
            }
        }
    }
    void LoopFreeFallStompAnim(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
    {
        freeFallStompAnimator.Play("loop");
    }
    /// <summary>
    /// Upward push per tick scaled by time: 9.2 × scale × smoothDeltaTime, about 0.15 at 60 fps.
    /// </summary>
    void sustainAirUpdate()
    {
        vY += 9.2f * tm.timeScale * Time.smoothDeltaTime;
    }


    void unSustainAir()
    {
        sustainingAir = false;
        pup.SetUpdate(playPreviousAttStance, "polloFlap", UpdatePhase.MAIN, 0);
    }

    void playPreviousAttStance()
    {
        if (vY <= 0)
        {
            playAnim("att" + currentAttack);
            pup.CancelUpdate("polloFlap");
        }
    }

    /// <summary>
    /// Collision dispatch. Victims are reverted and smashed, or collected in honey-pot mode.
    /// Enemies go to the state's OnCollideWithEnemy, the opponent is handled once, and barrels and
    /// cash bags are recognised by the collision identity.
    /// </summary>
    protected override void Attack(Base colliding, string colIdentity)
    {
        bool noPointPowLost = false;
        if (colliding is EnemyVictim) {
			if (!(currentState is MainCharStateHoneyPot)) {
				// The gummy it stands for is made first: the pogo's explosion and the smash pool the victim, and a pooled
				// one has no sprite to read.
				EnemyVictim victim = (EnemyVictim)colliding;
				colliding = victim.RevertToEnemy (false);
				if (currentState is MainCharStatePogo) {
					((MainCharStatePogo)currentState).OnLandOnGummy(null);
				}
				victim.GetSmashed ();
				noPointPowLost = true;
				if (stomping) {
					LandStomp ();
				}
			} else {
				((MainCharStateHoneyPot)currentState).AddToCollection((EnemyVictim)colliding);
			}
        }
        // A victim reverted above is now a BasicEnemy and continues here. Hooked enemies are
        // ignored, and a stomp ignores ground enemies except for the pollo.
        if (colliding is BasicEnemy)
        {
            BasicEnemy enem = ((BasicEnemy)colliding);
            if (!enem.hooked)
            {
                if (!stomping || !enem.isGroundEnemy || isPollo)
                {
                    if (!enem.isDead)
                    {
                        currentState.OnCollideWithEnemy(enem, colIdentity, noPointPowLost);
                    }
                }
            }
        }
        else if (colliding is BasicRingOpponent)
        {
            if (!touchedOpponent)
            {
                touchedOpponent = true;
                TouchOpponent(colliding as BasicRingOpponent, colIdentity);
            }
        }
        else if (colIdentity == "barrel")
        {
            TouchedABarrel(colliding as BasicSimpleEntity);
        }
        else if (colIdentity == "cashbag")
        {
            TouchACashbag(colliding as BasicSimpleEntity);
        }
    }
    /// <summary>
    /// A caught cash bag extends any pending "quitSpecial" wait by 30 ticks, pays its value through
    /// a CashBag and destroys itself.
    /// </summary>
    void TouchACashbag(BasicSimpleEntity basicSimpleEntity)
    {
        AudioController.Play("BB3_SFX_Cash_Squash");
        MissionMaster2.Call("PricklyCashCaught");
        if (pup.GetWaitToDo("quitSpecial") != null)
        {
            pup.GetWaitToDo("quitSpecial").time += 30;
        }
        receiveCashBag(basicSimpleEntity.transform, GummyStats.pricklyCash, new Vector3());
        basicSimpleEntity.GetComponent<PricklyCash>().GetDestroyed();
    }
    void TouchedABarrel(BasicSimpleEntity barrel)
    {
        if (currentState is MainCharStateBarrel)
        {
            ((MainCharStateBarrel)currentState).TouchBarrel(barrel as BarrelBonus);
        }
    }

    /// <summary>
    /// Hitting the ring opponent deals bodybuilding damage: ×2.5 when open, ×1 normally, none when
    /// defending, with a pepper multiplier for the paparazzi. It then launches with that stance's
    /// power through OnLaunch.
    /// </summary>
    void TouchOpponent(BasicRingOpponent opponent, string colIdentity)
    {
        AudioController.PlayMusic ("gameplay1", 1.0f, 0.0f, 0.0f);
        playAnim("launchHit");
        if (ropePhase1)
        {
            FinishRopePhase1();
        }
        float bodybuild = bodybuilding;
        if(isPaparazzi)
        {
            bodybuild *= CharacterStats.pepperHurtMult;
        }
        if (opponent.curStance == "open")
        {
            GameHelper.instance.hurtOpponent(bodybuild * 2.5f);
        }
        else if (opponent.curStance != "defend")
        {
            GameHelper.instance.hurtOpponent(bodybuild);
        }

        opponent.clip.dontDoSounds = !(opponent.curStance == "open");
        if (opponent.clip.dontDoSounds)
        {
            AudioController.Play("PinataHit");
        }

        // Open stance: a crit with a brief slow motion unless the opponent is already KO, a 0.7 s
        // camera pan ahead, a perfect launch, and a zoom-out to 0.7 after 10 ticks.
        if (opponent.curStance == "open")
        {
            MissionMaster2.Call("touchOpponent");
            if (!BasicRingOpponent.inst.isKO)
            {
                SlowMoInstant(0.05f, 4, 0.05f);
                ShowCrit();
            }
            pup.Tween("centerMe", GameHelper.instance.camera.transform.DOMoveX(transform.position.x + 1000, 0.7f)
                , GameHelper.instance.camera.transform.DOMoveY(transform.position.y + 600, 0.7f)
            );
            OnLaunch(CharacterStats.opponentPerfectLaunch, "open");
            MissionMaster2.Call("perfectLaunch");

            pup.WaitToDo(() =>
            {
                ZoomTo(0.7f, 0.55f, 0f, Ease.OutQuad);
            }, 10);
            opponent.GetHit();
        }
        else if (opponent.curStance == "defend")
        {
            MissionMaster2.Call("failLaunch");
            MissionMaster2.Call("failPerfectLaunch");
            OnLaunch(CharacterStats.opponentDefendLaunch, "defend");
            opponent.clip.Stop();

        }
        else
        {
            MissionMaster2.Call("touchOpponent");
            MissionMaster2.Call("failPerfectLaunch");
            OnLaunch(CharacterStats.opponentNormalLaunch, "normal");
            opponent.GetHit();
            if (BasicRingOpponent.inst.isKO)
            {
                pup.WaitToDo(() =>
                {
                    ZoomTo(1f, 0.55f, 0f, Ease.OutQuad);
                }, 10);
            }
        }
    }

    void ShowCrit()
    {
        Puppet.instantiate("ui/crit", transform.position + new Vector3(125, -25, 0.1f)).transform.parent = Cameraman.inst.transform;
    }

    /// <summary>
    /// Sets the global clock scale at once, holds it for timeSustain ticks, then tweens back to 1
    /// over timeFade. A running "time" tween is cancelled first so it cannot overwrite the new
    /// scale.
    /// </summary>
    public void SlowMoInstant(float timeScale, int timeSustain, float timeFade)
    {
        if (clock == null)
        {
            clock = GlobalClock.theClock;
        }
        GameMaster.allPlaysPuppet.CancelTween("time");
        clock.localTimeScale = timeScale;
        GameMaster.allPlaysPuppet.WaitToDo(() =>
        {
            GameMaster.allPlaysPuppet.Tween("time", clock.DOTimeScale(1, timeFade));
        }, timeSustain, "time");
    }

    /// <summary>
    /// Eases into the slow scale and back out after timeSustain ticks, both under the shared "time"
    /// key.
    /// </summary>
    public void SlowMoFade(float timeScale, int timeSustain, float timeFadeIn, float timeFadeOut)
    {
        GameMaster.allPlaysPuppet.Tween("time", clock.DOTimeScale(timeScale, timeFadeIn));
        GameMaster.allPlaysPuppet.WaitToDo(() =>
        {
            GameMaster.allPlaysPuppet.Tween("time", clock.DOTimeScale(1, timeFadeOut));
        }, timeSustain, "time");
    }
    public void changeTimeScale(float timeScale, float timeFade)
    {
        GameMaster.allPlaysPuppet.Tween("time", clock.DOTimeScale(timeScale, timeFade));
    }

    bool stoppedByPolice;
    /// <summary>
    /// Decides what touching an enemy does. It filters out contacts that should not count, sends
    /// stomps to StompOnEnemy, and treats the rest as a landing that gives a cooldown, sets
    /// attackedSomeone, and pays out through EffectivelyLandOnEnemy, EnterSpecial or gold.
    /// </summary>
    public void AttackEnemy(BasicEnemy enem, string colIdentity, bool victimProxy = false)
    {
        // A held pollo stomp sweeping along the ground grabs specials (except police) and knocks
        // the enemy away.
        if(isPollo && stomping && enem.isGroundEnemy && holdingBackStomp1)
        {
            if(enem.specialEffect != SpecialEnemyType.police)
            {
                EnterSpecial(enem);
            }
            enem.getPollod();
            return;
        }
        // Outside pogo and infinite stomp, a rising character brushing a ground enemy while not
        // sliding is ignored. The exceptions are good police, cash and explosive gummies, and the
        // canGoUnder and honey-pot modes.
        if (!(currentState is MainCharStatePogo) && !(currentState is MainCharStateInfiniteStomp))
        {
            if (vY >= 0)
            {
                if (!GameHelper.instance.sliding && enem.isGroundEnemy)
                {
                    if ((enem.specialEffect != SpecialEnemyType.police || vY >= 0))
                    {
                        if ((enem.specialEffect != SpecialEnemyType.goodPolice) && (enem.specialEffect != SpecialEnemyType.cash)
                        && (enem.specialEffect != SpecialEnemyType.explosive) && !(canGoUnder || inHoneyPot))
                        {
                            return;
                        }
                    }
                }
            }
        }
        if (inCottonCandy)
        {
            enem.getSmashed();
            enem.die();
            return;
        }
        if(enem.invincible)
        {
            return;
        }

        touchedEnemy = enem;

        bool willStomp = false;
        // A stomp, or a deep free-fall stomp below y -450, goes to StompOnEnemy in normal state or
        // on ground enemies. The pollo's own stomp on ground enemies is excluded because its hold
        // logic handled them.
        if (stomping || (fallStomping && y < -450))
        {
            if (!(currentState is MainCharStateInfiniteStomp))
            {
                if (inNormalState || enem.isGroundEnemy)
                {
                    if(!isPollo || !stomping || !enem.isGroundEnemy)//land on ground thing
                    {
                        StompOnEnemy(enem);
                        return;
                    }
                }
            }
        }
        inStompCooldownSteppedOnGummy = true;
        StompCooldown(2);
        attackedSomeone = true;

        if (!willStomp)
        {
            if (!victimProxy)
            {
                // During a pineapple hook a higher-priority enemy counts as a landing. Others are
                // paid out on the spot (special or gold) and smashed without changing the hook.
                if (hookEnem != null && isPineapple)
                {
                    if (enem.priority > hookEnem.priority)
                    {
                        EffectivelyLandOnEnemy(enem);
                    }
                    else
                    {
                        if (enem.specialEffect == SpecialEnemyType.goodPolice ||enem.specialEffect == SpecialEnemyType.cash
                        ||enem.specialEffect == SpecialEnemyType.airCash
                        ||enem.specialEffect == SpecialEnemyType.explosive ||enem.specialEffect == SpecialEnemyType.airExplosive
                        )
                        {
                            EnterSpecial(enem);
                        }
                        else
                        {
                            receiveGolds(enem.cashToGive);
                        }
                        enem.getSmashed();
                    }
                }
                else
                {
                    EffectivelyLandOnEnemy(enem);
                }
            }
            if (currentState is MainCharStateInfiniteStomp && stomping && enem.specialEffect != SpecialEnemyType.none)
            {
                EnterSpecial(enem);
            }
        }

        pup.WaitToDo(() => {
            touchedEnemy = null;
        }, 8, "nullTouchEnem");
    }

    /// <summary>
    /// Ground enemies touched while not stomping are gathered for this tick, and a zero-delay wait
    /// lands on the highest-priority one; air enemies are landed on immediately.
    /// </summary>
    void EffectivelyLandOnEnemy(BasicEnemy enem)
    {
        if (enem.isGroundEnemy && !GameHelper.instance.sliding)
        {
            if (!stomping && !fallStomping)
            {
                if (holdingBackStomp1)
                {
                    Unclick(true);
                }
                touchedEnems.Add(enem);
                pup.WaitToDo(() =>
                {
                    landOnGummy(checkEnemyToKill());
                }, 0, "checkEnemyToKill");
            }
        }
        else if (!enem.isDead)
        {
            landOnGummy(enem);
        }
    }

    /// <summary>
    /// Stomp contact. A pineapple hook switches to a higher-priority enemy by finishing the hook;
    /// otherwise a hooked enemy is moved along with its own vX. Air enemies trigger a stomp
    /// landing. Ground enemies are marked for the explosion, and the marks are reset 10 ticks
    /// later.
    /// </summary>
    public void StompOnEnemy(BasicEnemy enem)
    {
        if(fallStomping)
        {
            MissionMaster2.Call("freeFallStomp");
        }
        hurted = false;
        wasStomping = true;
        playAnim("att1");
        if (isPineapple && enem && !(currentState is MainCharStateInfiniteStomp))
        {
            if (hookEnem == null || enem.priority > hookEnem.priority)
            {
                if (hookEnem != null)
                {
                    hookEnem.StopHooked();
                }
                hookEnem = null;
                HookFinish(false);
            }
            else
            {
                if (hookEnem == enem)
                {
                    enem.x += enem.vX;
                }
            }
        }
        else
        {
            if (!enem.isGroundEnemy)
            {
                Explosion.enemsTouched.Add(enem);
                LandStomp();
            }
            else
            {
                stompedOnSomeone = true;
                Explosion.enemsTouched.Add(enem);
				pup.WaitToDo(Explosion.resetEnemsTouched, 10);
            }
        }
    }

    public void AttackEnemyMass(BasicEnemy enem, string colIdentity)
    {
        enem.getExploded(false, false, false);
    }

    private void enterDoorState2()
    {
    }
    /// <summary>
    /// Door entry event: door mode, no hurt, the door pose when not stomping, and a 1.2 zoom with
    /// no automatic return.
    /// </summary>
    private void enterDoorState()
    {
        inDoorMode = true;
        hurted = false;
        if (!stomping && inNormalState)
        {
            playAnim("attackDoor");
        }

        ZoomTo(1.2f, 0.6f, 0f, Ease.OutQuad);
    }

    /// <summary>
    /// Golden mole pop: an explosion and boosts. A running stomp ends (pollo release or pineapple
    /// hook end) with a stomp landing, and a dead character is revived at speed 70.
    /// </summary>
    void onGoldenMolePop()
    {
        midExplosion();
        receiveHorizontalBoost(GummyStats.drillHorizontal * 0.33f, 0.5f);
        receiveVerticalBoost(GummyStats.drillVertical, UnityEngine.Random.Range(34, 37), true, true);
        activateBoucaneAfterBurn();
        ZoomTo(0.75f, 0.55f, 1.2f, Ease.OutQuad);
        if(stomping)
        {
            if(isPollo)
            {
                Unclick();
            }
            else if (isPineapple)
            {
                HookFinish(true);
            }
            LandStomp();
        }
        if (isDead)
        {
            generalSpeed = 70;
            rekindle();
            EaseThroughCake(0.4f);
        }
    }

    void ResetStateMaybe()
    {
        if (currentState is MainCharStatePogo)
        {
            QuitSpecial();
        }
    }

    /// <summary>
    /// Launch velocity to reach `target` from `origin` in `time` ticks under `gravity`. For
    /// example, origin (0,0), target (100,-50), gravity 1 and time 10 give distance_Y = 0 - 50 + 5
    /// + 50 = 5, so it returns (10, 0.5).
    /// </summary>
    UnityEngine.Vector2 aim(Vector3 origin, Vector3 target, float gravity, int time)
    {
        float distance_X = target.x - origin.x;
        float distance_Y = origin.y - gravity * time * time * 0.5f + gravity * time * 0.5f - target.y;

        float speedH = distance_X / time;
        float speedV = distance_Y / time;

        return new Vector2(speedH, speedV);
    }

    /// <summary>
    /// Late-phase step that adds distance, pushes splat particles back by -40 × speed and lets the
    /// cake manager run.
    /// </summary>
    public void speedUpdate()
    {
		GameHelper.instance.UpdateDistance ();

		ParticleSystem.ForceOverLifetimeModule forceModule = particler.forceOverLifetime;
		forceModule.x = new ParticleSystem.MinMaxCurve(-(generalSpeed * 40));
		if (CakePartManager.currentManager != null) {
			CakePartManager.currentManager.fixedUpdate ();
		}
    }

    float willRebound;
    bool rebounded;
    /// <summary>
    /// Used after the finish: it moves the character itself by the world speed until willRebound,
    /// then bounces off the door once.
    /// </summary>
    void speedUpdate2()
    {
        x += GameHelper.instance.generalSpeed;
        if (x >= willRebound && !rebounded)
        {
            x = willRebound;
            rebounded = true;
            SlamIntoDoor(false);
        }
    }

    /// <summary>
    /// Picks a new stance number; in door mode it also replays the door pose.
    /// </summary>
    void switchAttack()
    {
        currentAttack = GetNewAtt();
        if (inNormalState)
        {
            if (inDoorMode)
            {
                playAnim("attackDoor");
            }
        }
    }

    /// <summary>
    /// Returns the highest-priority enemy gathered this tick (ties keep the earlier one) and starts
    /// a new list. It returns null when empty, which landOnGummy ignores.
    /// </summary>
    BasicEnemy checkEnemyToKill()
    {
        BasicEnemy targetEnem = null;
        foreach (BasicEnemy enem in touchedEnems)
        {
            if (targetEnem)
            {
                if (enem.priority > targetEnem.priority)
                {
                    targetEnem = enem;
                }
            }
            else
            {
                targetEnem = enem;
            }
        }
        touchedEnems = new List<BasicEnemy>();
        touchedEnemy = targetEnem;
        return targetEnem;
    }

    /// <summary>
    /// A dead character's vertical updates restart first so the boost can act. Boosts are ignored
    /// in cotton candy; otherwise the current state applies them.
    /// </summary>
    public void receiveVerticalBoost(float boost, float minBounce = 18, bool isBigBoost = false, bool forceBoost = false, float bounceAbsorb = 0)
    {
        if (isDead)
        {
            stopVerticalFor(-1);
        }
        if (inCottonCandy)
        {
            return;
        }
        currentState.receiveVerticalBoost(boost, minBounce, isBigBoost, forceBoost, bounceAbsorb);
    }

    /// <summary>
    /// In cotton candy only boosts of 5 or more, or forced ones, apply; a dead character takes
    /// none.
    /// </summary>
    internal void receiveHorizontalBoost(float horizontalBoost, float strugglHelpPercent = 0.5f, bool forceBoost = false)
    {
        if (inCottonCandy && horizontalBoost < 5 && !forceBoost)
        {
            return;
        }
        if (isDead)
        {
            return;
        }
        currentState.receiveHorizontalBoost(horizontalBoost, strugglHelpPercent, forceBoost);
    }

    /// <summary>
    /// Lands on a gummy: the state reacts, a non-stomp landing pays the special or gold, and the
    /// gummy is smashed. Police do not clear the hurt flag.
    /// </summary>
    public void landOnGummy(BasicEnemy enem)
    {
        if (enem == null) {
            return;
        }

        if (inCottonCandy)
        {
            enem.getSmashed(); //hehe
            return;
        }

        currentState.OnLandOnGummy(enem);
        if (!stomping && !fallStomping)
        {
            if (enem.specialEffect != SpecialEnemyType.none)
            {
                EnterSpecial(enem);
            }
            else
            {
                receiveGolds(enem.cashToGive);
            }
        }
        enem.getSmashed();
        if (!enem.isPolice)
        {
            hurted = false;
        }
    }

    /// <summary>
    /// Police catch: collisions off, speed 0, the round ends as "police", all updates are
    /// cancelled, and the character is placed at y -550. Unless a chili revival is pending it shows
    /// the caught pose and stops following in x. dieOnPoliceUpdate then drops it to -570.
    /// </summary>
    public void dieOnPolice(BasicEnemy enem)
    {
        myColl.enabled = false;
        enem.caught = true;
        generalSpeed = 0;
        enem.disappear();
        endOfRound("police");
        pup.CancelUpdate(null);
        y = -550;
        stopVerticalFor(-1);
        MainCharState.canControl = false;
        if (!savedByChili)
        {
            dieOnPoliceFinish();
            Cameraman.inst.followX = null;
        }
        pup.SetUpdate(dieOnPoliceUpdate, "currentUpdate");
    }
    /// <summary>
    /// Lets the character only fall, never rise, until y -570, then cancels all updates.
    /// </summary>
    void dieOnPoliceUpdate()
    {
        if (vY > 0)
        {
            vY = 0;
        }
        updateGravity();
        if (y < -570)
        {
            y = -570;
            pup.CancelUpdate(null);
        }
    }

    void dieOnPoliceFinish()
    {
        playAnim("copEnd", true);

        Vector3 pla = transform.position;
        pla.y = -565;
        transform.position = pla;
        anim.AnimationEventTriggered = null;
        Puppet.instantiate("MainCharEffects/BoucaneDieOnPolice", transform.position + new Vector3(7, -85, -150));
    }

    /// <summary>
    /// Stops normal motion and the state update. A positive time resumes them after that many
    /// ticks; zero or negative resumes now and cancels any pending resume, which is how HookFinish
    /// and a revival undo a long pause.
    /// </summary>
    public void stopVerticalFor(int time)
    {
        pup.SetUpdate(null, "mainUpdate", UpdatePhase.MAIN, 0);
        pup.SetUpdate(null, "currentUpdate", UpdatePhase.MAIN, 0);
        if (time > 0)
        {
            pup.WaitToDo(resumeVertical, time, "stopVertical");
        }
        else
        {
            resumeVertical();
            pup.CancelWaitToDo("stopVertical");
        }
    }

    /// <summary>
    /// Reinstalls the base update and the current state's per-tick update in the post-main phase,
    /// so the state must be set before this runs.
    /// </summary>
    void resumeVertical()
    {
        pup.SetUpdate(update, "mainUpdate", UpdatePhase.MAIN, 0);
        pup.SetUpdate(currentState.OnUpdate, "currentUpdate", UpdatePhase.POST_MAIN, 0);
    }

    /// <summary>
    /// Ends the run for a reason: "ground", "police", "cake", "doorEnd", "rift", "finished" or
    /// "lastBoss"/"lastBossKilled". It may schedule a chili revival, stops all updates except the
    /// cake manager, sets up the matching end pose and camera, and unless a revival or doNotDie
    /// applies, reports death and compiles the run.
    /// </summary>
    void endOfRound(string reason)
    {
        AudioController.PauseMusic(0.5f);
        MissionMaster2.Call("endRun");

        bool killedOnLastBoss = reason.Contains("Killed");

        // After an endgame chili, the post-chili cutscene runs instead and every scheduled action
        // on pup is cancelled.
        if (savedByChiliInEndGame)
        {
            GameHelper.instance.GameEndCutsceneAfterChili();
            playAnim("finishOnGround");
            pup.CancelEverything();
            return;
        }

        if(reason == "finished")
        {
            GameHelper.instance.EndGamePrepare();
            finished2 = true;
        }
        // An owned chili bomb revives the character 60 ticks later. The exceptions are a rift end,
        // a finished game, a killed last boss and a second death this run.
        if ((int) SaveObject.Get<Progress>().chiliBomb > 0 && reason != "rift" && !alreadySavedByChili
            && !GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FinishedGame) && !killedOnLastBoss)
        {
            instance.FocusOnBurritoNoSlomo();
            savedByChili = true;
            pup.WaitToDo(UseChiliBomb, 60);
        }

        myColl.enabled = false;
        GameMaster.canControl = false;

        // Every pup update stops; the global "justToBeSure" update keeps the cake manager running
        // until rekindle removes it.
        pup.CancelUpdate();
        PuppetMaster.SetUpdate(() =>
        {
            if (CakePartManager.currentManager != null)
            {
                CakePartManager.currentManager.fixedUpdate();
            }
        }, "justToBeSure");

        if (reason != "rift")
        {
            transform.rotation = Quaternion.Euler(Vector3.zero);
            hurted = false;
        }
        fallStomping = false;
        isDead = true;
        QuitSpecial();
        if (reason == "finished")
        {
            playAnim("finishOnGround", true);
        }
        if (GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FinishedGame))
        {
            CompileRun();
            return;
        }
        else if (reason == "rift")
        {
            GameMaster.playerStats.specialEvents.Add(SpecialEvent.NewRift);
        }
        else if (reason == "ground")
        {
            pup.SetUpdate(patchForGoThroughFloor, "patchMeUp");
            pup.SetUpdate(grindOnFloor, "mainUpdate", UpdatePhase.MAIN, 0);
            playAnim("finishOnGround");
            centerBurrito(2);
        }
        else if (reason == "police")
        {
            vY = 0;
            centerBurrito(2);
        }
        else if (reason == "cake")
        {
            vY = 0;
            if (!savedByChili)
            {
                centerBurrito(2);
            }
        }
        else if (reason == "doorEnd")
        {
            vY = 0;
            centerBurrito(2);
        }
        else if (reason == "lastBoss")
        {
            centerBurrito2(4f, Ease.OutQuad);
            savedByChili2 = savedByChili;
            if (!savedByChili && !killedOnLastBoss)
            {
                UI.GetPage("bossHealth", true).transform.FindChild("content").DOLocalMove(new Vector3(-450, 0), 0.7f).SetEase(Ease.InOutSine).SetDelay(2.8f);
           }
            savedByChili = false;
        }
        // Rift endings compile at once and leave only base and display updates running. Other
        // endings compile after 30 ticks, or 150 for the last boss.
        if (!savedByChili && !doNotDie && !killedOnLastBoss)
        {
            GameMaster.caller.Call("mainDied");
            if (reason == "rift")
            {
                GameMaster.caller.Call("RiftEnding");
                CompileRun();
                FPI.inst.resetRiftDistance = true;
                if (!inCottonCandy)
                {
                    pup.SetUpdate(HurtUpdate, "displayUpdate", UpdatePhase.MAIN, 0);
                }
                else
                {
                    pup.SetUpdate(null, "displayUpdate", UpdatePhase.MAIN, 0);
                }
                pup.SetUpdate(BaseUpdate, "mainUpdate", UpdatePhase.MAIN, 0);
            }
            else
            {
                pup.WaitToDo(CompileRun, 30 + (reason == "lastBoss" ? 120 : 0), "CompileRun");
            }
        }
    }

    /// <summary>
    /// After a ground ending, holds the character on the floor with no vertical speed.
    /// </summary>
    void patchForGoThroughFloor()
    {
        if (y < floorY)
        {
            y = floorY;
            vY = 0;
        }
    }

    /// <summary>
    /// Spawns the two other playable characters for the ending, the second 20 ticks after the
    /// first, and eases the camera up 100 units.
    /// </summary>
    public void SpawnMyAllies()
    {
        int spawnAllyFirst = 20;
        if (isPollo)
        {
            SpawnPineappleAlly(1);
            pup.WaitToDo(() =>
            {
                SpawnBurritoAlly(2);
            }, spawnAllyFirst);
        }
        else if (isPineapple)
        {
            SpawnPolloAlly(1);
            pup.WaitToDo(() =>
            {
                SpawnBurritoAlly(2);
            }, spawnAllyFirst);
        }
        else
        {
            SpawnPolloAlly(1);
            pup.WaitToDo(() =>
            {
                SpawnPineappleAlly(2);
            }, spawnAllyFirst);
        }
        ZoomTo(1, 1.2f, 0f, Ease.InOutSine);
        Cameraman.inst.transform.DOMoveY(Cameraman.inst.transform.position.y + 100, 1.2f).SetEase(Ease.InOutSine);
    }
    void SpawnPolloAlly(int order)
    {
        GameObject go = Puppet.instantiate("MainCharEffects/polloForEnding");
        go.GetComponent<CharForEnding>().InstantiateMe(order);
    }
    void SpawnBurritoAlly(int order)
    {
        GameObject go = Puppet.instantiate("MainCharEffects/burritoBisonForEnding");
        go.GetComponent<CharForEnding>().InstantiateMe(order);
    }
    void SpawnPineappleAlly(int order)
    {
        GameObject go = Puppet.instantiate("MainCharEffects/pineappleForEnding");
        go.GetComponent<CharForEnding>().InstantiateMe(order);
    }
    /// <summary>
    /// Spends one chili bomb, never leaving the count below 0, and marks that this run's revival is
    /// used.
    /// </summary>
    void UseChiliBomb()
    {
        SaveObject.Get<Progress>().chiliBomb--;
        if ((int) SaveObject.Get<Progress>().chiliBomb <= 0)
        {
            SaveObject.Get<Progress>().chiliBomb = 0;
        }
        BeginChili();
        alreadySavedByChili = true;
    }

    void BeginChili()
    {
        GameMaster.caller.Call("useBomb");
    }

    /// <summary>
    /// Called when the chili explosion ends. On the last boss it damages the boss and ends the
    /// round. Elsewhere it revives with a big speed and height boost, carves the cake around the
    /// character and explodes.
    /// </summary>
    public void EndChili()
    {
        activateBoucaneAfterBurn();
        if (onLastBoss)
        {
            LastBoss.instance.GetHurtByChili();
            LastBoss.instance.GetHurt(CharacterStats.chiliBoomHorizontal);
            savedByChili2 = false;

            bool lastBossKilled = SaveObject.Get<Progress>().lastBossHealth <= 0f;
            endOfRound("lastBoss" + (lastBossKilled ? "Killed" : string.Empty));
        }
        else
        {
            rekindle();
            // After the finish, the character moves itself at 80 toward a rebound point 40 units
            // inside the right edge of the view (see speedUpdate2).
            if (finished)
            {
                generalSpeed = 80;
                willRebound = Cameraman.inst.cam.ViewportToWorldPoint(new Vector3(1, 1, 1)).x - 40;
            }
            else if (!inDoorMode)
            {
                generalSpeed = CharacterStats.chiliBoomHorizontal;
            }
            else
            {
                generalSpeed = CharacterStats.chiliBoomHorizontal * 0.75f;
            }
            // Deep in the ground (y ≤ -450) the full vertical boost applies; higher up only half.
            if (y <= -450)
            {
                vY = CharacterStats.chiliBoomVertical;
            }
            else
            {
                vY = CharacterStats.chiliBoomVertical * 0.5f;
            }
            if (finished)
            {
                vY = 30;
            }
            EaseThroughCake(0.25f);
            if (CakePartManager.currentManager != null)
            {
                CakePartManager.currentManager.touchChar = false;
                CakePartManager.currentManager.VerifyDistanceSections(transform.position, CharacterStats.chiliBoomExplosRadius);
            }
            if (finished)
            {
                currentState = new MainCharStateEnding();
            }
            bigExplosion();
        }
    }
    float cakeRemoveSlow;
    /// <summary>
    /// Makes cake slowdown fade back in: cakeRemoveSlow starts at 1 and falls 0.03 per tick, so
    /// SlowDown starts at zero and reaches full strength after about 34 ticks.
    /// </summary>
    public void EaseThroughCake(float p)
    {
        cakeRemoveSlow = 1;
        pup.SetUpdate(cakeRemoveSlowUpdate, "updateRemoveSlow", UpdatePhase.MAIN, 0);
    }

    void cakeRemoveSlowUpdate()
    {
        cakeRemoveSlow -= 0.03f;
        if (cakeRemoveSlow <= 0)
        {
            cakeRemoveSlow = 0;
            pup.SetUpdate(null, "updateRemoveSlow", UpdatePhase.MAIN, 0);
        }
    }

    /// <summary>
    /// Brings the character back to life: the sprite shows, savedByChili is held for 2 ticks,
    /// control returns, a fresh stance is picked, and vertical updates resume. The speed and base
    /// updates are restored and the cake-manager and floor-patch fallbacks are removed.
    /// </summary>
    void rekindle()
    {
        instance.GetComponent<Renderer>().enabled = true;
        savedByChili = true;
        pup.WaitToDo(() =>
        {
            savedByChili = false;
        }, 2);
        GameMaster.canControl = true;
        BeginStompControl();
        GameMaster.caller.Call("revive");
        isDead = false;
        hurted = false;

        myColl.enabled = true;

        ChangeNormalStance();
        resumeVertical();

		if (finished2) {
			pup.SetUpdate (speedUpdate2, "SpeedUpdate", UpdatePhase.LATE, 0);
		} else {
			pup.SetUpdate (speedUpdate, "SpeedUpdate", UpdatePhase.LATE, 0);
		}
        PuppetMaster.SetUpdate(null, "justToBeSure");
        pup.SetUpdate(BaseUpdate, "baseUpdate", UpdatePhase.LATE, 0);
        pup.SetUpdate(null, "gravityUpdate", UpdatePhase.MAIN, 0);
        pup.SetUpdate(null, "patchMeUp");
        if (!savedByChiliInEndGame)
        {
            repositionCam(defaultCamPos, 0.1f);
        }

        AudioController.UnpauseMusic(0f);
    }

    void UseDrill()
    {
        rekindle();
        currentState = new MainCharStateDoorDrill();
    }

    /// <summary>
    /// At the end of the game, a chili found by the "isThereAChiliHere" query and not yet used
    /// revives after 40 ticks; otherwise the post-chili cutscene plays directly.
    /// </summary>
    public void tryChili()
    {
        if (GameMaster.caller.Echo("isThereAChiliHere") && !alreadySavedByChili)
        {
            MissionMaster2.Increment("chiliBunkerPortal", 1);
            savedByChili = true;
            savedByChiliInEndGame = true;
            pup.WaitToDo(UseChiliBomb, 40);
        }
        else
        {
            GameHelper.instance.GameEndCutsceneAfterChili();
        }
    }

    /// <summary>
    /// Saves distances and shows the debrief, only once per run. Until GameHelper allows finishing
    /// it retries both on the "canFinish" event and every 300 ticks.
    /// </summary>
    void CompileRun()
    {
        if (!GameHelper.instance.canFinish)
        {
            GameMaster.caller.Listen("canFinish", () =>
            {
                CompileRun();
            });
            pup.WaitToDo(CompileRun, 300);
            return;
        }
        if (debriefing)
        {
            return;
        }
        debriefing = true;
        Debrief.inst.willShowBestDist = false;
        FPI.inst.previousGold = SaveObject.Get<Progress>().golds;
        if (GameHelper.instance.riftLevel > 0)
        {
            // Records compare in whole hundreds, e.g. 12345 → 123 against a best of 12300 → 123,
            // so that is not a new record.
            int n1 = (int)(((float)SaveObject.Get<Progress>().bestDistanceCumulated) * 0.01f + GameHelper.instance.distance * 0.01f);
            int n2 = (int)(((float)SaveObject.Get<Progress>().bestDistanceRift) * 0.01f);
            if (n1 > n2)
            {
                SaveObject.Get<Progress>().bestDistanceRift = (GameHelper.instance.distance + SaveObject.Get<Progress>().bestDistanceCumulated);
                ShowBestDistance();
            }
            GameHelper.instance.distanceTotal = (GameHelper.instance.distance + SaveObject.Get<Progress>().bestDistanceCumulated);
        }
        else
        {
            // Normal-run distance is capped at dLvl5 + 10000 before comparing and saving.
            GameHelper.instance.distance = Mathf.Min(GameHelper.instance.distance, Level1.dLvl5 + 10000);
            int n1 = (int) (GameHelper.instance.distance * 0.01f);
            int n2 = (int) (((float) SaveObject.Get<Progress>().bestDistance) * 0.01f);
            if (n1 > n2)
            {
                SaveObject.Get<Progress>().bestDistance = GameHelper.instance.distance;
                ShowBestDistance();
            }
            GameHelper.instance.distanceTotal = GameHelper.instance.distance;
        }
        if (GameMaster.playerStats.specialEvents.Contains(SpecialEvent.NewRift))
        {
            Debrief.inst.ShowDebrief();
        }
        else
        {
            pup.WaitToDo(Debrief.inst.ShowDebrief, 30, "DebriefShow");
        }
        if (!GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FinishedGame))
        {
            ZoomTo(1.3f, 2f, 0F, Ease.OutQuad);
        }
    }
    /// <summary>
    /// The best-distance banner is only shown once the saved record exceeds 500.
    /// </summary>
    void ShowBestDistance()
    {
        if (SaveObject.Get<Progress>().bestDistance > 500)
        {
            Debrief.inst.willShowBestDist = true;
        }
    }
    /// <summary>
    /// Freezes the camera's x follow where it is now and tweens the camera's wanted position to
    /// (300, 150). Nothing happens while a chili revival is pending. The centerBurrito variants
    /// below differ only in target, guard and easing.
    /// </summary>
    public void centerBurrito(float time = 2)
    {
        if (savedByChili)
        {
            return;
        }
        if (Cameraman.inst.followX)
        {
            Vector3 a = Cameraman.inst.positionFromCam(myTrans);
            a.y = Cameraman.inst.wantedPosition.y;
            Cameraman.inst.wantedPosition = a;
        }
        Cameraman.inst.followX = null;
        repositionCam(new Vector2(300, 150), time);
    }
    public void centerBurrito3(float time = 2)
    {
        if (savedByChili)
        {
            return;
        }
        if (Cameraman.inst.followX)
        {
            Vector3 a = Cameraman.inst.positionFromCam(myTrans);
            a.y = Cameraman.inst.wantedPosition.y;
            Cameraman.inst.wantedPosition = a;
        }
        Cameraman.inst.followX = null;
        repositionCam(new Vector2(450, defaultCamPos.y), time);
    }

    public void centerBurrito4(float time = 2)
    {
        if (savedByChili)
        {
            return;
        }
        if (Cameraman.inst.followX)
        {
            Vector3 a = Cameraman.inst.positionFromCam(myTrans);
            a.y = Cameraman.inst.wantedPosition.y;
            Cameraman.inst.wantedPosition = a;
        }
        Cameraman.inst.followX = null;
        repositionCam(new Vector2(-100, defaultCamPos.y - 100), time);
    }

    /// <summary>
    /// Cake framing: no chili guard, target (300, 400), 0.5 s by default.
    /// </summary>
    public void centerBurritoForCake(float time = 0.5f)
    {
        if (Cameraman.inst.followX)
        {
            Vector3 a = Cameraman.inst.positionFromCam(myTrans);
            a.y = Cameraman.inst.wantedPosition.y;
            Cameraman.inst.wantedPosition = a;
        }
        Cameraman.inst.followX = null;
        repositionCam(new Vector2(300, 400), time);
    }

    /// <summary>
    /// The x follow is released only when the camera has a follow target.
    /// </summary>
    public void centerBurrito2(float time = 2, Ease easeType = Ease.OutQuad)
    {
        if (savedByChili)
        {
            return;
        }
        if (Cameraman.inst.followX)
        {
            Vector3 a = Cameraman.inst.positionFromCam(myTrans);
            a.y = Cameraman.inst.wantedPosition.y;
            Cameraman.inst.wantedPosition = a;
        }
        if (Cameraman.inst.toFollow)
        {
            Cameraman.inst.followX = null;
        }
        repositionCam(new Vector2(500, 400), time, easeType);
    }
    /// <summary>
    /// Like centerBurrito2 at (600, 300), but with doAnyway, so it still moves after finished2.
    /// </summary>
    public void centerBurrito20(float time = 2, Ease easeType = Ease.OutQuad)
    {
        if (Cameraman.inst.followX)
        {
            Vector3 a = Cameraman.inst.positionFromCam(myTrans);
            a.y = Cameraman.inst.wantedPosition.y;
            Cameraman.inst.wantedPosition = a;
        }
        if (Cameraman.inst.toFollow)
        {
            Cameraman.inst.followX = null;
        }
        repositionCam(new Vector2(600, 300), time, easeType, 1.6f, true);
    }

    public void ResetCenterBurrito(float time = 2, Ease easeType = Ease.OutQuad)
    {
        if (Cameraman.inst.followX)
        {
            Vector3 a = Cameraman.inst.positionFromCam(myTrans);
            a.y = Cameraman.inst.wantedPosition.y;
            Cameraman.inst.wantedPosition = a;
        }
        Cameraman.inst.followX = null;
        repositionCam(defaultCamPos, time, easeType);
    }

    /// <summary>
    /// Slow motion lasting 17 × time ticks, a 1.3 zoom 3 ticks later, and centering.
    /// </summary>
    public void FocusOnBurrito(float time = 1, float slowMoStr = 0.2f)
    {
        SlowMoFade(slowMoStr, (int)(17 * time), 0.5f, 0.05f);
        pup.WaitToDo(() =>
        {
            ZoomTo(1.3f, time, 0.5f, Ease.OutQuart);
        }, 3);
        centerBurrito2(0.5f, Ease.OutQuad);
    }

    public void FocusOnBurritoNoSlomo(float time = 1)
    {
		if (savedByChiliInEndGame) {
			return;
		}
        GameMaster.allPlaysPuppet.WaitToDo(() =>
        {
			ZoomTo2(1.2f, time, 0.5f, Ease.OutQuart);
        }, 3);
        centerBurrito20(time, Ease.OutQuad);
    }

    /// <summary>
    /// Zooms to `amount` and returns the camera to its default position over 0.3 s.
    /// </summary>
    public void UnFocusOnBurrito(float amount = 1, float time = 0.1f, float resetTime = 0)
    {
        ZoomTo(amount, time, resetTime, Ease.OutQuad);
        ResetCenterBurrito(0.3f, Ease.OutQuad);
    }

    /// <summary>
    /// Tweens the camera's wanted position under one key so a new call replaces the previous move;
    /// after finished2 only calls with doAnyway apply.
    /// </summary>
    public void repositionCam(Vector2 pos, float time, Ease easeType = Ease.OutQuad, float overshoot = 1.70158f, bool doAnyway = false)
    {
        if(finished2 && !doAnyway)
        {
            return;
        }
        GameMaster.allPlaysPuppet.Tween("repositionCam", DOTween.To(() => Cameraman.inst.wantedPosition, (x) => Cameraman.inst.wantedPosition = x, pos, time).SetEase(easeType, overshoot));
    }

    /// <summary>
    /// Ground ending: control off, speed 0, and motion updates stopped.
    /// </summary>
    void grindOnFloor()
    {
        MainCharState.canControl = false;
        generalSpeed = 0;
        pup.SetUpdate(null, "mainUpdate", UpdatePhase.MAIN, 0);
    }

    /// <summary>
    /// Stomp from pickups, halved in honey-pot mode. Whole amounts fly in as a puck effect (its
    /// giveStomp ends up equal to stompToGive); fractions are added directly.
    /// </summary>
    internal void receiveStompBoost(float stompToGive)
    {
        if(currentState is MainCharStateHoneyPot)
        {
            stompToGive *= 0.5f;
        }
        stompHud.val = stompPoints;
        if (stompToGive >= 1)
        {
            spawnStompPuck(-stompToGive);
        }
        else
        {
            stompPoints += stompToGive;
        }
    }

    /// <summary>
    /// Pays gold with a speed bonus of 0.8% per unit of speed unless it comes from a power-up:
    /// speed 100 turns 50 into 90. Infinite stomp and honey pot pay two thirds, giving 59 after
    /// truncation. Zero is ignored.
    /// </summary>
    internal void receiveGolds(float cashToGive, Transform source = null, bool spreadWide = false, bool comesFromPowerup = false)
    {
        if (cashToGive == 0)
        {
            return;
        }
        if (!comesFromPowerup)
        {
            cashToGive += generalSpeed * 0.008f * cashToGive;
        }
        if (source == null)
        {
            source = trans;
        }
        
        if ((currentState is MainCharStateInfiniteStomp) || (currentState is MainCharStateHoneyPot))
        {
            cashToGive *= 0.666f;
        }
        spawnCurrency((int)cashToGive, source, true);
    }

    void spawnStompPuck(float pts)
    {
        GameObject go = Puppet.instantiate("MainCharEffects/stompPuckShow");
        go.transform.position = transform.position;
        go.transform.position += new Vector3(0, 0, -1);
        go.GetComponent<StompPuckShow>().giveStomp = -pts;
    }
    /// <summary>
    /// Splits `pts` into at most six coin objects, greedily, from seven denominations based on
    /// FieldStats ground-gummy money. A denomination is used when the remainder after it exceeds a
    /// quarter of the next smaller one. Any remainder after six coins is added to the last coin.
    /// </summary>
    void spawnCurrency(float pts, Transform source, bool spreadWide)
    {
        if (maybeTooMuchCurrency)
        {
            if (lastSpawnedCurrency)
            {
                onCurrencyAtChar(pts);
                return;
            }
            pup.WaitToDo(() =>
            {
                lastSpawnedCurrency = false;
            }, 2);
            lastSpawnedCurrency = true;
        }
        int currency1 = (int) (FieldStats._groundGummyMoney[0] * 0.80f);
        int currency2 = (int) (FieldStats._groundGummyMoney[1] * 0.90f);
        int currency3 = (int) (FieldStats._groundGummyMoney[2] * 1.05f);
        int currency4 = (int) (FieldStats._groundGummyMoney[3] * 1.25f);
        int currency5 = (int) (FieldStats._groundGummyMoney[4] * 1.50f);
        int currency6 = (int) (FieldStats._groundGummyMoney[6] * 1.80f);
        int currency7 = (int) (FieldStats._groundGummyMoney[8] * 2.15f);
        
        int maxIter = 6;
        Currency c = null;
        while (maxIter-- > 0)
        {
            bool bo = false;
            GameObject go = Puppet.instantiate("MainCharEffects/currency", source.position - new Vector3(0, 0, 10), currencyStack);
            c = go.GetComponent<Currency>();

            // With denominations 10, 20, 40, 80, 160, 320, 640 and pts 95: 80 is used (15 > 10),
            // then 10, then a final coin of 5, giving three coins.
            if (pts - currency7 > currency6 * 0.25f)
            {
                c.pts = currency7;
                pts -= currency7;
                go.GetComponent<tk2dSprite>().SetSprite("currency_006");
            }
            else if (pts - currency6 > currency5 * 0.25f)
            {
                c.pts = currency6;
                pts -= currency6;
                go.GetComponent<tk2dSprite>().SetSprite("currency_005");
            }
            else if (pts - currency5 > currency4 * 0.25f)
            {
                c.pts = currency5;
                pts -= currency5;
                go.GetComponent<tk2dSprite>().SetSprite("currency_004");
            }
            else if (pts - currency4 > currency3 * 0.25f)
            {
                c.pts = currency4;
                pts -= currency4;
                go.GetComponent<tk2dSprite>().SetSprite("currency_003");
            }
            else if (pts - currency3 > currency2 * 0.25f)
            {
                c.pts = currency3;
                pts -= currency3;
                go.GetComponent<tk2dSprite>().SetSprite("currency_002");
            }
            else if (pts - currency2 > currency1 * 0.25f)
            {
                c.pts = currency2;
                pts -= currency2;
                go.GetComponent<tk2dSprite>().SetSprite("currency_001");
            }
            else if (pts >= currency1)
            {
                c.pts = currency1;
                pts -= currency1;
                go.GetComponent<tk2dSprite>().SetSprite("currency_000");
            }
            else
            {
                go.GetComponent<tk2dSprite>().SetSprite("currency_000");
                c.pts = pts;
                pts = 0;
                c.init2();
                bo = true;
            }
            c.spreadWide = spreadWide;
            c.init2();
            go.transform.parent = GameHelper.instance.camera.transform;

            if (bo)
            {
                break;
            }
        }
        c.pts += pts;
    }

    /// <summary>
    /// Credits coins that reached the character to kill money and mirrors the total to the
    /// missions; negative values are ignored.
    /// </summary>
    public void onCurrencyAtChar(float val)
    {
        if (val < 0)
        {
            return;
        }

        GameMaster.playerStats.killMoney += (long)val;
        MissionMaster2.Set("money", GameMaster.playerStats.killMoney);
    }

    /// <summary>
    /// Leaving a door: flags clear, the camera returns, and during the ending the last-door speed
    /// is held. Exits below y -600 stop here. Otherwise a short slow motion, door debris driven by
    /// the current speed and vY, the door money (paid without the speed bonus) and a brief control
    /// lock follow, and in a rift the rift ends.
    /// </summary>
    internal void exitDoor(float slowDown, float money)
    {
        AudioController.Play("BB3_SFX_Crash_Through_Door_Impact_End");
        if (GameHelper.instance.isEnding)
        {
            MissionMaster2.Call("reachStoryEnd");
            EndingBeginning();
        }
        ZoomTo(1, 0.55f, 1.2f, Ease.OutQuad);
        inDoorMode = false;
        inDoor2 = false;
        attackedSomeone = false;

        if (GameHelper.instance.riftLevel <= 0)
        {
            repositionCam(defaultCamPos, 1f);
        }
        if(y < -600)
        {
            return;
        }

        SlowMoInstant(0.1f, 4, .1f);
        pup.WaitToDo(exitDoor2, 30);

        GameObject doorBreak = Puppet.instantiate("Doors/doorBreak");
        doorBreak.transform.position = transform.position;
        var s = doorBreak.GetComponent<NormalParticleExplosion>();
        s.explosionXForce = generalSpeed;//most of the times small
        s.explosionYForce = vY * .25f;
        s.explode(transform.position);

        Vector3 pla = Cameraman.inst.positionFromCam(myTrans);
        pla.y = Cameraman.inst.wantedPosition.y;
        Cameraman.inst.wantedPosition = pla;
        receiveGolds(money, null, false, true);
        GameHelper.instance.shaker.Shock(0.2f, new Vector2(70, 0), 20, 0.1f);

        currentState.StopControlFor(2);
        if (GameHelper.instance.riftLevel > 0)
        {
            EndRift();
        }
        hurted = false;

        rolling = false;
        playAnim("attackDoor");
        GameMaster.caller.Call("ThroughDoor");
    }

    /// <summary>
    /// Keeps the world speed at least the last-door threshold now and for one more limited update.
    /// </summary>
    private void EndingBeginning()
    {
        generalSpeed = Mathf.Max(FieldStats.speedNeededToGothroughLastDoor, generalSpeed);
        pup.SetLimitedUpdate(() =>
        {
            generalSpeed = Mathf.Max(FieldStats.speedNeededToGothroughLastDoor, generalSpeed);
        }, "vX Steady", 1);
    }

    /// <summary>
    /// Ends a rift run: the clock eases back to scale 1 over 2 s and the round ends as "rift" when
    /// that completes. Meanwhile the HUD hides, gravity turns off and the character drifts with a
    /// slow spin, unless in cotton candy.
    /// </summary>
    private void EndRift()
    {
        SlowMoInstant(1f, 1000, 1f);
        if (clock == null)
        {
            clock = GlobalClock.theClock;
        }
        GameMaster.allPlaysPuppet.CancelTween("time");
        GameMaster.allPlaysPuppet.Tween("time", clock.DOTimeScale(1, 2f).OnComplete(() =>
        {
            endOfRound("rift");
        }));

        UI.HideGroup("hud");
        UI.HideGroup("pauseHud");
        GameMaster.canControl = false;
        inRift = true;

        GameMaster.caller.Call("noGravity");

        if (!inCottonCandy)
        {
            vY = 0;
            gravity = 0;
            vR = 0.2f;
            pup.SetUpdate(HurtUpdate, "displayUpdate", UpdatePhase.MAIN, 0);
        }
        else
        {
            vR = 0;
        }
        if (shadow)
        {
            shadow.disable();
        }

        FindObjectOfType<SpeedLinesGen>().enabled = false;
        UnityParticleExplosion.allColliders.Clear();

        centerBurritoForCake();
    }

    /// <summary>
    /// A new stance is picked 30 ticks after exiting, unless the character died in between.
    /// </summary>
    void exitDoor2()
    {
        if (!isDead)
        {
            switchAttack();
        }
    }

    /// <summary>
    /// Crashing into a door without enough speed. `exit` marks the door's exit side: there the
    /// round ends as "doorEnd" unless a chili or doNotDie applies. On the entry side vertical
    /// motion pauses for 25 ticks. An owned, unused chili revives the character 20 ticks later.
    /// </summary>
    internal void SlamIntoDoor(bool exit)
    {
        if (exit)
        {
            stopVerticalFor(250);
        }
        if ((!isDead) && (int) SaveObject.Get<Progress>().chiliBomb > 0 && !alreadySavedByChili)
        {
            savedByChili = true;
            PuppetMaster.SetUpdate(() =>
            {
                if (CakePartManager.currentManager != null)
                {
                    CakePartManager.currentManager.fixedUpdate();
                }
            }, "justToBeSure");
            instance.FocusOnBurritoNoSlomo();
            pup.WaitToDo(() =>
            {
                if(!exit)
                {
                    inDoorMode = false;
                }
                UseChiliBomb();
            }, 20);
        }
        AudioController.Play("BB3_SFX_Crash_Into_Door");
        isDead = true;
        if (isPollo)
        {
            Unclick(true);
        }
        if (isPineapple)
        {
            HookFinish(false);
        }
        finishHookUpdates();
        vY = 0;
        myColl.enabled = false;
        inDoorMode = true;
        attackedSomeone = false;

        GameHelper.instance.shaker.Shock(0.25f, new Vector2(50, 5), 18, 0.1f);
        QuitSpecial();
        if (!exit)
        {
            stopVerticalFor(25);
        }
        else if (!savedByChili && !doNotDie)
        {
            endOfRound("doorEnd");
            stopVerticalFor(100000);
        }
        hurted = false;
        generalSpeed = 0;
        playAnim("doorHurt");
    }

    internal void beginThroughDoor(bool isUnderground)
    {
        inDoor2 = true;
        if (isUnderground)
        {
            return;
        }
        AudioController.Play("BB3_SFX_Crash_Through_Door_Impact");
        GameHelper.instance.shaker.Shock(0.25f, new Vector2(30, 5), 18, 0.1f);
        QuitSpecial();
        if (isPollo)
        {
            Unclick(true);
            myTrans.rotation = new Quaternion();
        }
        if (isPineapple && hooking)
        {
            HookFinish(false);
        }
        centerBurritoForCake();
    }

    /// <summary>
    /// Whether the current speed breaks a door. Drill mode, a pending chili revival and cotton
    /// candy break it outright. Otherwise speed must reach max(force - strength, 35); on exits the
    /// minimum is 30 and the force is reduced by 5% (15% in a rift). For example, force 80 and
    /// strength 20 need 60 on entry and 56 on a normal exit. During the ending an exit needs the
    /// last-door speed instead.
    /// </summary>
    internal bool CanBreakDoor(float forceToHave, bool exiting = false)
    {
        if ((currentState is MainCharStateDrill) || savedByChili || inCottonCandy)
        {
            return true;
        }

        int minimumSpeedToBreakDoor = 35;
        if (exiting)
        {
            minimumSpeedToBreakDoor = 30;
            if(GameHelper.instance.riftLevel == 0)
            {
                forceToHave *= 0.95f;
            }
            else
            {
                forceToHave *= 0.85f;
            }
            if(GameHelper.instance.isEnding)
            {
                return generalSpeed >= FieldStats.speedNeededToGothroughLastDoor;
            }
        }

        return generalSpeed >= Mathf.Max(forceToHave - strength, minimumSpeedToBreakDoor);
    }
    /// <summary>
    /// Speed lost breaking a door, at least 2.5. Entry loses (force - strength) × 0.125. An exit
    /// loses (force - strength) × 0.5 × (0.4 + 0.11 × (step - 1)) outside rifts, e.g. 60 × 0.5 ×
    /// 0.62 = 18.6 at step 3, and × 0.2 in a rift.
    /// </summary>
    internal void SlowDueToBreakDoor(float forceToHave, bool exiting = false)
    {
        float slow;
        float multiplier_fromLvl = 0;
        float stepMultiplier = 0;
        if (!exiting)
        {
            multiplier_fromLvl = 0.5f;
            slow = (forceToHave - strength) * multiplier_fromLvl * 0.25f;
        }
        else
        {
            multiplier_fromLvl = 0.5f;
            if(GameHelper.instance.riftLevel == 0)
            {
                stepMultiplier = 0.11f;
            }
            slow = (forceToHave - strength) * multiplier_fromLvl * (0.4f + stepMultiplier * (GameHelper.instance.currentStep - 1));
        }
        generalSpeed -= Mathf.Max(slow, 5f * multiplier_fromLvl);
    }

    /// <summary>
    /// Filters animation requests. The current state may veto them unless playAnyway is set,
    /// "attackDoor" becomes the cake spin while rolling, and any request made while hooking is
    /// refused after that door handling.
    /// </summary>
    public override bool playAnim(string animation, bool playAnyway = false)
    {
        if (currentState != null)
        {
            if (!currentState.IsAnimOk(animation) && !playAnyway)
            {
                return false;
            }
        }

        if (animation == "attackDoor")
        {
            if (rolling)
            {
                animation = "inCakeSpin";
            }
            else
            {
                myTrans.rotation = new Quaternion();
            }

            hurted = false;
        }

        if(hooking)
        {
            return false;
        }

        // Leaving a police-hurt animation hides the cop; unless the next clip is "copEnd", the cop
        // bursts into particles.
        if (currentAnim == "hurtPolice1" && animation != "hurtPolice1"
        || (currentAnim == "hurtPolice2" && animation != "hurtPolice2")
        || (currentAnim == "hurtPolice3" && animation != "hurtPolice3"))
        {
            theCopThatHurts.SetActive(false);
            if (animation != "copEnd")
            {
                GameHelper.instance.spawnParticles(this, "enemies/02_particles/PolicePartDead", 0, 0, -10, 0, false, 0);
                ParticleSystem psSmallDeath = Puppet.instantiate("MainCharEffects/EnemyExplosionSplurt", transform.position + new Vector3(0, 10, 20)).GetComponent<ParticleSystem>();
                psSmallDeath.startColor = new Color(1, 1, 0, 0.8f);
            }
        }

        // A successful animation hides both rocket flames, so callers that want flames show them
        // after playAnim.
        if (base.playAnim(animation, playAnyway))
        {
            if (rocket1)
            {
                rocket1.gameObject.SetActive(false);
                rocket2.gameObject.SetActive(false);
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Hands out a hooked or stomped enemy's reward. Mode-changing specials (barrel, drill,
    /// infinite stomp, pogo, police) are gathered and resolved by pickSpecial in a zero-delay wait,
    /// so only the highest-priority one from the same moment applies. Other specials apply at once,
    /// and plain enemies pay gold.
    /// </summary>
    internal void QueueSpecialEffect(BasicEnemy enemy)
    {
        if (enemy.specialEffect != SpecialEnemyType.none)
        {
            if (enemy.specialEffect == SpecialEnemyType.barrel
            || enemy.specialEffect == SpecialEnemyType.drill
            || enemy.specialEffect == SpecialEnemyType.infiniteStomp
            || enemy.specialEffect == SpecialEnemyType.pogo
            || enemy.specialEffect == SpecialEnemyType.police)
            {
                specialGummies.Add(enemy);
                pup.WaitToDo(pickSpecial, 0, "pickSpecial");
            }
            else
            {
                EnterSpecial(enemy);
            }
        }
        else
        {
            receiveGolds(enemy.cashToGive);
        }
    }

    /// <summary>
    /// Applies the gathered special with the highest priority; among equal priorities the one added
    /// last wins because the scan runs backward.
    /// </summary>
    void pickSpecial()
    {
        int j = specialGummies.Count;
        int maxPriority = -1;
        BasicEnemy enem = null;
        while (j-- > 0)
        {
            BasicEnemy e = specialGummies[j];
            if (e.priority > maxPriority)
            {
                maxPriority = e.priority;
                enem = e;
            }
        }
        EnterSpecial(enem);

        specialGummies.Clear();
    }
    List<BasicEnemy> specialGummies = new List<BasicEnemy>();



    public List<int> mixTheFlavourList = new List<int>();
    /// <summary>
    /// Applies an enemy's special effect. Mode specials replace currentState only when their
    /// priority beats the current one; the honey pot also replaces the pinata. Cash, mole and
    /// golden-mole effects pay in their own way; every other kind also pays the enemy's gold at the
    /// end.
    /// </summary>
    public void EnterSpecial(BasicEnemy enemy)
    {
        prepareForSpecial();
        bool called = false;
        if (enemy.specialEffect != SpecialEnemyType.police && enemy.specialEffect != SpecialEnemyType.mole)
        {
            MissionMaster2.Call("touchAnySpecial");
        }

        if (enemy.specialEffect == SpecialEnemyType.pogo)
        {
            if (currentState.priority < enemy.priority)
            {
                receiveVerticalBoost(2, UnityEngine.Random.Range(27, 30));
                currentState = new MainCharStatePogo();
                IncrementMixTheFlavour(1);
                currentState.priority = enemy.priority;
                enemy.caught = true;
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.barrel)
        {
            if (currentState.priority < enemy.priority)
            {
                currentState = new MainCharStateBarrel();
                IncrementMixTheFlavour(2);
                currentState.priority = enemy.priority;
                enemy.caught = true;
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.flappy)
        {
            if (currentState.priority < enemy.priority)
            {
                currentState = new MainCharStateFlappy();
                IncrementMixTheFlavour(3);
                currentState.priority = enemy.priority;
                enemy.caught = true;
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.drill)
        {
            if (currentState.priority < enemy.priority)
            {
                receiveVerticalBoost(12, UnityEngine.Random.Range(34, 37));
                currentState = new MainCharStateDrill();
                IncrementMixTheFlavour(4);
                currentState.priority = enemy.priority;
                enemy.caught = true;
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.mole)
        {
            ((MainCharStateDrill)currentState).receiveMole();
            called = true;
        }
        else if (enemy.specialEffect == SpecialEnemyType.goldenMole)
        {
            currentState.Success();
            called = true;
        }
        else if (enemy.specialEffect == SpecialEnemyType.infiniteStomp)
        {
            if (currentState.priority < enemy.priority)
            {
                receiveVerticalBoost(2, UnityEngine.Random.Range(27, 30));
                currentState = new MainCharStateInfiniteStomp();
                IncrementMixTheFlavour(5);
                currentState.priority = enemy.priority;
                enemy.caught = true;
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.stompGoal)
        {
            currentState.Success();
        }
        else if (enemy.specialEffect == SpecialEnemyType.honeyPot)
        {
            if (currentState.priority < enemy.priority || currentState is MainCharStatePinata)
            {
                currentState = new MainCharStateHoneyPot();
                IncrementMixTheFlavour(6);
                currentState.priority = enemy.priority;
                enemy.caught = true;
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.airCash)
        {
            receiveVerticalBoost(6, UnityEngine.Random.Range(22, 28));
            receiveCashBag(enemy.transform, GummyStats.airCashGummy, new Vector3());
            called = true;
            AudioController.Play("BB3_SFX_Cash_Squash");
        }
        else if (enemy.specialEffect == SpecialEnemyType.cash)
        {
            receiveVerticalBoost(4, UnityEngine.Random.Range(22, 28));
            receiveCashBag(enemy.transform, GummyStats.cashGummy, new Vector3(0, 160, 0));
            called = true;
            AudioController.Play("BB3_SFX_Cash_Squash");
        }
        else if (enemy.specialEffect == SpecialEnemyType.explosive)
        {
            ZoomTo(0.8f, 0.55f, 1.2f, Ease.OutQuad);
            receiveVerticalBoost(GummyStats.explosiveVertical, UnityEngine.Random.Range(34, 37), true);
            receiveHorizontalBoost(GummyStats.explosiveHorizontal, 0.33f, true);
            activateBoucaneAfterBurn();
            MissionMaster2.Increment("killBombCarrier", 1);
        }
        else if (enemy.specialEffect == SpecialEnemyType.airExplosive)
        {
            ZoomTo(0.85f, 0.55f, 1.2f, Ease.OutQuad);
            receiveVerticalBoost(GummyStats.airExplosiveVertical, UnityEngine.Random.Range(34, 37), true);
            receiveHorizontalBoost(GummyStats.airExplosiveHorizontal, 0.33f, true);
            activateBoucaneAfterBurn();
            MissionMaster2.Increment("killBombCarrier", 1);
        }
        else if (enemy.specialEffect == SpecialEnemyType.balloon)
        {
            if (currentState.priority < enemy.priority)
            {
                ZoomTo(0.8f, 0.55f, 1.2f, Ease.OutQuad);
                currentState.StopControlFor(2);
                currentState = new MainCharStateFirework();
                currentState.priority = enemy.priority;
                enemy.caught = true;
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.glide)
        {
            if (inNormalState)
            {
                receiveVerticalBoost(40f, 0);
            }
            receiveStompBoost(1);
        }
        else if (enemy.specialEffect == SpecialEnemyType.police)
        {
            if (inNormalState)
            {
                if (!wasStomping || fallStomping)
                {
                    receiveVerticalBoost(2, UnityEngine.Random.Range(27, 30));
                    TouchPolice(enemy);
                }
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.goodPolice)
        {
            if (currentState is MainCharStateNormal)
            {
                if (vY < 2)
                {
                    receiveVerticalBoost(2, UnityEngine.Random.Range(35, 36), true);
                }
                else
                {
                    receiveVerticalBoost(2, UnityEngine.Random.Range(42, 43), true);
                }
                receiveHorizontalBoost(2.5f, 0.5f, true);
                pup.WaitToDo(() =>
                {
                    vY = Mathf.Max(25, vY);
                }, 1);
            }
            AudioController.Play("yay");
            receiveStompBoost(1);
            MissionMaster2.Call("wannabearKilled");
            if (!SaveObject.Get<Progress>().isFlappyUnlocked && !GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FirstCorruptedCopHit))
            {
                GameMaster.playerStats.specialEvents.Add(SpecialEvent.FirstCorruptedCopHit);
                pup.WaitToDo(() =>
                {
                    GetStar("FirstCorruptedCopHit");
                }, 20);
            }
        }
        else if (enemy.specialEffect == SpecialEnemyType.advertisement)
        {
            // The pinata mode only starts while the current state's priority is below 3.
            if (currentState.priority < 3)
            {
                currentState = new MainCharStatePinata();
                currentState.priority = enemy.priority;
                enemy.caught = true;
            }
        }
        if (!called)
        {
            receiveGolds(enemy.cashToGive);
        }
    }

    /// <summary>
    /// Counts each distinct special mode (ids 1 to 6) once toward "mixTheFlavours".
    /// </summary>
    void IncrementMixTheFlavour(int whichOne)
    {
        if(!mixTheFlavourList.Contains(whichOne))
        {
            mixTheFlavourList.Add(whichOne);
            MissionMaster2.Increment("mixTheFlavours", 1);
        }
    }
    void receiveCashBag(Transform enemy, float money, Vector3 diff)
    {
        GameObject go = Puppet.instantiate("MainCharEffects/CashBag");
        CashBag cash = go.GetComponent<CashBag>();
        cash.money = money;
        go.transform.position = enemy.position + diff;
    }

    public void receiveCashChest(BasicEnemy enemy, float money, Vector3 diff)
    {
        activateBoucaneAfterBurn();
        GameObject go = Puppet.instantiate("MainCharEffects/CashChest");
        CashChest cash = go.GetComponent<CashChest>();
        cash.money = money;
        go.transform.position = enemy.transform.position + diff;
    }

    public void ReceiveAd()
    {
        GameMaster.playerStats.specialEvents.Add(SpecialEvent.Ad);
        GameHelper.SetAddGummySpawnTime();
        GameMaster.playerStats.hadGummyAd = true;
    }

    /// <summary>
    /// Scales a (usually negative) speed change by how far below the target speed the character is,
    /// both measured above minGameSpd. Example: base -6, target 60, current 30, percentMod 0.5
    /// gives a fraction of 1 - 22/52 ≈ 0.58 and -6 + 6 × 0.5 × 0.58 ≈ -4.27, so slow runs lose
    /// less. At or above the target the full base applies.
    /// </summary>
    public float calcSpeedBonusBasedOnStrugglSpd(float baseSpdBoost, float targetHelpSpdBoost, float currentSpd, float percentMod)
    {
        currentSpd = Mathf.Min(currentSpd, targetHelpSpdBoost);

        targetHelpSpdBoost -= minGameSpd;
        currentSpd -= minGameSpd;

        float percentForCurrSpd = 1 - (currentSpd / targetHelpSpdBoost);

        float slowBonus = baseSpdBoost + (Mathf.Abs(baseSpdBoost) * percentMod * percentForCurrSpd);
        return slowBonus;
    }


    /// <summary>
    /// Floor that BaseUpdate keeps the world speed above while alive and outside doors.
    /// </summary>
    float minGameSpd = 8;
    private void prepareForSpecial()
    {
        hurted = false;
        cancelFloat();
    }
    public Vector2 defaultCamPos = new Vector2(200, 550);

    /// <summary>
    /// Gravity step: it applies a pending wanted speed, lifts a slow rise inside doors by 0.001 ×
    /// speed (0.1 at speed 100), adds the cotton-candy dive pull of -1 per tick down to -150,
    /// advances the post-crash cotton phases, then subtracts gravity.
    /// </summary>
    internal void updateGravity()
    {
        if (setWantedSpeed)
        {
            generalSpeed = wantedSpeed;
            setWantedSpeed = false;
        }
        if (inDoor2 && vY < 5)
        {
            vY += generalSpeed * 0.001f;
        }
        if (inCottonCandy)
        {
            vY--;
            if (vY < -150)
            {
                vY = -150;
            }
        }
        if (inCotton2 && vY < 0)
        {
            inCotton2 = false;
            inCotton3 = true;
        }
        if (inCotton3 && vY > 0)
        {
            inCotton3 = false;
        }
        
		vY -= gravity * tm.timeScale;
    }

    public float calcGravityForParticules()
    {
		return gravity * tm.timeScale;
    }

    /// <summary>
    /// Returns to the normal state with a new stance; calling it while already normal does nothing.
    /// </summary>
    internal void QuitSpecial()
    {
        if (currentState is MainCharStateNormal)
        {
            return;
        }
        currentState = new MainCharStateNormal();
        inNormalState = true;
        ChangeNormalStance();
        MissionMaster2.Call("noMoreSpecial");
    }
    /// <summary>
    /// Speed lost to a police trap. The multiplier is clamped to [0.9, 1], e.g. step 1 with police
    /// upgrade average 1 gives 0.95. A flat slowdown of policeSlowing + speedAddCop - 4 follows, at
    /// most -2.
    /// </summary>
    internal void LoseSpeedOnPolice()
    {
        GameHelper.instance.shaker.Shock(0.15f, new Vector2(0, 30), 20, 0.5f);
        float multi;
        if(GameHelper.instance.riftLevel == 0)
        {
            multi = Mathf.Clamp(0.95f - (GameHelper.instance.currentStep * 0.05f) + GameHelper.avgUpgLvlsForPolice * 0.05f, 0.9f, 1);
        }
        else
        {
            multi = Mathf.Clamp(0.75f - (GameHelper.instance.riftLevel * 0.0167f * GameHelper.riftLevelMultiplier) + GameHelper.avgUpgLvlsForPolice * 0.05f, 0.9f, 1);
        }
        generalSpeed *= multi;
        float slow = Mathf.Min(FieldStats.policeSlowing + speedAddCop - 4, -2);
        generalSpeed += slow;
    }

    float calcSpdLostOnPolice(float baseSpdLost, float currentSpd)
    {
        float spdLost = baseSpdLost;

        return spdLost;
    }

    /// <summary>
    /// Police trap in normal state without a stomp: speed loss, the police hurt animation, and vY
    /// clamped to 38..55. Collisions are switched off until the next tick.
    /// </summary>
    internal void TouchPolice(BasicEnemy enem)
    {
        if (!inNormalState || wasStomping || fallStomping)
        {
            return;
        }
        stoppedByPolice = false;
        AudioController.Play("BB3_SFX_Bear_Trap");
        LoseSpeedOnPolice();
        OnHurt(true);
        enem.caught = true;
        vY = Mathf.Clamp(vY, 38, 55);
        myColl.enabled = false;
        pup.WaitToDo(() =>
        {
            myColl.enabled = true;
        }, 1);
    }

    /// <summary>
    /// Cake carving drag. It shortens the combined velocity vector by p, scaled per character, zero
    /// in cotton candy, and reduced while cakeRemoveSlow is above 0. For example, (60, -80) with p
    /// 10 becomes (54, -72), and generalSpeed takes the x part. Near-standstill ends the run as
    /// "cake".
    /// </summary>
    internal void SlowDown(float p)
    {
        if (isPineapple)
        {
            p *= 1.25f;
        }
        else if (isPollo)
        {
            p *= 1.15f;
        }

        if (_inCottonCandy)
        {
            p *= 0;
        }
        p *= (1 - cakeRemoveSlow);
        if (cakeRemoveSlow > 0)
        {
            cakeRemoveSlow -= 0.008f;
        }
        Vector2 totalidaDeSpeed = totalSpeed;
        // Normalised to 60 fps this tests a speed under 5, since 25 is 5 squared.
        if (totalidaDeSpeed.sqrMagnitude / Time.smoothDeltaTime * 0.016666f < 25)
        {
            StopInCake();
            return;
        }
        float magni = totalidaDeSpeed.magnitude;
        totalidaDeSpeed = totalidaDeSpeed.normalized * (magni - p);
        generalSpeed = totalidaDeSpeed.x;

        if (!slowingFall && !inCottonCandy && vY < 0)
        {
            slowingFall = true;
            pup.SetLimitedUpdate(SlowFall, "slowFallInDoor", 2, UpdatePhase.POST_MAIN, 0);
            pup.WaitToDo(() =>
            {
                slowingFall = false;
            }, 0);
        }
        // Below 10 horizontal, vY only damps. Otherwise vY bends toward the shortened vector's y,
        // faster when falling and faster at low speed (the 50/x factor is clamped 1..5).
        if (totalidaDeSpeed.x < 10)
        {
            vY *= 0.9f;
        }
        else
        {
            if (vY < 0)
            {
                vY = Mathf.Lerp(vY, totalidaDeSpeed.y, 0.075f * Mathf.Clamp(50/ totalidaDeSpeed.x, 1, 5));
            }
            else
            {
                vY = Mathf.Lerp(vY, totalidaDeSpeed.y, 0.0025f * Mathf.Clamp(50/ totalidaDeSpeed.x, 1, 5));
            }
        }
        stomping = false;
        fallStomping = false;
        // The carving effects (spin pose, six particle systems and the loop sound) start at most
        // once per tick. They stop 2 ticks after starting, through the "cakeParticles" wait.
        if (!alreadyParticling)
        {
            if (!alreadyParticling2)
            {
                int j = 6;
                while (j-- > 0)
                {
                    pPup.PlayOne(arrayOfCakeParticles[j]);
                }
                if (cakeLoop == null)
                {
                    cakeLoop = AudioController.Play("BB3_SFX_Cake_Carving_Loop");
                }
                else
                {
                    cakeLoop.Play();
                }
                alreadyParticling2 = true;
            }
            playAnim("inCakeSpin");
            alreadyParticling = true;
            pup.WaitToDo(() =>
            {
                alreadyParticling = false;
            }, 0);

            pup.WaitToDo(() =>
            {
                int j = 6;
                while (j-- > 0)
                {
                    pPup.Stop(arrayOfCakeParticles[j]);
                }
                cakeLoop.Pause();
                alreadyParticling2 = false;
            }, 2, "cakeParticles");
        }
    }

    float vR;
    /// <summary>
    /// Moves the splat emitter to the hit point, tweens it home over 0.15 s, and replays it in the
    /// given colour.
    /// </summary>
    internal void SplurtMe(Color color, Vector3 position)
    {
        particler.transform.position = position;
        pup.Tween("splurtTween", particler.transform.DOLocalMove(particlerPos, 0.15f).SetEase(Ease.InSine));
        particler.startColor = color;
        particler.time = 0;
        particler.Play();
    }
    /// <summary>
    /// Extra lift while carving at low speed, using ((100 - speed)/100)², clamped at 0. Speed 50
    /// gives 0.25: vY × 0.975 then + 0.315. At 100 or more it has no effect.
    /// </summary>
    void SlowFall()
    {
        float factorNotIntense = Mathf.Max((100 - generalSpeed) / 100, 0);
        factorNotIntense *= factorNotIntense;

        vY *= (1f - (factorNotIntense * 0.1f));
        vY += (1.2f * factorNotIntense) * 1.05f;
    }

    public Vector2 totalSpeed
    {
        get
        {
            return new Vector2(generalSpeed, vY);
        }
    }

    internal void StopInCake()
    {
        endOfRound("cake");
    }

    /// <summary>
    /// Mid-run character entry: it marks the character as called and goes straight to normal play.
    /// </summary>
    internal void NewCharCalled()
    {
        called = true;
        BeginBeginGame();
    }

    /// <summary>
    /// Removes the door and mole listeners. When this is still the static instance it clears the
    /// shared references and unloads the sprite collection's textures.
    /// </summary>
    void OnDestroy()
    {
        GameMaster.caller.CancelListen("nextDoor", enterDoorState);
        GameMaster.caller.CancelListen("goldenMolePop", onGoldenMolePop);
        if (instance == this)
        {
            instance = null;
            MainCharState.myChar = null;
            MainCharState.pup = null;
            spr.Collection.UnloadTextures();
        }
    }

    /// <summary>
    /// Big explosion under the character, at the same offset as the stomp explosion but further
    /// forward in depth; the overload below also rotates it.
    /// </summary>
    public void bigExplosion()
    {
        AudioController.Play("BB3_SFX_Bomb_Squash");
        GameObject psGO = Puppet.instantiate("MainCharEffects/ExplosionBig",
            transform.position + new Vector3(0, -myColl.radius + 30 - groundHeightMod, -30));
        psGO.GetComponent<Explosion>().init2();
    }

    public void bigExplosion(float rotation)
    {
        AudioController.Play("BB3_SFX_Bomb_Squash");
        GameObject psGO = Puppet.instantiate("MainCharEffects/ExplosionBig",
            transform.position + new Vector3(0, -myColl.radius + 30 - groundHeightMod, -30));

        psGO.GetComponent<Explosion>().init2();
        psGO.transform.rotation = Quaternion.Euler(0, 0, rotation);
    }

    internal void midExplosion()
    {
        AudioController.Play("BB3_SFX_Bomb_Squash");
        GameObject psGO = Puppet.instantiate("MainCharEffects/ExplosionMid",
            transform.position + new Vector3(0, -myColl.radius + 30 - groundHeightMod, -30));

        psGO.GetComponent<Explosion>().init2();
    }

    internal void midExplosion(float rotation)
    {
        AudioController.Play("BB3_SFX_Bomb_Squash");
        GameObject psGO = Puppet.instantiate("MainCharEffects/ExplosionMid",
            transform.position + new Vector3(0, -myColl.radius + 30 - groundHeightMod, -30));

        psGO.GetComponent<Explosion>().init2(0);
        psGO.transform.rotation = Quaternion.Euler(0, 0, rotation);
    }

    /// <summary>
    /// Enters a rift: collision layer 9, a rift best-distance marker, the rift level HUD showing
    /// the rift number, and door flags cleared.
    /// </summary>
    internal void SwitchRift()
    {
        gameObject.layer = 9;

        StartBestDist();

        UI.Get("fieldRiftLevelHud").gameObject.SetActive(true);
        UI.Get<tk2dTextMesh>("fieldRiftLevelHud").text = SaveObject.Get<Progress>().rift.ToString();
        inDoor2 = inDoorMode = false;

        MissionMaster2.Call("startRift");
    }

    /// <summary>
    /// Kick offset. While positive, x is held at initx minus the kick; otherwise x snaps back to
    /// initx. Each write also moves the camera offset by a quarter of the kick.
    /// </summary>
    public float myKick
    {
        get
        {
            return _myKick;
        }
        set
        {
            _myKick = value;
            if (value > 0)
            {
                x = initx - _myKick;
            }
            else
            {
                x = initx;
            }
            Cameraman.inst.wantedOffset.x = _myKick * 0.25f;
        }
    }

    /// <summary>
    /// End cutscene. The first time the bag is reached the story is marked complete and the round
    /// ends as "finished"; afterwards it ends as "ground".
    /// </summary>
    internal void GameEndCutscene()
    {
        playAnim("finishOnGround", true);
        if (!SaveObject.Get<Progress>().reachedBag)
        {
            SaveObject.Get<Progress>().reachedBag = true;
            GameMaster.playerStats.specialEvents.Add(SpecialEvent.FinishedGame);
            MissionMaster2.Increment("storyCompleted", 1);
            endOfRound("finished");
        }
        else
        {
            endOfRound("ground");
        }
    }

    internal void DestroyBestDist()
    {
        Destroy(bestDistanceSymb);
    }

    /// <summary>
    /// Cancels any stomp: the pollo hold, the pending retry, both stomp flags and vertical speed.
    /// </summary>
    internal void StopStomping()
    {
        Unclick(true);
        stomping = false;
        pup.CancelUpdate("checkStompLater");
        fallStomping = false;
        vY = 0;
    }

    /// <summary>
    /// Pins the character at the boss's hold point, freezes vertical motion and ends the round as a
    /// last-boss outcome.
    /// </summary>
    internal void StoppedByLastBoss(LastBoss lastBoss, bool killed)
    {
        onLastBoss = true;
        transform.position = lastBoss.charPosTransform.position;
        stopVerticalFor(100000);
        endOfRound("lastBoss" + (killed ? "Killed" : string.Empty));
    }

    /// <summary>
    /// Smoke bursts at both rockets; they are stopped and pooled 36 ticks later under a key that
    /// includes x, so overlapping bursts keep separate timers.
    /// </summary>
    void burstStompBoucane()
    {
        AudioController.Play("BB3_SFX_RocketSlam_Activate");
        ParticleSystem rocketSlamBoucane1 = Puppet.instantiate("MainCharEffects/boucaneBurst"
        , rocket1.transform.position + new Vector3(0, 0, 40)).GetComponent<ParticleSystem>();

        ParticleSystem rocketSlamBoucane2 = Puppet.instantiate("MainCharEffects/boucaneBurst"
        , rocket2.transform.position + new Vector3(0, 0, -40)).GetComponent<ParticleSystem>();

        rocketSlamBoucane1.Play();
        rocketSlamBoucane2.Play();
        pup.WaitToDo(() =>
        {
            rocketSlamBoucane1.Stop();
            rocketSlamBoucane2.Stop();
            rocketSlamBoucane1.GetComponent<ParticlePuppet>().Pool();
            rocketSlamBoucane2.GetComponent<ParticlePuppet>().Pool();
        }, 36, "poolStompBoucane" + x);
    }
    bool isThereBoucaneAfterBurn = false;
    Transform AnchorBoucaneAfterBurn;
    ParticleSystem boucaneAfterBurn;
    Transform AnchorBoucaneFinishSlide;
    ParticleSystem boucaneFinishSlide;
    /// <summary>
    /// After-burn smoke. An existing one restarts a tick later; otherwise a new one is attached at
    /// the anchor. The sprite is tinted grey and fades back to white over the smoke's duration, and
    /// a watcher pools the smoke once no particles are left. Nothing happens on the last boss.
    /// </summary>
    public void activateBoucaneAfterBurn()
    {
        if (onLastBoss)
        {
            return;
        }
        if (isThereBoucaneAfterBurn)
        {
            boucaneAfterBurn.Stop();
            pup.WaitToDo(() =>
            {
                boucaneAfterBurn.Play();
            }, 1, "playBoucaneAfterBurn" + x);
        }
        else
        {
            boucaneAfterBurn = Puppet.instantiate("MainCharEffects/boucaneAfterBurn"
            , AnchorBoucaneAfterBurn.position).GetComponent<ParticleSystem>();

            boucaneAfterBurn.transform.parent = AnchorBoucaneAfterBurn;
            boucaneAfterBurn.transform.localPosition = Vector3.zero;

            isThereBoucaneAfterBurn = true;
            boucaneAfterBurn.Play();
        }
        spr.color = new Color(0.33f, 0.33f, 0.33f);
        pup.Tween("BurnFade", spr.DOSpriteColor(Color.white, boucaneAfterBurn.duration).SetEase(Ease.OutSine));
        pup.SetUpdate(checkParticleBoucaneAfterBurnOver, "waitTillNoMoreParticlesBoucane", UpdatePhase.MAIN, 0);
    }

    /// <summary>
    /// Reuses the slide smoke if it exists, otherwise creates it, and plays it at the finish-slide
    /// anchor.
    /// </summary>
    public void activateBoucaneFinishSlide()
    {
        if (boucaneFinishSlide == null)
        {
            boucaneFinishSlide = Puppet.instantiate("MainCharEffects/boucaneFinishSlide"
                , AnchorBoucaneFinishSlide.position).GetComponent<ParticleSystem>();
        }

        boucaneFinishSlide.transform.parent = instance.AnchorBoucaneFinishSlide;
        boucaneFinishSlide.transform.localPosition = Vector3.zero;

        boucaneFinishSlide.Play();
    }

    /// <summary>
    /// Stops the slide smoke and returns it to the pool 120 ticks later, clearing the reference.
    /// </summary>
    public void deactivateBoucaneFinishSlide()
    {
        boucaneFinishSlide.Stop();
        pup.WaitToDo(() =>
        {
            boucaneFinishSlide.GetComponent<Puppet>().Pool();
            boucaneFinishSlide = null;
        }, 120);
    }
    /// <summary>
    /// Pools the after-burn smoke once its particles are gone and removes this watcher.
    /// </summary>
    void checkParticleBoucaneAfterBurnOver()
    {
        if (!boucaneAfterBurn.IsAlive())
        {
            boucaneAfterBurn.Stop();
            boucaneAfterBurn.GetComponent<ParticlePuppet>().Pool();
            isThereBoucaneAfterBurn = false;
            pup.SetUpdate(null, "waitTillNoMoreParticlesBoucane", UpdatePhase.MAIN, 0);
        }
    }

    internal void SpawnPinataLikeCashbag(Vector3 vector3)
    {
        GameObject go = Puppet.instantiate("MainCharEffects/PinataLikeCashbag", vector3);
    }

    /// <summary>
    /// Spawns a notification star in front of the character, optionally delayed. It listens for the
    /// named event and moves over to the interface camera.
    /// </summary>
    internal NotificationStar GetStar(string p, int waitFor = 0)
    {
        GameObject go = Puppet.instantiate("ui/notificationStar");
        go.transform.position = transform.position;
        go.transform.position += new Vector3(0, 0, -1);
        NotificationStar nS = go.GetComponent<NotificationStar>();
        if (waitFor > 0)
        {
            nS.delay = waitFor;
        }
        nS.ListenToNaturesCall(p);
        nS.TranslateToInterfaceCam();
        return nS;
    }

    /// <summary>
    /// Radius of cake carved around the character: 80 for the bison and other defaults, 70 for the
    /// pollo and 60 for the pineapple.
    /// </summary>
    public float cakeCarveRadius
    {
        get
        {
            if (isPollo)
            {
                return 70;
            }
            else if (isPineapple)
            {
                return 60;
            }
            else
            {
                return 80;
            }
        }
    }

    /// <summary>
    /// Losing application focus pauses the game, unless the character is dead or the game is
    /// already paused.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (isDead)
        {
            return;
        }
        if (GameMaster.paused)
        {
            return;
        }
        if (!focus)
        {
            GameMaster.Pause();
        }
    }
}
