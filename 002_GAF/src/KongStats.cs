/*
 * Unity component that holds counters for ads watched, sessions, collected chests, play time,
 * spending and earnings, with a few anti-cheat obscured fields.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class KongStats : MonoBehaviour {
  
    public ObscuredBool bc , bg, na, sp;
    public int adsWatchedChest;
    public int adsWatchedGummy;

    public int numSessions;
    public int numCollectedChests;
    public float totalTimeWithIdle;
    public float playTime;

    public ObscuredInt nP;
    public ObscuredInt nSP;
    
    public int spent;
    public long earn;
    
    public int version;
}
