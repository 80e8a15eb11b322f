/*
 * Runs one-time startup (save load, UI and GameMaster init, frame rate) and exposes
 * GameMaster.ingame and PuppetMaster.caller as shortcuts.
 */
using UnityEngine;
using UT;
using PlayFab.Sample;
using Kongregate;

public static class Master {
    public static bool ingame { get { return GameMaster.ingame; } }
    public static Caller caller { get { return PuppetMaster.caller; } }

    static bool mandatoryInitialized = false;

    public static void MandatoryInitialize() {
        // The guard makes repeat calls no-ops, so any entry point can call this.
        if (mandatoryInitialized) {
            return;
        }
        mandatoryInitialized = true;

        if (SaveObject.Initialize("_save_", null)) {
        }
        UI.Initialize();
        GameMaster.Initialize();
        ChangeFrameRate();
    }

    static int framerate = 60;

    /// <summary>
    /// Applies framerate (60) to Unity's target frame rate.
    /// </summary>
    public static void ChangeFrameRate() {
        Application.targetFrameRate = framerate;
    }

    public static int version = 4;
}
