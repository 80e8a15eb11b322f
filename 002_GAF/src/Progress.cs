/*
 * Unity component that holds the player's lasting progress: distances, gold, opponent levels,
 * upgrade levels, unlock flags with their paired "New" flags, consumables, and portal and sale
 * state. Upgrade levels such as pogo, drill or balloon are read by the GummyStats and SpawnStats
 * tables as array indexes, so they must stay within those tables' ranges. Most economy values use
 * anti-cheat obscured types, while flags and bookkeeping fields are plain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Progress : MonoBehaviour {
    public bool firstLaunch = true;

    public ObscuredFloat bestDistance;
    public ObscuredInt rift;
    public ObscuredLong golds;
    public ObscuredLong goldsInChest;
    
    public List<long[][]> doors = new List<long[][]>();
    /// <summary>
    /// A new save starts with one character already in the list.
    /// </summary>
    public List<string> characters = new List<string>{
        "burritoBison"
    };

    /// <summary>
    /// Starts empty. The Dictionary indexer throws KeyNotFoundException for a missing key, so use
    /// ContainsKey or TryGetValue before reading.
    /// </summary>
    public Dictionary<string, List<float>> discounts = new Dictionary<string, List<float>>();
    
    //Made a new list to hold assets. This list will later 
    //be instatiated into proper game objects. This allows for 
    //encapsulating prefab downloads (using assetbundle)
    public List<List<int>> doorAssets = new List<List<int>>();
    
    public ObscuredInt bounciness;
    public ObscuredInt launchPower;
    public ObscuredInt maxStomp;
    public ObscuredInt oil;
    public ObscuredInt pickpocket;
    public ObscuredInt strength;
    public ObscuredInt speedometer;
    public ObscuredInt bodybuilding;
    public ObscuredInt cakecarver;
    public ObscuredInt extractor;
    public ObscuredInt copControl;
    public ObscuredInt luck;

    /// <summary>
    /// Only opponent1 starts at 1; the other opponent levels start at 0 on a new save.
    /// </summary>
    public ObscuredInt opponent1 = 1;
    public ObscuredInt opponent2;
    public ObscuredInt opponent3;
    public ObscuredInt opponent4;
    public ObscuredInt opponent5;
    public ObscuredInt opponent6;
    
    public ObscuredInt opponent7;

    public bool opponent5Defeated;
    
    public  ObscuredInt chestLevel;

    public bool isStrengthUnlocked;
    public bool isCakeCarverUnlocked;
    public bool isCopControlUnlocked;
    public bool isCorruptedCopsUnlocked;
    public bool isLuckyGummyUnlocked;
    public bool isBodyBuildingUnlocked;
    public bool isLuckUnlocked;
    public bool isRatingFlowUnlocked;
    public bool isBarrelUnlocked;
    public bool isFlappyUnlocked;
    public bool isDrillUnlocked;
    public bool isCactusUnlocked;
    
    /// <summary>
    /// Each level indexes the GummyStats and SpawnStats tables. Keep flappy and hotPepper within 0
    /// to 6, drill and stickyBall within 0 to 5, and the others within 0 to 7.
    /// </summary>
    public ObscuredInt pogo;
    public ObscuredInt barrel;
    public ObscuredInt flappy;
    public ObscuredInt drill;
    public ObscuredInt hotPepper;
    public ObscuredInt stickyBall;
    public ObscuredInt explosives;
    public ObscuredInt cashFilled;
    public ObscuredInt balloon;
    public ObscuredInt corruptedCop;

    public List<string> unlockedRecipes = new List<string>();

    public int special;

    public bool adGummy;

    public ObscuredInt paparazziPepperUpgrade;
    public ObscuredInt cashDoubleUpgrade;
    public ObscuredInt fuelFajitaUpgrade;
    public ObscuredInt chiliBombUpgrade;

    public ObscuredInt paparazziPepper;
    public ObscuredInt fuelFajita;
    public ObscuredInt chiliBomb;

    public bool firstTimeTaco;
    public bool firstTimeFajita;
    public bool firstTimeChili;
    public bool firstTimeMoneyachi;

    /// <summary>
    /// This list and the two bonusPercentAppear lists have no initializer here, unlike the other
    /// lists, so they hold null until something assigns them.
    /// </summary>
    public List<int> listOfCaughtSpecials;

    public float curOpponentHealth;

    public List<float> bonusPercentAppear1;
    public List<float> bonusPercentAppear2;

    public int curOpponent;
    public int newOpponent;
    //queue of opponents to be used
    public List<int> opponentQueue = new List<int>();
    public List<int> kodOpponents = new List<int>();

    public bool opponentsAvailable;
    public bool opponents3Available;
    public bool opponents4Available;
    public bool opponents5Available;

    public bool consumablesAvailable;

    public bool reachedBag;

    public bool portalOpenedOnce;
    public bool portalOpen;
    public bool newRift;
    public int numDoors;
    public int numKeys;

    public string currentSale;
    public bool wasInSale;

    public bool flashUnlocked;
    
    public bool isBodyBuildingUnlockedNew;
    public bool isBarrelUnlockedNew;
    public bool isCorruptedCopsUnlockedNew;
    public bool isFlappyUnlockedNew;
    public bool isDrillUnlockedNew;
    public bool isCactusUnlockedNew;
    public bool isCakeCarverUnlockedNew;
    public bool isCopControlUnlockedNew;
    public bool isLuckyGummyUnlockedNew;
    public bool isStrengthUnlockedNew;
    public bool isRatingFlowUnlockedNew;
    public bool isLuckUnlockedNew;

    public ObscuredFloat bestDistanceRift;
    
    public ObscuredInt twiceMoney;

    public bool drillHit;

    public float lastBossHealth;
    public bool polloPlayed;

    public bool missionsUnlocked;
    /*
     * From here down are vars that are reset to zero every 
     * time a game is restarted.
     */

    public ObscuredFloat bestDistanceCumulated;
    
    public int riftGummyColor1;
    public int riftGummyColor2;
    
    public ObscuredInt willDoubleMoney;
    public ObscuredInt recipePieces;

    public bool firstTimedPinata;
    internal void PatchForWebGLFuck() {
    }

    void GetLastAvailableFoe()
    {
    }

    void GetDoorAssets()
    {
    }
}
