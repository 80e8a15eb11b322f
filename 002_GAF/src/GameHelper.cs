/*
 * Runs one gameplay session: it sets up the scene, loads the opponent and the playable character,
 * and then each frame moves the level, tracks distance and feeds the spawners. NewSession builds
 * the single instance, subscribes it to game events and calls Initialize, which loads the static
 * Progress and Times save references that most members read. UpdateDistance, called from outside,
 * moves levelContainer left and calls ResetContainer when it passes the loop threshold. Opponent
 * health, KO handling and the opponent queue live in the saved Progress. Environment swaps, rift
 * entry, ad-gummy timers and end-of-game camera moves are driven by event listeners or direct
 * calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;

/// <summary>
/// One session-wide helper reached through the static instance; NewSession replaces it, and
/// EndSession clears it.
/// </summary>
public class GameHelper {
    public static GameHelper instance;
    public static bool isDebug;
    /// <summary>
    /// Progress and Times are held statically so static helpers can use them. They stay null until
    /// Initialize or UpdateLinkToSaveObject runs.
    /// </summary>
    private static UIButton hudButton;
    /// <summary>
    /// Added per rift level above the first when GotoRift scales its basic spawn densities and
    /// chances.
    /// </summary>
    public static int riftLevelMultiplier = 3;
    public Cameraman camera;
    public Shaker shaker;
    public float generalSpeed;
    public int currentStep;
    public float distance;
    public Transform levelContainer;
    public BasicLevel currentLevel;
    public NormalSpawner spawnerBasic;
    public LevelEventMonitor monitor;
    /// <summary>
    /// Smoothed copy of spd kept by UpdateDistance. It lags behind speed rises, and that lag adds
    /// extra spawn distance.
    /// </summary>
    public float easedSpeed;
    /// <summary>
    /// Both spawn counters grow in UpdateDistance. GotoRift resets spawnDistance to -1000.
    /// </summary>
    public float spawnDistance = 1000f;
    public float specialSpawnDistance = 1000f;
    public GameObject environment;
    public float hookSpeed;
    private static Progress prog;
    Localize locoOpponentVSText;
    public Material groundMaterial;
    bool showNewEnv;
    GameObject envLoad;
    public int riftLevel = 0;
    public static int opponentIndex;

    public bool sliding;

    public bool isEnding = false;

    private static Times time;
    public float spd;
    private GameObject environment2;

    private static float coolDownCompleteValue = 60f;
    public static float timeTimeScale;

    public bool canFinish;
    public Transform bag;
    public int currentChar;
    public GameObject groundCam;
    public float distanceTotal = 0f;
    /// <summary>
    /// Localization terms for the opponent name label, indexed directly by Progress.curOpponent in
    /// LoadOpponent.
    /// </summary>
    public static string[] enemiesNames = new string[]{"op announcer title",
                                                        "op bernerd title",
                                                        "op choco bunny title",
                                                        "op ice cream wizard title",
                                                        "op mechawbreaker title"};
    
    public int color1;
    public int color2;

    public AudioObject portalLoop;

    public bool firstisHD;

    /// <summary>
    /// Gum is used as the maximum level of each gadget upgrade in the general-speed average.
    /// </summary>
    private static float BB = 9, Gum = 7;

    /// <summary>
    /// Weights for the upgrade averages below. A heavier weight makes that upgrade count more
    /// toward the weighted average.
    /// </summary>
    private static float upgImpMax = 1, upgImpHigh = .45f, upgImpMed = .2f, upgImpLow = .05f, upgImpMin = .01f;

    /// <summary>
    /// Weighted sum of the current upgrade levels divided by the same weights times each upgrade's
    /// maximum length (Gum for gadgets). With every level at zero the result is 0.
    /// </summary>
    public static float avgUpgLvlsForGeneralSpeed {
        get {
            return ((float)prog.bounciness * upgImpMax + (float)prog.maxStomp * upgImpMax +
            (float)prog.oil * upgImpMax + (float)prog.extractor * upgImpMax +
            (float)prog.launchPower * upgImpHigh + (float)prog.copControl * upgImpHigh +
            (float)prog.cakecarver * upgImpLow + (float)prog.pickpocket * upgImpMin +
            (float)prog.speedometer * upgImpMin + (float)prog.bodybuilding * upgImpMin + (float)prog.strength * upgImpMin +
            (float)prog.pogo * upgImpHigh + (float)prog.barrel * upgImpHigh +
            (float)prog.flappy * upgImpHigh + (float)prog.drill * upgImpHigh +
            (float)prog.hotPepper * upgImpHigh + (float)prog.explosives * upgImpHigh +
            (float)prog.stickyBall * upgImpMed + (float)prog.balloon * upgImpMed +
            (float)prog.corruptedCop * upgImpMed + (float)prog.cashFilled * upgImpMin) /

            (upgImpMax * CharacterStats.bouncinessLength + upgImpMax * CharacterStats.maxStompLength +
            upgImpMax * CharacterStats.oilLength + upgImpMax * CharacterStats.extractorLength +
            upgImpHigh * CharacterStats.launchPowerLength + upgImpHigh * CharacterStats.copControlLength +
            upgImpMed * CharacterStats.pantsonfireLength + upgImpLow * CharacterStats.cakecarverLength +
            upgImpMin * CharacterStats.pickpocketLength + upgImpMin * CharacterStats.speedometerLength + upgImpMin * CharacterStats.bodybuildingLength + upgImpMin * CharacterStats.strengthLength +
            upgImpHigh * Gum + upgImpHigh * Gum +
            upgImpHigh * Gum + upgImpHigh * Gum +
            upgImpHigh * Gum + upgImpHigh * Gum +
            upgImpMed * Gum + upgImpMed * Gum +
            upgImpMed * Gum + upgImpMin * Gum);
        }
    }

    public static float spdBMin = 25f, spdBMax = 100f;

    /// <summary>
    /// Expands to 75 * a * a + 25, where a is avgUpgLvlsForGeneralSpeed. For example a = 0 gives
    /// 25, a = 0.5 gives 43.75 and a = 1 gives 100, so the boost grows quadratically with progress.
    /// </summary>
    public static float targetHelpSpdBoost {
        get {
            return (spdBMax - spdBMin) / 100 * avgUpgLvlsForGeneralSpeed * avgUpgLvlsForGeneralSpeed * 100 + (spdBMin);
        }
    }

    /// <summary>
    /// Same weighted-average scheme as the general-speed value, but oil carries the top weight.
    /// </summary>
    public static float avgUpgLvlsForFriction {
        get {
            return ((float)prog.oil * upgImpMax + (float)prog.bounciness * upgImpHigh +
            (float)prog.extractor * upgImpHigh + (float)prog.maxStomp * upgImpMed +
            (float)prog.launchPower * upgImpMed + (float)prog.copControl * upgImpMed +
            (float)prog.strength * upgImpLow + (float)prog.bodybuilding * upgImpLow +
            (float)prog.pickpocket * upgImpMin + (float)prog.speedometer * upgImpMin + (float)prog.cakecarver * upgImpMin) /

            (upgImpMax * CharacterStats.oilLength + upgImpHigh * CharacterStats.bouncinessLength +
            upgImpHigh * CharacterStats.extractorLength + upgImpMed * CharacterStats.maxStompLength +
            upgImpMed * CharacterStats.launchPowerLength + upgImpMed * CharacterStats.copControlLength +
            upgImpLow * CharacterStats.strengthLength + upgImpLow * CharacterStats.bodybuildingLength +
            upgImpLow * CharacterStats.pantsonfireLength + upgImpMin * CharacterStats.pickpocketLength +
            upgImpMin * CharacterStats.speedometerLength + upgImpMin * CharacterStats.cakecarverLength);
        }
    }
    /// <summary>
    /// Same weighted-average scheme, with cop control weighted highest and strength and
    /// bodybuilding raised to high.
    /// </summary>
    public static float avgUpgLvlsForPolice {
        get {
            return ((float)prog.copControl * upgImpMax + (float)prog.maxStomp * upgImpHigh +
            (float)prog.bodybuilding * upgImpHigh + (float)prog.strength * upgImpHigh +
            (float)prog.oil * upgImpMed + (float)prog.bounciness * upgImpMed +
            (float)prog.extractor * upgImpMed + (float)prog.launchPower * upgImpLow +
            (float)prog.pickpocket * upgImpMin + (float)prog.speedometer * upgImpMin + (float)prog.cakecarver * upgImpMin) /

            (upgImpMax * CharacterStats.copControlLength + upgImpHigh * CharacterStats.maxStompLength +
            upgImpHigh * CharacterStats.bodybuildingLength + upgImpHigh * CharacterStats.strengthLength +
            upgImpMed * CharacterStats.oilLength + upgImpMed * CharacterStats.bouncinessLength +
            upgImpMed * CharacterStats.extractorLength + upgImpLow * CharacterStats.launchPowerLength +
            upgImpLow * CharacterStats.pantsonfireLength + upgImpMin * CharacterStats.pickpocketLength +
            upgImpMin * CharacterStats.speedometerLength + upgImpMin * CharacterStats.cakecarverLength);

        }
    }
    /// <summary>
    /// Each of the five gadgets counts at most 1 whatever its level. The result is one minus the
    /// owned fraction, so owning pogo and drill gives 1 - 2/5 = 0.6, and owning all five gives 0.
    /// </summary>
    public static float avgUpgLvlsForSpecialSpawn {
        get {
            return 1 - ((Mathf.Min((float)prog.pogo, 1) + Mathf.Min((float)prog.barrel, 1) + Mathf.Min((float)prog.flappy, 1) +
            Mathf.Min((float)prog.drill, 1) + Mathf.Min((float)prog.hotPepper, 1)) / 5);
        }
    }
    /// <summary>
    /// The expression -80000f * tresholdForLoop / 80000f reduces to -tresholdForLoop, so the
    /// container loops once its x passes -80000. ResetContainer then shifts it by twice this value.
    /// </summary>
    public static float tresholdForLoop = 80000f;

    /// <summary>
    /// Called from NewSession after the event listeners are registered. It creates Environment1,
    /// which NewSession then looks up by name.
    /// </summary>
    public void Initialize() {
        isDebug = true;
        int sh = 56;
        long lld = 1;
        // Post-decrement makes sh run from 55 down to 0, so bits 0 through 55 of fullChart are
        // set.
        while (sh-- > 0) {
            CakePartManager.fullChart |= (lld << (sh & 63));
        }
        instance = this;
        this.levelContainer = GameObject.Find("LevelMover").transform;
        // Environment1 is placed at z -1226. ChangeEnvironment later moves each new environment to
        // that same depth.
        GameObject env = PuppetMaybeHD.instantiate("Backgrounds/Environment1", new Vector3(0, 0, -1226), out firstisHD);
        env.transform.parent = this.levelContainer;
        env.name = "Environment1";
        this.shaker = GameObject.Find("CamContainer").GetComponent<Shaker>();
        shaker.Shock(.1f, new Vector2(), 10, .1f);

        // Re-fetch the save references whenever the save is updated, so the static prog and time
        // follow whatever SaveObject.Get returns.
        Master.caller.Listen("SaveUpdated", UpdateLinkToSaveObject);
        prog = SaveObject.Get<Progress>();
        time = SaveObject.Get<Times>();
        // Use the level chosen for this session if one was set; otherwise default to Level1.
        if (GameMaster.sessionStats.currentLevelStats != null) {
            this.currentLevel = GameMaster.sessionStats.currentLevelStats;
        } else {
            this.currentLevel = new Level1();
        }
    }

    static void UpdateLinkToSaveObject () {
        time = SaveObject.Get<Times>();
        prog = SaveObject.Get<Progress>();
    }

    /// <summary>
    /// Order matters here. Initialize must run before LoadOpponent and the ad-timer checks, because
    /// it loads the static prog and time they read.
    /// </summary>
    internal static void NewSession() {
        RealTimeClock.stopDoublemoneyDecrease = false;
        MissionMaster2.BeginGameplaySession();
        Loto.BeginTwiceMoneyForRealReal();

        instance = new GameHelper();
        instance.color1 = SaveObject.Get<Progress>().riftGummyColor1;
        instance.color2 = SaveObject.Get<Progress>().riftGummyColor2;
        UI.PreloadPage("sc_shop");

        UI.HideGroup("main");
        UI.HideGroup("mainBG");
        UI.HideGroup("hud", true);
        UI.GetPage("hud_debriefCash", true).Hide(true);
        UI.HideGroup("pauseHud", true);
        // ShowMeter runs after a delay of 25, and only while the game state is Running.
        PuppetMaster.WaitToDo(ShowMeter, 25, "showMeter", GameState.Running);

        GameMaster.caller.Listen<float>("launch", instance.OnLaunch);
        GameMaster.caller.Listen("BeginBeginGame", instance.OnBeginBeginGame);
        GameMaster.caller.Listen("midDoor", instance.ChangeEnvironment);
        GameMaster.caller.Listen("doorCovered", instance.ChangeEnvironment01);
        instance.canFinish = true;
        instance.Initialize();
        instance.environment = GameObject.Find("Environment1").gameObject;
        // The scene's placeholder character is removed, but its position is kept so the saved
        // character prefab can spawn in the same spot.
        var charMove = GameObject.FindObjectOfType<MainChar>();
        var charMoveP = charMove.gameObject;
        var pos = charMoveP.transform.position;
        GameObject.Destroy(charMoveP);

        LoadOpponent();
        // Unless the session overrides with a fixed setup, take the character from the rotating
        // currentChar index. CycleChar then advances that index for the next call.
        if (!GameMaster.sessionStats.overrideWithMe) {
            GameMaster.sessionStats.currentChar = SaveObject.Get<Progress>().characters[SaveObject.Get<ConfigureStats>().currentChar];
            instance.CycleChar();
        }

        // An unset or expired ad timer gets Random.Range(6, 14), which is 6 to 13 because the
        // integer upper bound is exclusive. Any value above 400 is cut back to 400.
        if (time.adTime <= 0) {
            time.adTime = Random.Range(6, 14);
        }

        if (time.adTime > 400f) {
            time.adTime = 400;
        }
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GameMaster.sessionStats.currentChar));
        go.transform.position = pos;


        // Doors are preloaded right away. The larger enemy, particle and effect pools load one
        // tick later through WaitToDo, and each count is the number of copies preloaded.
        Puppet.preload("Doors/Door1");
        Puppet.preload("Doors/Door2");
        Puppet.preload("Doors/Door3");
        Puppet.preload("Doors/Door4");
        Puppet.preload("Doors/Door5");
        Puppet.preload("Doors/Door6");

        PuppetMaster.WaitToDo(() => {
            Puppet.preload("enemies/01_base/basic1", 40, false);
            Puppet.preload("enemies/01_base/flyingBasic1", 40, false);
            Puppet.preload("enemies/01_base/cashFlying", 2, false);
            Puppet.preload("enemies/01_base/cashWalker", 2, false);
            Puppet.preload("enemies/01_base/explosiveFlying", 2, false);
            Puppet.preload("enemies/01_base/explosiveWalker", 2, false);
            Puppet.preload("enemies/01_base/jetpacker", 2, false);
            Puppet.preload("enemies/01_base/police", 5, false);
            Puppet.preload("enemies/01_base/policeHurtMC", 1, false);
            Puppet.preload("enemies/escalator", 1, false);
            Puppet.preload("enemies/EscalatorSingleEnemy", 3, false);
            Puppet.preload("enemies/AdGummy", 1, false);
            Puppet.preload("enemies/Pogo", 1, false);
            Puppet.preload("enemies/PunchGlove", 1, false);
            Puppet.preload("enemies/Barrel", 1, false);
            Puppet.preload("enemies/BarrelForBonus", 3, false);
            Puppet.preload("enemies/Flappy", 1, false);
            Puppet.preload("enemies/Drill", 1, false);
            Puppet.preload("enemies/DrillMole", 30, false);
            Puppet.preload("enemies/DrillGoldenMole", 1, false);
            Puppet.preload("enemies/HotPepper", 1, false);
            Puppet.preload("enemies/BalloonDeflate", 1, false);
            Puppet.preload("enemies/HoneyPot", 1, false);

            Puppet.preload("enemies/02_particles/BarrelPart", 1, false);
            Puppet.preload("enemies/02_particles/BarrelSinglePart",2, false);
            Puppet.preload("enemies/02_particles/BarrelSingleGoldenPart", 1, false);
            Puppet.preload("enemies/02_particles/CottonCandyImpactPart", 1, false);
            Puppet.preload("enemies/02_particles/CottonCandyPart", 1, false);
            Puppet.preload("enemies/02_particles/DrillPart", 1, false);
            Puppet.preload("enemies/02_particles/DrillWormPart", 1, false);
            Puppet.preload("enemies/02_particles/DrillGlassesPart", 1, false);
            Puppet.preload("enemies/02_particles/DrillMoleSmallPart", 15, false);
            Puppet.preload("enemies/02_particles/DrillMoleBigPart", 1, false);
            Puppet.preload("enemies/02_particles/fireworkAlone", 1, false);
            Puppet.preload("enemies/02_particles/FlappyKeyPart", 1, false);
            Puppet.preload("enemies/02_particles/FlappyWizAllDeadPart", 1, false);
            Puppet.preload("enemies/02_particles/FlappyWizHatPart", 1, false);
            Puppet.preload("enemies/02_particles/HoneyPotPart", 1, false);
            Puppet.preload("enemies/02_particles/HotPepperBalloonPart", 1, false);
            Puppet.preload("enemies/02_particles/PinataParticle", 1, false);
            Puppet.preload("enemies/02_particles/PinataParticleGrab", 1, false);
            Puppet.preload("enemies/02_particles/PogoPartExplode", 1, false);
            Puppet.preload("enemies/02_particles/PogoPartFail", 1, false);
            Puppet.preload("enemies/02_particles/PolicePartDead", 5, false);
            Puppet.preload("enemies/02_particles/DiamondPart", 1, false);
            Puppet.preload("enemies/02_particles/explosiveFlyingPart", 1, false);
            Puppet.preload("enemies/02_particles/cashWalkerPart", 1, false);
            Puppet.preload("enemies/02_particles/explosiveWalkerPart", 1, false);
            Puppet.preload("enemies/02_particles/cashFlyingPart", 1, false);
            Puppet.preload("enemies/02_particles/StompRegenPart_00", 1, false);
            Puppet.preload("enemies/02_particles/StompRegenPart_01", 1, false);
            Puppet.preload("enemies/02_particles/StompRegenPart_02", 1, false);

            Puppet.preload("MainCharEffects/currency", 40, false);
            Puppet.preload("MainCharEffects/stompExplosion", 2, false);
            Puppet.preload("MainCharEffects/EnemySplurt", 10, false);
            Puppet.preload("MainCharEffects/SplurtWizard", 1, false);
            Puppet.preload("MainCharEffects/EnemyExplosionSplurt", 10, false);
            Puppet.preload("MainCharEffects/EnemyExplosionByCottonSplurt", 15, false);
            Puppet.preload("MainCharEffects/EnemySplurtDoor", 20, false);
            Puppet.preload("MainCharEffects/wizardChestBoucane", 1, false);
            Puppet.preload("MainCharEffects/BoucaneDieOnPolice",1, false);
            Puppet.preload("MainCharEffects/SplurtBoucaneHitGround", 2, false);
            Puppet.preload("MainCharEffects/boucaneBurst", 4, false);
            Puppet.preload("MainCharEffects/boucaneAfterBurn", 1, false);
            Puppet.preload("MainCharEffects/boucaneFinishSlide", 2, false);
            Puppet.preload("MainCharEffects/SpeedLineFX", 50, false);
        }, 1);

        instance.monitor = new LevelEventMonitor();
        instance.monitor.start(instance.currentLevel.events);

        // A pending newOpponent replaces the current one once the game is Running; see
        // CrushWithNewOpponent.
        if (SaveObject.Get<Progress>().newOpponent > 0) {
            PuppetMaster.WaitToDo(CrushWithNewOpponent, 0, null, GameState.Running);
        }

        GameMaster.playerStats.doubleMoney = (float)SaveObject.Get<Times>().doubleMoneyTimeLeft > 0;
        PhysicalParticle.allParticles.Clear();
        KongregateGameObject.instance.CheckIfVideoAvailable();
        instance.groundCam = GameObject.Find("undergroundCam");
        instance.groundCam.SetActive(false);

        PuppetMaster.WaitToDo(() => {
            AudioController.Play("BB3_SFX_Wrestling_Bell");
        }, 5);
    }

    /// <summary>
    /// Makes the pending opponent current at full health before reloading, so LoadOpponent does not
    /// draw another from the queue. It then clears newOpponent so this runs once.
    /// </summary>
    static void CrushWithNewOpponent () {
        SaveObject.Get<Progress>().curOpponent = SaveObject.Get<Progress>().newOpponent;
        SaveObject.Get<Progress>().curOpponentHealth = CharacterStats.opponentHealth;
        LoadOpponent();
        SaveObject.Get<Progress>().newOpponent = 0;
    }

    /// <summary>
    /// Relies on prog, so Initialize must run first. A zero-health opponent is swapped for the next
    /// one in the queue before its name is read from CharacterStats.opponents.
    /// </summary>
    static void LoadOpponent () {
        if (!GameMaster.sessionStats.overrideWithMe) {
            if (prog.curOpponentHealth == 0) {
                newOpponent();
            }
            GameMaster.sessionStats.currentOpponent = CharacterStats.opponents[SaveObject.Get<Progress>().curOpponent];
        }

        opponentIndex = System.Array.IndexOf<string>(CharacterStats.opponents, GameMaster.sessionStats.currentOpponent);
        float cho = prog.curOpponentHealth;

        // The opponent bar is set instantly from saved health, and the player's bar is reset to
        // full.
        instance.UpdateOpponentHealth(true);
        instance.UpdateMyHealth(1, true);
        // The scene's placeholder ring opponent is swapped for the chosen prefab, parented under
        // the placeholder's grandparent at the local origin. The placeholder is flagged destroyed
        // before the Destroy call.
        var opp = GameObject.FindObjectOfType<BasicRingOpponent>().gameObject;
        var pOpp = opp.transform.parent.parent;
        GameObject go;
        if (prog.firstLaunch) {
            go = (GameObject)GameObject.Instantiate(Resources.Load("enemies/00_opponents/AnnouncerGummyIdle"));
        } else {
            go = (GameObject)GameObject.Instantiate(Resources.Load("enemies/00_opponents/"+ GameMaster.sessionStats.currentOpponent));
        }

        go.transform.parent = pOpp;
        go.transform.localPosition = Vector3.zero;
        opp.GetComponent<BasicRingOpponent>().destroyed = true;
        GameObject.Destroy(opp);

        // The opponents display lists the current opponent first, then the queue, with the KO'd
        // list passed alongside.
        List<int> opponents = new List<int>();
        opponents.Add(SaveObject.Get<Progress>().curOpponent);
        opponents.AddRange(SaveObject.Get<Progress>().opponentQueue);
        UI.Get<DisplayItems>("opponents").UpdateMe(opponents, SaveObject.Get<Progress>().kodOpponents);
        var term = UI.Get("opponentName", true);
        Localize t = term.GetComponent<Localize>();
        t.SetTerm(enemiesNames[SaveObject.Get<Progress>().curOpponent]);
    }
    /// <summary>
    /// Picks the next queued opponent and resets its health to the full
    /// CharacterStats.opponentHealth.
    /// </summary>
    public static void newOpponent() {
        chooseNewOpponent();
        SaveObject.Get<Progress>().curOpponentHealth = CharacterStats.opponentHealth;
    }

    /// <summary>
    /// When the queue is empty it refills in random order and clears the KO list. Indices 5 and 6
    /// are drawn but never added. Index 0 is read afterwards, so at least one of opponent1 through
    /// opponent5 must be above zero at refill time.
    /// </summary>
    static void chooseNewOpponent() {
        if (SaveObject.Get<Progress>().opponentQueue.Count == 0) {
            List<int> notUsedOpponents = new List<int>() { 0, 1, 2, 3, 4, 5, 6};
            SaveObject.Get<Progress>().kodOpponents.Clear();
            while (notUsedOpponents.Count > 0) {
                int value = notUsedOpponents[Random.Range(0, notUsedOpponents.Count)];
                notUsedOpponents.Remove(value);
                if (value == 0 && (int)SaveObject.Get<Progress>().opponent1 > 0) {
                    SaveObject.Get<Progress>().opponentQueue.Add(0);
                }
                if (value == 1 && (int)SaveObject.Get<Progress>().opponent2 > 0) {
                    SaveObject.Get<Progress>().opponentQueue.Add(1);
                }
                if (value == 2 && (int)SaveObject.Get<Progress>().opponent3 > 0) {
                    SaveObject.Get<Progress>().opponentQueue.Add(2);
                }
                if (value == 3 && (int)SaveObject.Get<Progress>().opponent4 > 0) {
                    SaveObject.Get<Progress>().opponentQueue.Add(3);
                }
                if (value == 4 && (int)SaveObject.Get<Progress>().opponent5 > 0) {
                    SaveObject.Get<Progress>().opponentQueue.Add(4);
                }
            }
        }

        // Stops the same opponent from coming up twice in a row. If the head equals the current
        // opponent and others remain, it is moved to a random position from index 1 onward before
        // the head is taken.
        if (SaveObject.Get<Progress>().opponentQueue[0] == SaveObject.Get<Progress>().curOpponent && SaveObject.Get<Progress>().opponentQueue.Count > 1) {
            SaveObject.Get<Progress>().opponentQueue.RemoveAt(0);
            SaveObject.Get<Progress>().opponentQueue.Insert(Random.Range(1, SaveObject.Get<Progress>().opponentQueue.Count), SaveObject.Get<Progress>().curOpponent);
        }
        SaveObject.Get<Progress>().curOpponent = SaveObject.Get<Progress>().opponentQueue[0];
        SaveObject.Get<Progress>().opponentQueue.RemoveAt(0);
    }

    static void OpponentRestored() {
    }

    public float curOpponentHealth {
        get {
            return prog.curOpponentHealth;
        }
    }

    /// <summary>
    /// Runs on "doorCovered": destroys the current environment and promotes the one preloaded by
    /// ChangeEnvironment0.
    /// </summary>
    void ChangeEnvironment01 () {
        UnityEngine.Object.Destroy(environment);
        showNewEnv = false;
        environment = environment2;
    }

    /// <summary>
    /// Builds the next environment, numbered currentStep + 2 (step 0 loads Environment2), at z
    /// -12026 inside the moving container, ready for the swap.
    /// </summary>
    public void ChangeEnvironment0() {
        int validAdToShow = currentStep + 2;
        envLoad = PuppetMaybeHD.Load("Backgrounds/Environment" + validAdToShow);
        environment2 = UnityEngine.Object.Instantiate(envLoad) as GameObject;
        environment2.transform.parent = levelContainer;
        environment2.transform.position = new Vector3(0f, 0f, -12026f);
    }
    /// <summary>
    /// Any health above zero is shown as at least 5% so a sliver stays visible; for example 30 of
    /// 1000 gives 0.03, shown as 0.05. The main fill snaps to the value, while fill2 either snaps
    /// or trails it with a 0.5 s tween after a 0.5 s delay.
    /// </summary>
    public void UpdateOpponentHealth(bool instant = false) {
        var fill = UI.Get("opponentHealth", true).transform.FindChild("meter/fill").GetComponentInChildren<tk2dClippedSprite>();
        float perc = ((float)prog.curOpponentHealth / CharacterStats.opponentHealth);
        if (perc > 0) {
            perc = Mathf.Max(.05f, perc);
        } else {
            perc = 0;
        }
        fill.ClipRect = new Rect(0, 0, perc, 1);
        var fill2 = UI.Get("opponentHealth", true).transform.FindChild("meter/fill2").GetComponentInChildren<tk2dClippedSprite>();
        if (instant) {
            fill2.ClipRect = new Rect(0, 0, perc, 1);
        } else {
            GameMaster.allPlaysPuppet.Tween("tweenHealthOpponent", fill2.DOClipRight(perc, .5f).SetDelay(.5f));
        }
    }

    /// <summary>
    /// Same snap-plus-trailing display as the opponent bar, but takes the fraction directly instead
    /// of reading saved health.
    /// </summary>
    public void UpdateMyHealth(float perc, bool instant = false) {
        var fill = UI.Get("myHealth", true).transform.FindChild("meter/fill").GetComponentInChildren<tk2dClippedSprite>();
        if (perc > 0) {
            perc = Mathf.Max(.05f, perc);
        } else {
            perc = 0;
        }
        fill.ClipRect = new Rect(0, 0, perc, 1);
        var fill2 = UI.Get("myHealth", true).transform.FindChild("meter/fill2").GetComponentInChildren<tk2dClippedSprite>();
        if (instant) {
            fill2.ClipRect = new Rect(0, 0, perc, 1);
        } else {
            GameMaster.allPlaysPuppet.Tween("tweenHealthMy", fill2.DOClipRight(perc, .5f).SetDelay(.5f));
        }
    }

    /// <summary>
    /// Same display rule for the boss bar, whose meter sits under "content". Its trailing tween
    /// uses the "tweenHealthOpponent" key, the same key as the opponent bar.
    /// </summary>
    public void UpdateLastBossHealth (float perc, bool instant = false) {
        var fill = UI.Get("bossHealth", true).transform.FindChild("content/meter/fill").GetComponentInChildren<tk2dClippedSprite>();
        if (perc > 0) {
            perc = Mathf.Max(.05f, perc);
        } else {
            perc = 0;
        }
        fill.ClipRect = new Rect(0, 0, perc, 1);
        var fill2 = UI.Get("bossHealth", true).transform.FindChild("content/meter/fill2").GetComponentInChildren<tk2dClippedSprite>();
        if (instant) {
            fill2.ClipRect = new Rect(0, 0, perc, 1);
        } else {
            GameMaster.allPlaysPuppet.Tween("tweenHealthOpponent", fill2.DOClipRight(perc, .5f).SetDelay(.5f));
        }
    }
    /// <summary>
    /// Does nothing once the opponent is already at zero. A hit that reaches zero or below clamps
    /// to 0 and triggers the KO sequence once; any other hit dismisses the KO screen.
    /// </summary>
    public void hurtOpponent(float amount) {
        if (prog.curOpponentHealth > 0) {
            prog.curOpponentHealth -= amount;
            if (prog.curOpponentHealth <= 0) {
                prog.curOpponentHealth = 0;
                OpponentDefeated();
            } else {
                koScreen.inst.DestroyMe();
            }
            UpdateOpponentHealth(false);
        }
    }

    public bool opponentDefeated {
        get {
            return GameMaster.playerStats.specialEvents.Contains(SpecialEvent.OpponentDefeated);
        }
    }

    /// <summary>
    /// KO sequence. The camera's puppet is paused and the camera is placed 150 right and 50 above
    /// the player at its own depth. Slow motion, the KO screen and a fast zoom to 1.3 follow, and
    /// the opponent's money is paid out at its collider. Camera updates resume after a fixed-update
    /// delay of 5.
    /// </summary>
    void OpponentDefeated() {
        PuppetMaster.WaitToDo(() => {
            AudioController.Play("BB3_SFX_K.O");
        }, 10);
        SaveObject.Get<Progress>().kodOpponents.Add(SaveObject.Get<Progress>().curOpponent);
        BasicRingOpponent.inst.isKO = true;
        var pos = MainChar.instance.transform.position;
        pos.z = Cameraman.inst.transform.position.z;
        Cameraman.inst.GetComponentInParent<Puppet>().Pause();
        pos.y += 50;
        pos.x += 150;
        Cameraman.inst.transform.position = pos;
        MainChar.instance.SlowMoInstant(.05f, 4, .05f);
        koScreen.inst.Show();

        Puppet p = GameMaster.allPlaysPuppet;
        tk2dCamera camZoom = Cameraman.inst.tk2dCam;
        p.Tween("ZoomCam", DOTween.To(()=> camZoom.ZoomFactor, x=> camZoom.ZoomFactor = x, 1.3f, .025f).SetEase(Ease.OutQuad));

        MainChar.instance.receiveGolds(CharacterStats.opponentMoney, GameObject.FindObjectOfType<BasicRingOpponent>().coll.transform, false, true);
        // Stars and mission counts are granted only while the matching unlock flag is still false.
        // For example, beating opponent 1 before bodybuilding is unlocked sets opponentsDefeated
        // to 2 and queues two stars, at delays 10 and 70.
        if (!SaveObject.Get<Progress>().opponentsAvailable) {
            GameMaster.allPlaysPuppet.WaitToDo(() => {
                MainChar.instance.GetStar("OpponentDefeated");
            }, 10, null, UpdatePhase.FixedUpdate);
            GameMaster.playerStats.specialEvents.Add(SpecialEvent.OpponentDefeated);
            MissionMaster2.Set("opponentsDefeated", 1);
        }
        if (SaveObject.Get<Progress>().curOpponent == 1 && !SaveObject.Get<Progress>().isBodyBuildingUnlocked) {
            GameMaster.playerStats.specialEvents.Add(SpecialEvent.FirstRealOpponentDefeated);
            GameMaster.playerStats.specialEvents.Add(SpecialEvent.Opponent2Defeated);
            GameMaster.allPlaysPuppet.WaitToDo(() => {
                MainChar.instance.GetStar("FirstRealOpponentDefeated");
            }, 10, null, UpdatePhase.FixedUpdate);
            GameMaster.allPlaysPuppet.WaitToDo(() => {
                MainChar.instance.GetStar("Opponent2Defeated");
            }, 70, null, UpdatePhase.FixedUpdate);
            MissionMaster2.Set("opponentsDefeated", 2);
        } else if (SaveObject.Get<Progress>().curOpponent == 2 && !SaveObject.Get<Progress>().opponents4Available) {
            GameMaster.playerStats.specialEvents.Add(SpecialEvent.Opponent3Defeated);
            GameMaster.allPlaysPuppet.WaitToDo(() => {
                MainChar.instance.GetStar("Opponent3Defeated");
            }, 10, null, UpdatePhase.FixedUpdate);
            MissionMaster2.Set("opponentsDefeated", 3);
        } else if (SaveObject.Get<Progress>().curOpponent == 3 && !SaveObject.Get<Progress>().opponents5Available) {
            GameMaster.playerStats.specialEvents.Add(SpecialEvent.Opponent4Defeated);
            GameMaster.allPlaysPuppet.WaitToDo(() => {
                MainChar.instance.GetStar("Opponent4Defeated");
            }, 10, null, UpdatePhase.FixedUpdate);
            MissionMaster2.Set("opponentsDefeated", 4);
        } else if (SaveObject.Get<Progress>().curOpponent == 4 && !SaveObject.Get<Progress>().opponent5Defeated) {
            SaveObject.Get<Progress>().opponent5Defeated = true;
            MissionMaster2.Set("opponentsDefeated", 5);
        }
        p.WaitToDo(() => {
            Cameraman.inst.GetComponentInParent<Puppet>().Resume();
        }, 5, null, UpdatePhase.FixedUpdate);
    }

    /// <summary>
    /// Waits for both the async load and showNewEnv, which ChangeEnvironment sets. The new
    /// environment only appears after the mid-door event, even if loading finished earlier.
    /// </summary>
    IEnumerator LoadAsyncEnvironment() {
        int envToLoad = currentStep + 2;
        showNewEnv = false;
        ResourceRequest request = Resources.LoadAsync("Environment" + envToLoad);

        while (!request.isDone || !showNewEnv) {
            yield return 0;
        }

        environment = UnityEngine.Object.Instantiate(request.asset) as GameObject;
        environment.transform.position = new Vector3(environment.transform.position.x, environment.transform.position.y,
        0);
    }

    /// <summary>
    /// Runs on "BeginBeginGame": creates a fresh NormalSpawner and starts spawning the current step
    /// from distance 0.
    /// </summary>
    void OnBeginBeginGame () {
        PuppetMaster.WaitToDo(() => {
            UI.HideGroup("battleGroup");
        }, 10);
        instance.spawnerBasic = new NormalSpawner();
        BeginSpawn(currentStep, 0);
    }
    /// <summary>
    /// The pause and battle HUD groups and the mission icons only appear after the first launch;
    /// the tutorial run keeps them hidden.
    /// </summary>
    static void ShowMeter() {
        if (!prog.firstLaunch) {
            UI.ShowGroup("pauseHud", false);
            UI.ShowGroup("battleGroup", false);
    
            Master.caller.Call("showMissionIcons");
        }
        UI.HideGroup("hud", true);

        UI.PreloadPage("sc_debrief");
    }

    /// <summary>
    /// Clears the static instance so the next NewSession starts from a new object.
    /// </summary>
    internal static void EndSession() {
        instance = null;
        UI.GetPage("WhiteFade").Hide(true);
        UI.GetPage("WhiteFlash").Hide(true);
        Loto.BeginTwiceMoneyForRealReal();
    }

    /// <summary>
    /// Runs on "launch". The distance line is reset on every launch, but the HUD group stays hidden
    /// during the first-launch tutorial.
    /// </summary>
    void OnLaunch(float percent) {
        if (!prog.firstLaunch) {
            UI.ShowGroup("hud", false);
        }
        UI.Get<DistanceLine>("hud_lengthThisRun").InitializeSession();
    }

    static void updateHudButton () {
    }

    /// <summary>
    /// Movement is scaled by smoothDeltaTime * 60, so one call at 60 fps moves spd units. The same
    /// dist feeds the distance total, the mission counters in hundredths, and the container shift.
    /// </summary>
    internal void UpdateDistance() {
        spd = (hookSpeed + generalSpeed) * MainChar.instance.time.timeScale;
        distance += spd * Time.smoothDeltaTime * 60f;
        // easedSpeed drops at once when speed falls, but rises only 1/50 of the gap per call, and
        // never lags more than 20 below. For example, eased 50 and spd 100 gives 51, which is then
        // clamped to 80.
        if (easedSpeed > this.spd) {
            this.easedSpeed = this.spd;
        } else {
            this.easedSpeed = (this.easedSpeed * 49f + this.spd) / 50;
            if (easedSpeed < (this.spd - 20)) {
                easedSpeed = (this.spd - 20);
            }
        }
        
        // The spawn distance gained grows with speed plus a bonus for lag, capped at 40. With spd
        // 100 and eased 80 the gain is 28 + 8 + 40 = 76.
        float dis = this.spd * .28f + 8f + Mathf.Min(10, this.spd - easedSpeed) * 4f;
        spawnDistance += dis;
        if (!MainChar.instance.inDoorMode) {
            // Special spawns advance a flat 33 per call whatever the speed, and pause while in
            // door mode.
            specialSpawnDistance += 33;
        }

        float dist = spd * Time.smoothDeltaTime * 60;
        // Distance is counted under a separate mission key while the portal is open.
        if (!SaveObject.Get<Progress>().portalOpen) {
            MissionMaster2.Increment("distanceCovered", dist * 0.01f);
        } else {
            MissionMaster2.Increment("distanceCoveredRift", dist * 0.01f);
        }

        levelContainer.Translate(new Vector3(-dist, 0, 0));
        // Past the loop threshold, listeners get "ResetContainer" first, and then the container is
        // shifted back.
        if (levelContainer.position.x < -80000f * tresholdForLoop / 80000f) {
            GameMaster.caller.Call("ResetContainer");
            ResetContainer(levelContainer);
        }
        // The ground shader scrolls by the container's offset, so it stays in step with the level.
        if (groundMaterial) {
            groundMaterial.SetFloat("_moveOffset", -levelContainer.position.x);
        }
    }

    /// <summary>
    /// Detaches every child, recursively resets any child still past the threshold, and shifts the
    /// container by 2 * tresholdForLoop along its parent's x axis. It then reattaches the children,
    /// so the container origin jumps while detached children keep their world positions.
    /// </summary>
    public void ResetContainer(Transform container) {
        List<Transform> removedTransform = new List<Transform>();
        foreach (Transform t in container) {
            removedTransform.Add(t);
        }

        int i = removedTransform.Count;
        while (i-- > 0) {
            removedTransform[i].parent = null;
            if (removedTransform[i].transform.position.x < - 80000f * tresholdForLoop / 80000f) {
                ResetContainer(removedTransform[i]);
            }
        }
        container.Translate(new Vector3(80000f * tresholdForLoop / 40000, 0, 0), container.parent);
        i = removedTransform.Count;
        while (i-- > 0) {
            removedTransform[i].parent = container;
        }
    }

    /// <summary>
    /// Only steps 0 to 9 have spawn infos here. GotoRift sets currentStep to 10, so the rift passes
    /// its own SpawnInfoVO straight to the spawner instead.
    /// </summary>
    internal void BeginSpawn(int currentStep, float distance) {
        if (currentStep < 10) {
            spawnerBasic.beginSpawn(currentLevel.SpawnInfos[currentStep], distance);
        }
    }

    /// <summary>
    /// Runs on "midDoor". If the old environment was already destroyed and dropped, it falls back
    /// to the preloaded one. It then brings that environment forward to z -1226, and setting
    /// showNewEnv releases LoadAsyncEnvironment.
    /// </summary>
    public void ChangeEnvironment() {
        monitor.changeStep(-1, distance);
        if (environment == null) {
            environment = environment2;
        }
        environment.transform.position = new Vector3(environment.transform.position.x, environment.transform.position.y,
                -1226);
        showNewEnv = true;
        environment2 = null;
    }

    /// <summary>
    /// Enters a rift. It clears the level, resets distance and the container, and swaps in the next
    /// environment by running the three environment steps in load, swap, place order. It then
    /// rebuilds special spawns and restarts basic spawning with rift-scaled values.
    /// </summary>
    public void GotoRift(int riftLevel) {
        this.riftLevel = riftLevel;
        // Extra spawn height rises until rift level 5. For example, level 2 gives 0.4, so the cash
        // flyer's upper height becomes 2450 + 350 = 2800.
        float heightMult = (Mathf.Min(5, riftLevel) / 5f);
        distance = 0;
        GameMaster.caller.Call("ClearEverything");
        currentStep = 10;
        this.levelContainer.position = new Vector3(0, 0, 0);
        ChangeEnvironment0();
        ChangeEnvironment01();
        ChangeEnvironment();
        monitor.ChangeRift(riftLevel);

        // Rift spawn windows are 85% of the normal SpawnStats values (66% for the honey pot). The
        // cash flyer's chance is raised by 1.25x.
        instance.currentLevel.specialSpawns = new SpecialSpawner[]{
            new SpecialSpawner("enemies/01_base/cashFlying", new Vector2(SpawnStats.cashFlyer.minSpawn * .85f, SpawnStats.cashFlyer.maxSpawn * .85f), new Vector2(225, 2450 + (int)(875 * heightMult)), SpawnStats.cashFlyer.percentSpawn * 1.25f, 0, -1, "bonus"),
            new SpecialSpawner("enemies/01_base/explosiveFlying", new Vector2(SpawnStats.explosiveFlyer.minSpawn * .85f, SpawnStats.explosiveFlyer.maxSpawn * .85f), new Vector2(-225, 1900 + (int)(750 * heightMult)), SpawnStats.explosiveFlyer.percentSpawn, 0, -1, "spdBoost"),
            new SpecialSpawner("enemies/01_base/cashWalker", new Vector2(SpawnStats.cashWalker.minSpawn * .85f, SpawnStats.cashWalker.maxSpawn * .85f), new Vector2(), SpawnStats.cashWalker.percentSpawn, 0, -1, "bonus"),
            new SpecialSpawner("enemies/01_base/explosiveWalker", new Vector2(SpawnStats.explosiveWalker.minSpawn * .85f, SpawnStats.explosiveWalker.maxSpawn * .85f), new Vector2(), SpawnStats.explosiveWalker.percentSpawn, 0, -1, "spdBoost"),
            new SpecialSpawner("enemies/01_base/jetpacker", new Vector2(SpawnStats.balloonSpawn.minSpawn * .85f, SpawnStats.balloonSpawn.maxSpawn * .85f), new Vector2(-375, -275), SpawnStats.balloonSpawn.percentSpawn, 0, -1, "spdBoost"),

            // mini games
            new SpecialSpawner("enemies/Escalator", new Vector2(SpawnStats.policeGoodSpawn.minSpawn* .85f, SpawnStats.policeGoodSpawn.maxSpawn * .85f), new Vector2(-250, 750 + (int)(575 * heightMult)), SpawnStats.policeGoodSpawn.percentSpawn, 0, -1, "miniGame2"),
            new SpecialSpawner("enemies/Pogo", new Vector2(SpawnStats.pogoSpawn.minSpawn * .85f, SpawnStats.pogoSpawn.maxSpawn * .85f), new Vector2(), SpawnStats.pogoSpawn.percentSpawn, 0, -1, "miniGame1"),
            new SpecialSpawner("enemies/Barrel", new Vector2(SpawnStats.barrelSpawn.minSpawn * .85f, SpawnStats.barrelSpawn.maxSpawn * .85f), new Vector2(-200, 1315 + (int)(735 * heightMult)), SpawnStats.barrelSpawn.percentSpawn, 0, -1, "miniGame2"),
            new SpecialSpawner("enemies/Flappy", new Vector2(SpawnStats.flappySpawn.minSpawn * .85f, SpawnStats.flappySpawn.maxSpawn * .85f), new Vector2(-175, 1515 + (int)(760 * heightMult)), SpawnStats.flappySpawn.percentSpawn, 0, -1, "miniGame1"),
            new SpecialSpawner("enemies/Drill", new Vector2(SpawnStats.drillSpawn.minSpawn * .85f, SpawnStats.drillSpawn.maxSpawn * .85f), new Vector2(-150, 1700 + (int)(750 * heightMult)), SpawnStats.drillSpawn.percentSpawn, 0, -1, "miniGame2"),
            new SpecialSpawner("enemies/HotPepper", new Vector2(SpawnStats.hotPepperSpawn.minSpawn * .85f, SpawnStats.hotPepperSpawn.maxSpawn * .85f), new Vector2(), SpawnStats.hotPepperSpawn.percentSpawn, 0, -1, "miniGame1"),

            // special
            new SpecialSpawner("enemies/HoneyPot", new Vector2(SpawnStats.honeyPotSpawn.minSpawn * .66f, SpawnStats.honeyPotSpawn.maxSpawn * .66f), new Vector2(0, 2075 + (int)(750 * heightMult)), SpawnStats.honeyPotSpawn.percentSpawn, 0, -1, "soRare"),

        };
        MainChar.instance.SwitchRift();
        spawnDistance = -1000;
        // With riftLevel 2 and a multiplier of 3, the step is 3: the window is 305 to 587, and the
        // two chances are .045 and .0725. The window growth stops at a step of 12, reached at
        // level 5, but the chances keep rising.
        spawnerBasic.beginSpawn(new SpawnInfoVO(6, 290 + 5 * Mathf.Min((riftLevel - 1) * riftLevelMultiplier, 12)
            , 560 + 9 * Mathf.Min((riftLevel - 1) * riftLevelMultiplier, 12), .15f
            , .0375f + .0025f * ((riftLevel - 1) * riftLevelMultiplier), .065f + .0025f * ((riftLevel - 1) * riftLevelMultiplier), new float[] {34,53,23}), -2000);
        // The spawner starts at -2000, and one Running tick later the container is shifted left by
        // the same 2000.
        PuppetMaster.WaitToDo(() => {
            levelContainer.Translate(-2000, 0, 0);
        }, 1, null, GameState.Running);
        spawnerBasic.BeginSpecialSpawns();
        UI.Get<DistanceLine>("hud_lengthThisRun").InitializeSession();
        // prog.rift keeps the deepest rift ever reached.
        prog.rift = (ObscuredInt)Mathf.Max(this.riftLevel, (int)prog.rift);
        FPI.inst.Flash();

    }

    internal void CompileRun() {

    }

    /// <summary>
    /// Swaps the live character for the next one in the rotation. It saves stomp points, position
    /// and door mode, destroys the current object and loads the prefab picked by the index that
    /// CycleChar advances. After NewCharCalled it copies the saved values back through
    /// MainChar.instance.
    /// </summary>
    internal void CallNewChar() {
        float sp = MainChar.instance.stompPoints;
        updateHudButton();
        Vector3 pos = MainChar.instance.transform.position;
        bool doorMode = MainChar.instance.inDoorMode;
        GameObject.Destroy(MainChar.instance.gameObject);
        GameMaster.sessionStats.currentChar = prog.characters[SaveObject.Get<ConfigureStats>().currentChar];
        CycleChar();

        bool oldDoor = MainChar.instance.inDoorMode;
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GameMaster.sessionStats.currentChar));
        go.transform.position = pos;
        MainChar.instance.NewCharCalled();
        MainChar.instance.inDoorMode = doorMode;
        MainChar.instance.stompPoints = sp;
    }

    /// <summary>
    /// Builds the allies display order starting from the current character. Cases 0 and 1 add the
    /// others only when the player owns them. It records the current index, then advances the saved
    /// index and wraps to 0 at characters.Count; with 3 characters, 2 becomes 0.
    /// </summary>
    void CycleChar() {
        List<int> chars = new List<int>();
        switch (SaveObject.Get<ConfigureStats>().currentChar) {
            case 0:
                chars.Add(0);
                UI.Get<Localize>("allyName").SetTerm("unlock luchador burrito bison card title");
                if (prog.characters.Count > 1) {
                    chars.Add(1);
                }
                if (prog.characters.Count > 2) {
                    chars.Add(2);
                }
                break;
            case 1:
                chars.Add(1);
                UI.Get<Localize>("allyName").SetTerm("unlock luchador pineapple card title");
                if (prog.characters.Count > 2) {
                    chars.Add(2);
                }
                chars.Add(0);
                break;
            case 2:
                UI.Get<Localize>("allyName").SetTerm("unlock luchador pollo card title");
                chars.Add(2);
                chars.Add(0);
                chars.Add(1);
                break;
        }
        UI.Get<DisplayItems>("allies").UpdateMe(chars, null);
        currentChar = SaveObject.Get<ConfigureStats>().currentChar;

        SaveObject.Get<ConfigureStats>().currentChar++;
        if (SaveObject.Get<ConfigureStats>().currentChar >= prog.characters.Count) {
            SaveObject.Get<ConfigureStats>().currentChar = 0;
        }
    }

    /// <summary>
    /// Any loop still playing is stopped before a new one starts, so only one portal loop sound
    /// runs.
    /// </summary>
    public void OpenPortal() {
        AudioController.Play("BB3_SFX_Portal_Open");
        if (instance.portalLoop) {
            instance.portalLoop.Stop();
        }
        portalLoop = AudioController.Play("BB3_SFX_Portal_Loop", 1f, .2f);
        SaveObject.Get<Progress>().portalOpenedOnce = true;
        GameMaster.caller.Call("openPortal");
    }

    /// <summary>
    /// Expects OpenPortal to have run first, because it stops the stored portal loop.
    /// </summary>
    public void ClosePortal() {
        AudioController.Play("BB3_SFX_Portal_Close");
        portalLoop.Stop();
        GameMaster.caller.Call("closePortal");
    }

    /// <summary>
    /// Always zeroes percentOne. On first launch it schedules four basic enemies at 58, 60, 62 and
    /// 64 fixed updates, then Begin2 at 80 and the stomp popup at 115.
    /// </summary>
    internal void TutoSetup() {
        NormalSpawner.percentOne = 0;
        if (prog.firstLaunch) { // tutorial
            UI.GetPage("SlidePointer", true).Hide();

            GameMaster.allPlaysPuppet.WaitToDo(() => {
                instance.spawnerBasic.Spawn(Puppet.instantiate("enemies/01_base/basic1"), new Vector2(0, 0), 0);
            }, 58, null, UpdatePhase.FixedUpdate);
            GameMaster.allPlaysPuppet.WaitToDo(() => {
                instance.spawnerBasic.Spawn(Puppet.instantiate("enemies/01_base/basic1"), new Vector2(0, 0), 0);
            }, 60, null, UpdatePhase.FixedUpdate);
            GameMaster.allPlaysPuppet.WaitToDo(() => {
                instance.spawnerBasic.Spawn(Puppet.instantiate("enemies/01_base/basic1"), new Vector2(0, 0), 0);
            }, 62, null, UpdatePhase.FixedUpdate);
            GameMaster.allPlaysPuppet.WaitToDo(() => {
                instance.spawnerBasic.Spawn(Puppet.instantiate("enemies/01_base/basic1"), new Vector2(0, 0), 0);
            }, 64, null, UpdatePhase.FixedUpdate);
            GameMaster.allPlaysPuppet.WaitToDo(() => {
                FPI.inst.ShowTutoPopupStomp();
            }, 115, null, UpdatePhase.FixedUpdate);
            GameMaster.allPlaysPuppet.WaitToDo(() => {
                instance.spawnerBasic.Begin2();
            }, 80, null, UpdatePhase.FixedUpdate);

        }
    }

    /// <summary>
    /// Schedules the next ad gummy between 100 + 40b and 150 + 50b, with b floored at 1. It then
    /// updates b as b * 0.75 + 3 - 2.5r, clamped to 0..4. For example, b = 1 and r = 0.5 gives 170,
    /// and the new b is 2.5, so the next window is 200 to 275.
    /// </summary>
    internal static void SetAddGummySpawnTime() {
        if (time == null) {
            time = SaveObject.Get<Times>();
        }
        if (time.adBias < 1f) {
            time.adBias = 1f;
        }
        float rnd = Random.value;
        time.adTime = Mathf.Lerp(100 + 40 * time.adBias, 150 + 50 * time.adBias, rnd);
        time.adBias *= 0.75f;
        time.adBias += 3f - rnd * 2.5f;
        time.adBias = Mathf.Clamp(time.adBias, 0f, 4f);
    }

    /// <summary>
    /// Uses the same window as SetAddGummySpawnTime but can only shorten the current adTime. The
    /// bias is only floored and clamped here, not advanced.
    /// </summary>
    public static void SetupAdSpawnTime() {
        if (time == null) {
            time = SaveObject.Get<Times>();
        }
        if (time.adBias < 1f) {
            time.adBias = 1f;
        }
        RealTimeClock.Initialize();
        float rnd = Random.value;
        float next = Mathf.Lerp(100 + 40 * time.adBias, 150 + 50 * time.adBias, rnd);
        time.adTime = Mathf.Min(next, time.adTime);
        time.adBias = Mathf.Clamp(time.adBias, 0f, 4f);
    }

    /// <summary>
    /// Retries soon after a missed ad gummy, in Random.Range(20, 45), which gives 20 to 44.
    /// </summary>
    public static void MissedAdGummySpawnTime() {
        if (time == null) {
            time = SaveObject.Get<Times>();
        }
        time.adTime = Random.Range(20, 45);
    }

    /// <summary>
    /// Particles inherit world speed. By default X adds 10 plus a quarter of generalSpeed above 30,
    /// and Y uses 75% of the entity's vY. With generalSpeed 50 and zero mods, X = 45 + 15 = 60 and
    /// Y = 0.75 * vY + 0.6. With overrideForcesXY set, both factors are .98 and the caller's mods
    /// are used as given.
    /// </summary>
    public void spawnParticles(BasicSimpleEntity entity, string partName, float offsetX = 0, float offsetY = 0,
    float modForceX = 0, float modForceY = 0, bool overrideForcesXY = false, float offsetZ = 0) {
        var part = Puppet.instantiate(partName);
        var factor1 = 0f;
        var factor2 = 0f;
        var exp = part.GetComponent<NormalParticleExplosion>();
        if (!overrideForcesXY) {
            modForceX += 10 + Mathf.Max(0, generalSpeed - 30) * .25f;
            modForceY += 1.2f;
            factor2 = .9f;
            factor1 = .75f;
        } else {
            factor2 = .98f;
            factor1 = .98f;
        }
        exp.explosionXForce = generalSpeed * factor2 + modForceX;
        exp.explosionYForce = entity.vY * factor1 + modForceY * .5f;
        exp.explode(entity.transform.position + new Vector3(offsetX, offsetY, offsetZ));
    }
    /// <summary>
    /// Same force rules as the entity overload, but a Transform has no vertical speed, so Y comes
    /// only from modForceY * 0.5.
    /// </summary>
    public void spawnParticles(Transform entity, string partName, float offsetX = 0, float offsetY = 0,
    float modForceX = 0, float modForceY = 0, bool overrideForcesXY = false, float offsetZ = 0) {
        var part = Puppet.instantiate(partName);
        var factor1 = 0f;
        var factor2 = 0f;
        var exp = part.GetComponent<NormalParticleExplosion>();
        if (!overrideForcesXY) {
            modForceX += 10 + Mathf.Max(0, generalSpeed - 30) * .25f;
            modForceY += 1.2f;
            factor2 = .9f;
            factor1 = .75f;
        } else {
            factor2 = .98f;
            factor1 = .98f;
        }
        exp.explosionXForce = generalSpeed * factor2 + modForceX;
        exp.explosionYForce = modForceY * .5f;
        exp.explode(entity.position + new Vector3(offsetX, offsetY, offsetZ));
    }
    internal void EndGame() {
    }

    /// <summary>
    /// Spawns the allies, then tries the chili after a delay of 100.
    /// </summary>
    internal void GameEndCutscene() {
        MainChar.instance.SpawnMyAllies();
        PuppetMaster.WaitToDo(() => {
            MainChar.instance.tryChili();
        }, 100);
    }

    /// <summary>
    /// Stops the camera's own behavior and pans it to the bag's x over 2 s.
    /// </summary>
    internal void EndGamePrepare() {
        Cameraman.inst.StopEverything();
        Cameraman.inst.transform.DOMoveX(bag.transform.position.x, 2f).SetEase(Ease.InOutSine);
    }
    /// <summary>
    /// Two chained 180-unit rises; the second reads the camera's position only after the first
    /// completes. The end comic strip is shown after a delay of 260.
    /// </summary>
    internal void GameEndCutsceneAfterChili() {
        Cameraman.inst.transform.DOMoveY(Cameraman.inst.transform.position.y + 180, 1.5f).SetEase(Ease.InSine).OnComplete(() => {                
            Cameraman.inst.transform.DOMoveY(Cameraman.inst.transform.position.y + 180, 1.5f).SetEase(Ease.OutQuad);
        });
        PuppetMaster.WaitToDo(() => {
            UI.GetPage("comicStrip_end1").Show();
        }, 260);
    }
}
