/*
 * Holds the state of one gameplay session and drives its start, pause, resume, restart and end.
 * Initialize runs first: it takes the game caller, finds or creates a SessionStats, and subscribes
 * to save updates that refresh the cached Settings. SessionInitialize prepares the PLAY, CUTSCENE
 * and GAMEOVER puppets and the shared allPlays puppet with a Timeline, and it is skipped while
 * ingame is set, until EndSession clears it. Pause stores the current game state and swaps in
 * BLANK, which Resume checks before restoring it.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vectrosity;
using Chronos;
public static class GameMaster
{

    public static SessionStats sessionStats;
    public static PlayerStatsJB playerStats;
    public static Settings settings
    {
        get
        {
            // Settings load on first read; UpdateLinkToSaveObject replaces the cached copy
            // whenever "SaveUpdated" fires.
            if(_settings == null) _settings = SaveObject.Get<Settings>();
            return _settings;
        }
    }
    public static bool ingame;
    public static Caller caller;
    public static Puppet allPlaysPuppet;
    /// <summary>
    /// Game state saved by Pause so that Resume can put it back.
    /// </summary>
    static GameState lastState;
    public static bool paused;

    static Settings _settings;


    public static bool canControl = true;
    public static void Initialize()
    {
        caller = PuppetMaster.gameCaller;
        sessionStats = UnityEngine.Object.FindObjectOfType<SessionStats>();
        // When the scene has no SessionStats, one is added to a new, empty GameObject.
        if (sessionStats == null) sessionStats = new GameObject().AddComponent<SessionStats>();
        Master.caller.Listen("SaveUpdated", UpdateLinkToSaveObject);
    }

    static void UpdateLinkToSaveObject()
    {
        _settings = SaveObject.Get<Settings>();
    }

    public static void BeginSession()
    {
        UI.HideGroup("comicStrips", false, false);
        UI.HideGroup("main", false, false);
        UI.HideGroup("mainBG", false, false);
        Resources.UnloadUnusedAssets();
        PuppetMaster.WaitToDo(()=>
        {
        	SceneManager.LoadScene(sessionStats.currentLevel);
        },4);//waits a little before loading.
        // Music starts later than the level load (a wait of 6 against 4 in the same WaitToDo
        // units).
        PuppetMaster.WaitToDo(()=>
        {
            AudioController.PlayMusic("fight", 1f, 0f, 0f);
            AudioController.SetCategoryVolume("BGM",1f);
        },6);
    }

    static void ResetStats()
    {
    	playerStats.cashThisRun = 0;
    }

    public static void SessionInitialize()
    {
        // Repeat calls return here, so an active session's puppets and playerStats are not
        // rebuilt.
        if (ingame) return;
        ingame = true;
        Master.MandatoryInitialize();
        PuppetMaster.GetStaticPuppet(GameState.PLAY);
        PuppetMaster.SetPersistCycles(GameState.PLAY, false);
        PuppetMaster.GetStaticPuppet(GameState.CUTSCENE);
        PuppetMaster.SetPersistCycles(GameState.CUTSCENE, false);
        PuppetMaster.GetStaticPuppet(GameState.GAMEOVER);
        PuppetMaster.SetPersistCycles(GameState.GAMEOVER, false);

        playerStats = new PlayerStatsJB();
        paused = false;

        GameHelper.NewSession();
        Master.caller.Call("newGameplaySession");

        PuppetMaster.gameState = GameState.PLAY;
        allPlaysPuppet = PuppetMaster.SetStaticPuppet("allPlays", false, GameState.PLAY, GameState.CUTSCENE, GameState.GAMEOVER);
        allPlaysPuppet.gameObject.AddComponent<Timeline>();
        allPlaysPuppet.UpdateBehaviours();
        canControl = true;
    }

    public static void Pause()
    {
        if (!canControl || paused) return;
        Master.caller.Call("PauseGame");
        paused = true;
        lastState = PuppetMaster.gameState;
        // BLANK marks the paused state, and Resume acts only when it finds it.
        PuppetMaster.gameState = GameState.BLANK;
    }

    public static void Resume()
    {
        if (PuppetMaster.gameState == GameState.BLANK)
        {
            // paused clears only after the wait, so Pause stays blocked for a short time after a
            // resume.
            PuppetMaster.WaitToDo(() => { paused = false; }, 2);
            Master.caller.Call("ResumeGame");
            PuppetMaster.gameState = lastState;
        }
    }


    public static void Restart()
    {
        // EndSession clears ingame and loads the "Dummy" scene before BeginSession schedules the
        // level load.
        GameMaster.EndSession();
        GameMaster.BeginSession();
    }

    public static void EndSession()
    {
        ingame = false;

        MissionMaster2.Call("runEndResetTrigger");
    	SceneManager.LoadScene("Dummy");

        PuppetMaster.CycleGameplay();
        // Pending work on the shared puppet is cancelled before the reference is dropped;
        // SessionInitialize creates a new one.
        allPlaysPuppet.CancelEverything();
        allPlaysPuppet = null;

        GameHelper.EndSession();
    }
}
