/*
 * Sets up the first level: five door distances, a fixed table of one-time special events, and, in
 * setTimeline, the door timeline, base enemy spawn stats, distance-limited special spawners and
 * door asset layouts. specialLevelEvents loads the saved Progress and sorts the event table by
 * time. It then returns only the earliest event whose id is not in the caught list. While it walks
 * the list, it also drops caught ids whose matching unlock flag in Progress is still unset.
 * setTimeline replaces the BasicLevel fields events, SpawnInfos, specialSpawns and doorAssets with
 * new values on every call. Most spawner rows repeat once per door segment, and one value in the
 * row rises from segment to segment.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// A level definition that BasicLevel drives through the setTimeline override. The static event
/// table and the specialLevelEvents property are shared by all instances and can be read without
/// creating one.
/// </summary>
public class Level1 : BasicLevel
{
    #region Distances
    /// <summary>
    /// Distance of the first door, which also closes the first segment. The five door distances
    /// give segments 75000, 112500, 197500, 360000 and 530000 units long. These are mutable
    /// statics, but allSpecialEvents computes its times once during static initialization, so
    /// changing a distance later moves doors and spawner ranges built afterwards while the special
    /// event times stay where they were.
    /// </summary>
    public static int dLvl1 = 75000;
    /// <summary>
    /// Second door, and the end of the segment that holds the Luck, Cop Control and Strength
    /// events.
    /// </summary>
    public static int dLvl2 = 187500;
    /// <summary>
    /// Third door, and the start of the segment where the ThirdDoorPassed event sits at its
    /// midpoint.
    /// </summary>
    public static int dLvl3 = 385000;
    /// <summary>
    /// Fourth door; the UnlockLuckyGummy event is placed 66% of the way from here to dLvl5.
    /// </summary>
    public static int dLvl4 = 745000;
    /// <summary>
    /// Last door in setTimeline, and the upper range limit for every spawner that lasts the whole
    /// level.
    /// </summary>
    public static int dLvl5 = 1275000;
    public static int dLvlInf = 999999999;
    #endregion

    #region Special Event Bonuses
    /// <summary>
    /// The distance fields are declared above this table, so they are initialized first; above them
    /// they would still be 0 and every time would collapse. Several times are a fraction of a
    /// segment added to its start. For example, Luck is (187500 - 75000) * 0.30 + 75000 = 108750,
    /// and Pinata is 75000 * 0.66 = 49500. The declared times are already ascending (49500 up to
    /// 1094800), and the ids are 1, 2, 3, 4, 5, 66, 6, 9 and 7.
    /// </summary>
    private static LevelEvent[] allSpecialEvents  = new LevelEvent[]{
        new LevelEvent((int)(dLvl1 * 0.66f), 			  "UnlockPinata",     1,   0), 	//Pinata bonus object
        new LevelEvent(dLvl1 + 4300, 					  "NewCharPineapple", 2,   0),  //Pine bonus object
        new LevelEvent((int)((dLvl2 - dLvl1) * 0.30f + dLvl1), "UnlockLuck",       3,   0),  //Luck event
        new LevelEvent((int)((dLvl2 - dLvl1) * 0.60f + dLvl1), "UnlockCopControl", 4,   0),  //Cop Control event
        new LevelEvent((int)((dLvl2 - dLvl1) * 0.90f + dLvl1), "UnlockStrength",   5,   0),  //Strength event
        new LevelEvent(dLvl2 + 5300, 					  "RatingFlowBeginning",    66,   0),  //Rating flow event
        new LevelEvent(dLvl3 + 6300, 					  "NewCharPollo",   6,   0), 	//Pollo bonus object
        new LevelEvent((int)((dLvl4 - dLvl3) * 0.50f + dLvl3), "ThirdDoorPassed", 9,   0), //Consumables Unlocked
        new LevelEvent((int)((dLvl5 - dLvl4) * 0.66f + dLvl4), "UnlockLuckyGummy",7,0) 	//UnlockLuckyGummy event
    };

    /// <summary>
    /// Returns a list with at most one event, which is the earliest-timed event not yet caught.
    /// Reading it can also remove ids from the saved caught list, so each read has side effects on
    /// Progress. Nothing here persists those changes.
    /// </summary>
    public static List<LevelEvent> specialLevelEvents
    {
        get
        {
            // listOfCaughtSpecials is edited in place below, so the removals reach the same
            // Progress object that SaveObject.Get hands to other callers.
            Progress progress = SaveObject.Get<Progress>();
            List<LevelEvent> result = new List<LevelEvent>(); //List to return
            
            // Sorts the shared static array in place on every read, ordering it by descending time
            // through compare. For this table that is the reverse of the declaration order, so the
            // index 0 slot holds the latest event.
            Array.Sort(allSpecialEvents, compare);

            // The post-decrement starts i at Length - 1, which after the descending sort is the
            // smallest time. The loop therefore walks from the earliest event toward the latest.
            int i = allSpecialEvents.Length;
            while(i-- > 0)
            {
                // The loop reads allSpecialEvents directly, so it depends on the sort having just
                // run.
                LevelEvent levelEvent = allSpecialEvents[i];
                
                // An uncaught event ends the walk. A caught event goes to the else branch instead,
                // where its id is removed from the caught list if the Progress flag or character
                // tied to that id is missing. Such a removed event is not added during this pass.
                // For example, with ids 1, 2 and 3 caught and isLuckUnlocked false, 3 is removed,
                // the walk moves on and returns id 4. Id 3 is returned on the next read because it
                // is then the earliest uncaught event.
                if(!progress.listOfCaughtSpecials.Contains(levelEvent.id)) //Is the event not caught?
                {
                    // Only this one event is added, so callers receive either one entry or none.
                    result.Add(levelEvent); //Add the event to the return
                    // Stopping here keeps later events out of the result until the earlier one has
                    // been caught. This gives one pending special event at a time, in time order.
                    break; //Let's break to leave the event in particular time in the set.
                }
                else
                {
                    //Removals
                    if(!progress.isLuckyGummyUnlocked && levelEvent.id == 7)         progress.listOfCaughtSpecials.Remove(levelEvent.id);
                    else if(!progress.consumablesAvailable && levelEvent.id == 9)    progress.listOfCaughtSpecials.Remove(levelEvent.id);
                    else if(!progress.characters.Contains("pollo") && levelEvent.id == 6)      progress.listOfCaughtSpecials.Remove(levelEvent.id);
                    else if(!progress.isRatingFlowUnlocked && levelEvent.id == 66)      progress.listOfCaughtSpecials.Remove(levelEvent.id);
                    else if(!progress.isStrengthUnlocked && levelEvent.id == 5)      progress.listOfCaughtSpecials.Remove(levelEvent.id);
                    else if(!progress.isCopControlUnlocked && levelEvent.id == 4)    progress.listOfCaughtSpecials.Remove(levelEvent.id);
                    else if(!progress.isLuckUnlocked && levelEvent.id == 3)          progress.listOfCaughtSpecials.Remove(levelEvent.id);
                    else if(!progress.characters.Contains("pineapple") && levelEvent.id == 2)  progress.listOfCaughtSpecials.Remove(levelEvent.id);
                    else if(!progress.adGummy && levelEvent.id == 1)                 progress.listOfCaughtSpecials.Remove(levelEvent.id);
                }
            }
            // The list is empty when every event was found caught. That includes a pass that
            // removed ids but met no uncaught event after them.
            return result; //Return special events list
        }
    }

    /// <summary>
    /// Sorts events by descending time
    /// </summary>
    static int compare(LevelEvent x, LevelEvent y)
    {
        // A positive result puts y before x, so later times come first. For example, x = 49500 and
        // y = 79300 give 29800, which places the 79300 event earlier in the array. With distances
        // this size the subtraction stays well inside int range.
        return y.time - x.time;
    }
    #endregion
    
    /// <summary>
    /// Builds new arrays and lists on each call and replaces whatever BasicLevel held before. The
    /// spawner ranges and door times come from the static distances as they stand at call time.
    /// </summary>
    protected override void setTimeline()
    {
        // A new list, so door events from an earlier call do not pile up.
        events = new List<LevelEvent>();
        // Door events use the same LevelEvent constructor as the special events, with id -1. None
        // of the ids in allSpecialEvents is -1.
        events.Add(new LevelEvent(dLvl1, "door", -1, 0));
        events.Add(new LevelEvent(dLvl2, "door", -1, 0));
        events.Add(new LevelEvent(dLvl3, "door", -1, 0));
        events.Add(new LevelEvent(dLvl4, "door", -1, 0));
        // The five doors are added in ascending distance order, ending at dLvl5 = 1275000.
        events.Add(new LevelEvent(dLvl5, "door", -1, 0));

        //This the list of the stats for the basic spawns of enemies
        //SPEED - MINSPAWN - MAXSPAWN - BONUS - SPAWNSPEED - SPAWNSPEEDBONUS - PERCENTAGE SPAWN
        SpawnInfos = new SpawnInfoVO[]
        {
            new SpawnInfoVO(1,240, 480,  0.15f, 0f, 0.0125f, new float[]{62f, 32f, 6f}),
            new SpawnInfoVO(2,260, 510,  0.15f, 0.01f, 0.0275f, new float[]{57f, 34f, 9f}),
            new SpawnInfoVO(3,290, 560,  0.15f, 0.0225f, 0.045f,  new float[]{52f, 36f, 12f}),
            new SpawnInfoVO(4,330, 630,  0.15f, 0.0375f, 0.065f,  new float[]{47f, 38f, 15f}),
            new SpawnInfoVO(5,380, 720, 0.15f, 0.055f, 0.09f, new float[]{42f, 40f, 18f})
        };

        // The SpawnInfos rows above have percentage triples that each add up to 100. The triples
        // start at 62/32/6 and end at 42/40/18, so the share moves toward the second and third
        // entries as the row number rises. In the list below, each family of five rows covers the
        // five door segments in turn. Within a family, the second Vector2 rises by segment: cash
        // flyers go 550, 1025, 1500, 1975, 2450 (steps of 475), drills go 500 to 1700 in steps of
        // 300, and honey pots raise both components (0 to 60 and 400 to 2075). The cash and
        // explosive flyers scale their SpawnStats percent by 1.25 and 1.15. The first
        // explosiveWalker and cashWalker rows apply only from 0 to dLvl1 * 0.15 = 11250 and dLvl1
        // * 0.25 = 18750. Their full-level counterparts in the TOY group start at dLvl1 * 0.35 =
        // 26250. The jetpacker row reads SpawnStats.balloonSpawn. Pogo and HotPepper are single
        // rows spanning 0 to dLvl5.
        specialSpawns = new SpecialSpawner[]
        {
            //SINGLE WALKERS
            //[name, MIN MAX Spawn seconds per Spawn, Y offset, PERCENT, min range,max range, BONUSTYPE]
            new SpecialSpawner("enemies/01_base/explosiveWalker", new Vector2(250, 20000f), new Vector2(), SpawnStats.explosiveWalker.percentSpawn, 0, dLvl1 * 0.15f, "spdBoost"),
            new SpecialSpawner("enemies/01_base/cashWalker", new Vector2(SpawnStats.cashWalker.minSpawn * 0.5f,SpawnStats.cashWalker.maxSpawn * 0.5f), new Vector2(), SpawnStats.cashWalker.percentSpawn, 0, dLvl1 * 0.25f, "bonus"),
            
            //SINGLE FLYERS
            //[name, MIN MAX Spawn seconds per Spawn, Y offset, PERCENT, min range,max range, BONUSTYPE]
            new SpecialSpawner("enemies/01_base/cashFlying", new Vector2(SpawnStats.cashFlyer.minSpawn,SpawnStats.cashFlyer.maxSpawn), new Vector2(225f, 550.0f), SpawnStats.cashFlyer.percentSpawn * 1.25f, 0, dLvl1, "bonus"),
            new SpecialSpawner("enemies/01_base/cashFlying", new Vector2(SpawnStats.cashFlyer.minSpawn,SpawnStats.cashFlyer.maxSpawn), new Vector2(250f, 1025f), SpawnStats.cashFlyer.percentSpawn * 1.25f, dLvl1, dLvl2, "bonus"),
            new SpecialSpawner("enemies/01_base/cashFlying", new Vector2(SpawnStats.cashFlyer.minSpawn,SpawnStats.cashFlyer.maxSpawn), new Vector2(275f, 1500f), SpawnStats.cashFlyer.percentSpawn * 1.25f, dLvl2, dLvl3, "bonus"),
            new SpecialSpawner("enemies/01_base/cashFlying", new Vector2(SpawnStats.cashFlyer.minSpawn,SpawnStats.cashFlyer.maxSpawn), new Vector2(300f, 1975f), SpawnStats.cashFlyer.percentSpawn * 1.25f, dLvl3, dLvl4, "bonus"),
            new SpecialSpawner("enemies/01_base/cashFlying", new Vector2(SpawnStats.cashFlyer.minSpawn,SpawnStats.cashFlyer.maxSpawn), new Vector2(325f, 2450f), SpawnStats.cashFlyer.percentSpawn * 1.25f, dLvl4, dLvl5, "bonus"),
            new SpecialSpawner("enemies/01_base/explosiveFlying", new Vector2(SpawnStats.explosiveFlyer.minSpawn,SpawnStats.explosiveFlyer.maxSpawn), new Vector2(-225f, 375f), SpawnStats.explosiveFlyer.percentSpawn * 1.15f, 0, dLvl1, "spdBoost"),
            new SpecialSpawner("enemies/01_base/explosiveFlying", new Vector2(SpawnStats.explosiveFlyer.minSpawn,SpawnStats.explosiveFlyer.maxSpawn), new Vector2(-225f, 756.25f), SpawnStats.explosiveFlyer.percentSpawn * 1.15f, dLvl1, dLvl2, "spdBoost"),
            new SpecialSpawner("enemies/01_base/explosiveFlying", new Vector2(SpawnStats.explosiveFlyer.minSpawn,SpawnStats.explosiveFlyer.maxSpawn), new Vector2(-225f, 1137.5f), SpawnStats.explosiveFlyer.percentSpawn * 1.15f, dLvl2, dLvl3, "spdBoost"),
            new SpecialSpawner("enemies/01_base/explosiveFlying", new Vector2(SpawnStats.explosiveFlyer.minSpawn,SpawnStats.explosiveFlyer.maxSpawn), new Vector2(-225f, 1518.75f), SpawnStats.explosiveFlyer.percentSpawn * 1.15f, dLvl3, dLvl4, "spdBoost"),
            new SpecialSpawner("enemies/01_base/explosiveFlying", new Vector2(SpawnStats.explosiveFlyer.minSpawn,SpawnStats.explosiveFlyer.maxSpawn), new Vector2(-225f, 1900f), SpawnStats.explosiveFlyer.percentSpawn * 1.15f, dLvl4, dLvl5, "spdBoost"),


            //TOY enemies
            new SpecialSpawner("enemies/01_base/cashWalker",     new Vector2(SpawnStats.cashWalker.minSpawn,SpawnStats.cashWalker.maxSpawn), new Vector2(), SpawnStats.cashWalker.percentSpawn, dLvl1 * 0.35f, dLvl5, "bonus"),
            new SpecialSpawner("enemies/01_base/explosiveWalker",new Vector2(SpawnStats.explosiveWalker.minSpawn,SpawnStats.explosiveWalker.maxSpawn), new Vector2(), SpawnStats.explosiveWalker.percentSpawn, dLvl1 * 0.35f, dLvl5, "spdBoost"),
            new SpecialSpawner("enemies/01_base/jetpacker",new Vector2(SpawnStats.balloonSpawn.minSpawn, SpawnStats.balloonSpawn.maxSpawn), new Vector2(-375f, -275f), SpawnStats.balloonSpawn.percentSpawn, dLvl1 * 0.35f, dLvl5, "spdBoost"),
            
            //Escalator enemies, type, minRange, maxRange
            new SpecialSpawner("enemies/Escalator", new Vector2(SpawnStats.policeGoodSpawn.minSpawn,SpawnStats.policeGoodSpawn.maxSpawn), new Vector2 (-250, 0.0f), SpawnStats.policeGoodSpawn.percentSpawn, 0, dLvl1, "miniGame2"),
            new SpecialSpawner("enemies/Escalator", new Vector2(SpawnStats.policeGoodSpawn.minSpawn,SpawnStats.policeGoodSpawn.maxSpawn), new Vector2 (-250, 187.5f), SpawnStats.policeGoodSpawn.percentSpawn, dLvl1, dLvl2, "miniGame2"),
            new SpecialSpawner("enemies/Escalator", new Vector2(SpawnStats.policeGoodSpawn.minSpawn,SpawnStats.policeGoodSpawn.maxSpawn), new Vector2 (-250, 375.0f), SpawnStats.policeGoodSpawn.percentSpawn, dLvl2, dLvl3, "miniGame2"),
            new SpecialSpawner("enemies/Escalator", new Vector2(SpawnStats.policeGoodSpawn.minSpawn,SpawnStats.policeGoodSpawn.maxSpawn), new Vector2 (-250, 565.5f), SpawnStats.policeGoodSpawn.percentSpawn, dLvl3, dLvl4, "miniGame2"),
            new SpecialSpawner("enemies/Escalator", new Vector2(SpawnStats.policeGoodSpawn.minSpawn,SpawnStats.policeGoodSpawn.maxSpawn), new Vector2 (-250, 750.0f), SpawnStats.policeGoodSpawn.percentSpawn, dLvl4, dLvl5, "miniGame2"),
            
            new SpecialSpawner("enemies/Pogo", new Vector2(SpawnStats.pogoSpawn.minSpawn,SpawnStats.pogoSpawn.maxSpawn), new Vector2 (), 					SpawnStats.pogoSpawn.percentSpawn, 0, dLvl5, "miniGame1"),
            
            //SEEKERS
            //MiniGame2 enemies
            new SpecialSpawner("enemies/Barrel", new Vector2(SpawnStats.barrelSpawn.minSpawn,SpawnStats.barrelSpawn.maxSpawn), new Vector2 (-200f, 200.0f), SpawnStats.barrelSpawn.percentSpawn, 0, dLvl1, "miniGame2"),
            new SpecialSpawner("enemies/Barrel", new Vector2(SpawnStats.barrelSpawn.minSpawn,SpawnStats.barrelSpawn.maxSpawn), new Vector2 (-200f, 478.75f), SpawnStats.barrelSpawn.percentSpawn, dLvl1, dLvl2, "miniGame2"),
            new SpecialSpawner("enemies/Barrel", new Vector2(SpawnStats.barrelSpawn.minSpawn,SpawnStats.barrelSpawn.maxSpawn), new Vector2 (-200f, 757.5f), SpawnStats.barrelSpawn.percentSpawn, dLvl2, dLvl3, "miniGame2"),
            new SpecialSpawner("enemies/Barrel", new Vector2(SpawnStats.barrelSpawn.minSpawn,SpawnStats.barrelSpawn.maxSpawn), new Vector2 (-200f, 1036.25f), SpawnStats.barrelSpawn.percentSpawn, dLvl3, dLvl4, "miniGame2"),
            new SpecialSpawner("enemies/Barrel", new Vector2(SpawnStats.barrelSpawn.minSpawn,SpawnStats.barrelSpawn.maxSpawn), new Vector2 (-200f, 1315f), SpawnStats.barrelSpawn.percentSpawn, dLvl4, dLvl5, "miniGame2"),

            new SpecialSpawner("enemies/Flappy", new Vector2(SpawnStats.flappySpawn.minSpawn,SpawnStats.flappySpawn.maxSpawn), new Vector2 (-175f, 350f), SpawnStats.flappySpawn.percentSpawn, 0, dLvl1, "miniGame1"),
            new SpecialSpawner("enemies/Flappy", new Vector2(SpawnStats.flappySpawn.minSpawn,SpawnStats.flappySpawn.maxSpawn), new Vector2 (-175f, 641.75f), SpawnStats.flappySpawn.percentSpawn, dLvl1, dLvl2, "miniGame1"),
            new SpecialSpawner("enemies/Flappy", new Vector2(SpawnStats.flappySpawn.minSpawn,SpawnStats.flappySpawn.maxSpawn), new Vector2 (-175f, 932.5f), SpawnStats.flappySpawn.percentSpawn, dLvl2, dLvl3, "miniGame1"),
            new SpecialSpawner("enemies/Flappy", new Vector2(SpawnStats.flappySpawn.minSpawn,SpawnStats.flappySpawn.maxSpawn), new Vector2 (-175f, 1223.75f), SpawnStats.flappySpawn.percentSpawn, dLvl3, dLvl4, "miniGame1"),
            new SpecialSpawner("enemies/Flappy", new Vector2(SpawnStats.flappySpawn.minSpawn,SpawnStats.flappySpawn.maxSpawn), new Vector2 (-175f, 1515f), SpawnStats.flappySpawn.percentSpawn, dLvl4, dLvl5, "miniGame1"),

            new SpecialSpawner("enemies/Drill", new Vector2(SpawnStats.drillSpawn.minSpawn,SpawnStats.drillSpawn.maxSpawn), new Vector2 (-150f, 500f), SpawnStats.drillSpawn.percentSpawn, 0, dLvl1, "miniGame2"),
            new SpecialSpawner("enemies/Drill", new Vector2(SpawnStats.drillSpawn.minSpawn,SpawnStats.drillSpawn.maxSpawn), new Vector2 (-150f, 800f), SpawnStats.drillSpawn.percentSpawn, dLvl1, dLvl2, "miniGame2"),
            new SpecialSpawner("enemies/Drill", new Vector2(SpawnStats.drillSpawn.minSpawn,SpawnStats.drillSpawn.maxSpawn), new Vector2 (-150f, 1100f), SpawnStats.drillSpawn.percentSpawn, dLvl2, dLvl3, "miniGame2"),
            new SpecialSpawner("enemies/Drill", new Vector2(SpawnStats.drillSpawn.minSpawn,SpawnStats.drillSpawn.maxSpawn), new Vector2 (-150f, 1400f), SpawnStats.drillSpawn.percentSpawn, dLvl3, dLvl4, "miniGame2"),
            new SpecialSpawner("enemies/Drill", new Vector2(SpawnStats.drillSpawn.minSpawn,SpawnStats.drillSpawn.maxSpawn), new Vector2 (-150f, 1700f), SpawnStats.drillSpawn.percentSpawn, dLvl4, dLvl5, "miniGame2"),

            new SpecialSpawner("enemies/HotPepper", new Vector2(SpawnStats.hotPepperSpawn.minSpawn,SpawnStats.hotPepperSpawn.maxSpawn), new Vector2 (), SpawnStats.hotPepperSpawn.percentSpawn, 0, dLvl5, "miniGame1"),
            
            
            
            //SEEKER BONUSES
            new SpecialSpawner("enemies/HoneyPot", new Vector2(SpawnStats.honeyPotSpawn.minSpawn,SpawnStats.honeyPotSpawn.maxSpawn), new Vector2 (0f, 400f), SpawnStats.honeyPotSpawn.percentSpawn, 0, dLvl1, "soRare"),
            new SpecialSpawner("enemies/HoneyPot", new Vector2(SpawnStats.honeyPotSpawn.minSpawn,SpawnStats.honeyPotSpawn.maxSpawn), new Vector2 (15f, 818.75f), SpawnStats.honeyPotSpawn.percentSpawn, dLvl1, dLvl2, "soRare"),
            new SpecialSpawner("enemies/HoneyPot", new Vector2(SpawnStats.honeyPotSpawn.minSpawn,SpawnStats.honeyPotSpawn.maxSpawn), new Vector2 (30f, 1237.5f), SpawnStats.honeyPotSpawn.percentSpawn, dLvl2, dLvl3, "soRare"),
            new SpecialSpawner("enemies/HoneyPot", new Vector2(SpawnStats.honeyPotSpawn.minSpawn,SpawnStats.honeyPotSpawn.maxSpawn), new Vector2 (45f, 1656.25f), SpawnStats.honeyPotSpawn.percentSpawn, dLvl3, dLvl4, "soRare"),
            new SpecialSpawner("enemies/HoneyPot", new Vector2(SpawnStats.honeyPotSpawn.minSpawn,SpawnStats.honeyPotSpawn.maxSpawn), new Vector2 (60f, 2075f), SpawnStats.honeyPotSpawn.percentSpawn, dLvl4, dLvl5, "soRare")
        };

        // Six inner arrays holding 13, 14, 16, 18, 22 and 24 entries, while setTimeline adds five
        // door events. Each entry is an integer flag of 0 or 1 and two Vector2 values. Every
        // component is between 0 and 1, and in every entry the first vector is below the second on
        // both axes. Each of the first five arrays ends with two identical entries. The sixth
        // array repeats one flag-0 entry ten times and then one flag-1 entry fourteen times.
        doorAssets = new DoorAsset[][]
        {
            new DoorAsset[]
            {
                new DoorAsset(0, new Vector2(0.034f,0.665f),new Vector2(0.267f,0.793f)),
                new DoorAsset(1, new Vector2(0.068f,0.492f),new Vector2(0.243f,0.623f)),
                new DoorAsset(0, new Vector2(0.052f,0.303f),new Vector2(0.275f,0.475f)),
                new DoorAsset(0, new Vector2(0.143f,0.045f),new Vector2(0.433f,0.200f)),
                new DoorAsset(0, new Vector2(0.182f,0.451f),new Vector2(0.415f,0.579f)),
                new DoorAsset(1, new Vector2(0.175f,0.166f),new Vector2(0.536f,0.333f)),
                new DoorAsset(1, new Vector2(0.33f,0.722f),new Vector2(0.504f,0.853f)),
                new DoorAsset(0, new Vector2(0.372f,0.281f),new Vector2(0.633f,0.401f)),
                new DoorAsset(0, new Vector2(0.479f,0.136f),new Vector2(0.718f,0.314f)),
                new DoorAsset(1, new Vector2(0.558f,0.511f),new Vector2(0.841f,0.683f)),
                new DoorAsset(1, new Vector2(0.632f,0.033f),new Vector2(0.941f,0.225f)),
                new DoorAsset(1, new Vector2(0.772f,0.732f),new Vector2(0.920f,0.821f)),
                new DoorAsset(1, new Vector2(0.772f,0.732f),new Vector2(0.920f,0.821f))
            },
            new DoorAsset[]
            {
                new DoorAsset(1, new Vector2(0.050f,0.597f),new Vector2(0.223f,0.711f)),
                new DoorAsset(1, new Vector2(0.050f,0.697f),new Vector2(0.223f,0.783f)),
                new DoorAsset(0, new Vector2(0.024f,0.347f),new Vector2(0.272f,0.625f)),
                new DoorAsset(1, new Vector2(0.064f,0.181f),new Vector2(0.301f,0.387f)),
                new DoorAsset(0, new Vector2(0.118f,0.022f),new Vector2(0.378f,0.204f)),
                new DoorAsset(0, new Vector2(0.270f,0.683f),new Vector2(0.547f,0.873f)),
                new DoorAsset(1, new Vector2(0.301f,0.429f),new Vector2(0.561f,0.615f)),
                new DoorAsset(0, new Vector2(0.350f,0.245f),new Vector2(0.547f,0.368f)),
                new DoorAsset(0, new Vector2(0.467f,0.567f),new Vector2(0.715f,0.684f)),
                new DoorAsset(0, new Vector2(0.521f,0.347f),new Vector2(0.686f,0.509f)),
                new DoorAsset(1, new Vector2(0.598f,0.202f),new Vector2(0.947f,0.485f)),
                new DoorAsset(1, new Vector2(0.598f,0.021f),new Vector2(0.947f,0.305f)),
                new DoorAsset(1, new Vector2(0.819f,0.662f),new Vector2(0.946f,0.751f)),
                new DoorAsset(1, new Vector2(0.819f,0.662f),new Vector2(0.946f,0.751f))
            },
            new DoorAsset[]
            {
                new DoorAsset(0, new Vector2(0.011f,0.009f),new Vector2(0.207f,0.249f)),
                new DoorAsset(1, new Vector2(0.036f,0.291f),new Vector2(0.200f,0.557f)),
                new DoorAsset(1, new Vector2(0.036f,0.571f),new Vector2(0.344f,0.809f)),
                new DoorAsset(0, new Vector2(0.185f,0.009f),new Vector2(0.398f,0.251f)),
                new DoorAsset(1, new Vector2(0.286f,0.456f),new Vector2(0.443f,0.545f)),
                new DoorAsset(0, new Vector2(0.226f,0.735f),new Vector2(0.617f,0.883f)),
                new DoorAsset(0, new Vector2(0.235f,0.544f),new Vector2(0.616f,0.698f)),
                new DoorAsset(0, new Vector2(0.241f,0.306f),new Vector2(0.617f,0.452f)),
                new DoorAsset(0, new Vector2(0.373f,0.009f),new Vector2(0.568f,0.251f)),
                new DoorAsset(1, new Vector2(0.442f,0.456f),new Vector2(0.553f,0.545f)),
                new DoorAsset(0, new Vector2(0.540f,0.009f),new Vector2(0.736f,0.251f)),
                new DoorAsset(1, new Vector2(0.546f,0.456f),new Vector2(0.736f,0.545f)),
                new DoorAsset(1, new Vector2(0.753f,0.663f),new Vector2(0.864f,0.752f)),
                new DoorAsset(1, new Vector2(0.753f,0.663f),new Vector2(0.864f,0.752f)),
                new DoorAsset(1, new Vector2(0.789f,0.016f),new Vector2(0.938f,0.442f)),
                new DoorAsset(1, new Vector2(0.836f,0.168f),new Vector2(0.985f,0.594f))
            },
            new DoorAsset[]
            {
                new DoorAsset(1, new Vector2(0.014f,0.415f),new Vector2(0.213f,0.671f)),
                new DoorAsset(0, new Vector2(0.040f,0.250f),new Vector2(0.188f,0.331f)),
                new DoorAsset(1, new Vector2(0.014f,0.037f),new Vector2(0.241f,0.222f)),
                new DoorAsset(0, new Vector2(0.186f,0.434f),new Vector2(0.329f,0.568f)),
                new DoorAsset(0, new Vector2(0.159f,0.701f),new Vector2(0.396f,0.859f)),
                new DoorAsset(0, new Vector2(0.226f,0.293f),new Vector2(0.395f,0.387f)),
                new DoorAsset(1, new Vector2(0.215f,0.527f),new Vector2(0.413f,0.785f)),
                new DoorAsset(0, new Vector2(0.214f,0.037f),new Vector2(0.555f,0.192f)),
                new DoorAsset(0, new Vector2(0.394f,0.583f),new Vector2(0.537f,0.717f)),
                new DoorAsset(0, new Vector2(0.430f,0.352f),new Vector2(0.585f,0.437f)),
                new DoorAsset(1, new Vector2(0.411f,0.682f),new Vector2(0.610f,0.907f)),
                new DoorAsset(1, new Vector2(0.472f,0.142f),new Vector2(0.730f,0.332f)),
                new DoorAsset(1, new Vector2(0.433f,0.433f),new Vector2(0.787f,0.651f)),
                new DoorAsset(0, new Vector2(0.621f,0.398f),new Vector2(0.788f,0.490f)),
                new DoorAsset(1, new Vector2(0.592f,0.061f),new Vector2(0.850f,0.251f)),
                new DoorAsset(1, new Vector2(0.784f,0.263f),new Vector2(0.943f,0.435f)),
                new DoorAsset(1, new Vector2(0.848f,0.595f),new Vector2(0.947f,0.684f)),
                new DoorAsset(1, new Vector2(0.848f,0.595f),new Vector2(0.947f,0.684f))
            },
            new DoorAsset[]
            {
                new DoorAsset(0, new Vector2(0.015f,0.263f),new Vector2(0.196f,0.410f)),
                new DoorAsset(1, new Vector2(0.015f,0.013f),new Vector2(0.209f,0.168f)),
                new DoorAsset(1, new Vector2(0.027f,0.517f),new Vector2(0.221f,0.671f)),
                new DoorAsset(1, new Vector2(0.027f,0.698f),new Vector2(0.231f,0.792f)),
                new DoorAsset(0, new Vector2(0.166f,0.137f),new Vector2(0.347f,0.285f)),
                new DoorAsset(0, new Vector2(0.174f,0.388f),new Vector2(0.355f,0.536f)),
                new DoorAsset(1, new Vector2(0.194f,0.746f),new Vector2(0.398f,0.840f)),
                new DoorAsset(0, new Vector2(0.317f,0.013f),new Vector2(0.498f,0.161f)),
                new DoorAsset(1, new Vector2(0.317f,0.263f),new Vector2(0.511f,0.418f)),
                new DoorAsset(0, new Vector2(0.325f,0.517f),new Vector2(0.506f,0.664f)),
                new DoorAsset(1, new Vector2(0.351f,0.698f),new Vector2(0.555f,0.792f)),
                new DoorAsset(0, new Vector2(0.476f,0.263f),new Vector2(0.657f,0.410f)),
                new DoorAsset(0, new Vector2(0.476f,0.387f),new Vector2(0.657f,0.534f)),
                new DoorAsset(0, new Vector2(0.476f,0.139f),new Vector2(0.657f,0.286f)),
                new DoorAsset(0, new Vector2(0.476f,0.517f),new Vector2(0.657f,0.664f)),
                new DoorAsset(1, new Vector2(0.518f,0.746f),new Vector2(0.722f,0.840f)),
                new DoorAsset(1, new Vector2(0.655f,0.013f),new Vector2(0.849f,0.203f)),
                new DoorAsset(1, new Vector2(0.655f,0.320f),new Vector2(0.849f,0.510f)),
                new DoorAsset(1, new Vector2(0.655f,0.165f),new Vector2(0.849f,0.356f)),
                new DoorAsset(1, new Vector2(0.655f,0.474f),new Vector2(0.849f,0.664f)),
                new DoorAsset(1, new Vector2(0.816f,0.710f),new Vector2(0.905f,0.784f)),
                new DoorAsset(1, new Vector2(0.816f,0.710f),new Vector2(0.905f,0.784f))
            },
            new DoorAsset[]
            {
                new DoorAsset(0, new Vector2(0.027f,0.019f),new Vector2(0.610f,0.691f)),
                new DoorAsset(0, new Vector2(0.027f,0.019f),new Vector2(0.610f,0.691f)),
                new DoorAsset(0, new Vector2(0.027f,0.019f),new Vector2(0.610f,0.691f)),
                new DoorAsset(0, new Vector2(0.027f,0.019f),new Vector2(0.610f,0.691f)),
                new DoorAsset(0, new Vector2(0.027f,0.019f),new Vector2(0.610f,0.691f)),
                new DoorAsset(0, new Vector2(0.027f,0.019f),new Vector2(0.610f,0.691f)),
                new DoorAsset(0, new Vector2(0.027f,0.019f),new Vector2(0.610f,0.691f)),
                new DoorAsset(0, new Vector2(0.027f,0.019f),new Vector2(0.610f,0.691f)),
                new DoorAsset(0, new Vector2(0.027f,0.019f),new Vector2(0.610f,0.691f)),
                new DoorAsset(0, new Vector2(0.027f,0.019f),new Vector2(0.610f,0.691f)),
                new DoorAsset(1, new Vector2(0.025f,0.018f),new Vector2(0.968f,0.846f)),
                new DoorAsset(1, new Vector2(0.025f,0.018f),new Vector2(0.968f,0.846f)),
                new DoorAsset(1, new Vector2(0.025f,0.018f),new Vector2(0.968f,0.846f)),
                new DoorAsset(1, new Vector2(0.025f,0.018f),new Vector2(0.968f,0.846f)),
                new DoorAsset(1, new Vector2(0.025f,0.018f),new Vector2(0.968f,0.846f)),
                new DoorAsset(1, new Vector2(0.025f,0.018f),new Vector2(0.968f,0.846f)),
                new DoorAsset(1, new Vector2(0.025f,0.018f),new Vector2(0.968f,0.846f)),
                new DoorAsset(1, new Vector2(0.025f,0.018f),new Vector2(0.968f,0.846f)),
                new DoorAsset(1, new Vector2(0.025f,0.018f),new Vector2(0.968f,0.846f)),
                new DoorAsset(1, new Vector2(0.025f,0.018f),new Vector2(0.968f,0.846f)),
                new DoorAsset(1, new Vector2(0.025f,0.018f),new Vector2(0.968f,0.846f)),
                new DoorAsset(1, new Vector2(0.025f,0.018f),new Vector2(0.968f,0.846f)),
                new DoorAsset(1, new Vector2(0.025f,0.018f),new Vector2(0.968f,0.846f)),
                new DoorAsset(1, new Vector2(0.025f,0.018f),new Vector2(0.968f,0.846f))
            }
        };        
    }
}
