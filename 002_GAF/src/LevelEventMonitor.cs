/*
 * Fires distance-triggered level events as the run advances. start sorts the supplied events by
 * distance, keeps them as a queue and registers update to run every gameplay frame; update passes
 * the current distance to checkEvents. Due events are removed from the head of the queue and
 * dispatched by execute into a step change, a door spawn or a reward prefab spawn. Door events
 * also update thisDoorDist and nextDoorDist, which the spawner reads to measure progress between
 * doors. Door messages pause and resume the per-frame update, and ChangeRift swaps the whole queue
 * for a single far-away door.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One scheduled event. time is the level distance at which it fires, type selects how execute
/// handles it, and id and strength are passed on to reward items; type defaults to "door".
/// </summary>
public class LevelEvent {
    public const string CHANGE_STEP = "changeStep";
    public const string CHANGE_FILLER_SPAWN = "changeFillerSpawn";
    public const string SPAWN_SPECIAL = "spawnSpecial";
    public const string MESSAGE = "message";

    public string type;
    public int time;
    public int id;
    public float strength;
    public LevelEvent(int time, string type = "door", int id = -1, float strength = 0){
        this.type = type;
        this.time = time;
        this.id = id;
        this.strength = strength;
    }
};

public class LevelEventMonitor {
    private List<LevelEvent> events;
    private GameHelper helper;
    /// <summary>
    /// Static, so every monitor shares it; start resets it to zero and setNextInfDoor uses it to
    /// widen gaps.
    /// </summary>
    public static int numDoors;
    /// <summary>
    /// Step count at which changeStep switches to the ending; start sets it to the caller's list
    /// length, counted before special events are merged in.
    /// </summary>
    public int ending = 1;
    /// <summary>
    /// Distance of the last door that fired and of the next pending event, both maintained by
    /// checkEvents.
    /// </summary>
    public float thisDoorDist = 0;
    public float nextDoorDist = 0;
    private BGPane CloudSkyPosition;

    public LevelEventMonitor() {
        
    }

    /// <summary>
    /// Distance of the next door in the endless sequence; static, and reset to 200000 by start.
    /// </summary>
    private static int nextInfDoor = 200000;
    public void start(List<LevelEvent> list){
        ending = list.Count;
        thisDoorDist = 0;
        numDoors = 0;
        nextInfDoor = 200000;
        // Special events are merged in only when saved progress is past its first launch.
        if (!SaveObject.Get<Progress>().firstLaunch) {
            list.AddRange(Level1.specialLevelEvents);
        }
        if (list != null) {
            // Sorting by time ascending keeps the next due event at the head, which checkEvents
            // relies on.
            list.Sort(compare);
            events = list;
            nextDoorDist = findNextDoor().time;
        }
        helper = GameHelper.instance;
        CloudSkyPosition = GameObject.Find("LevelMover/SkyCloudsCottonCandy").transform.GetComponent<BGPane>();

        // Registered under the "levelUpdate" key; onNextDoor clears that key and onDoorBroken sets
        // it again.
        PuppetMaster.SetUpdate(update, "levelUpdate", GameState.GAMEPLAY);
        
        GameMaster.caller.Listen("nextDoor0", onNextDoor);
        GameMaster.caller.Listen("midDoor", onDoorBroken);
        GameMaster.caller.Listen("exitFloorSimple", changeZone);
        GameMaster.caller.Listen("exitFloorCutscene", changeZone2);
    }

    /// <summary>
    /// Linear scan returning the first door event in queue order, or null when there is none.
    /// </summary>
    private LevelEvent findNextDoor(){
        int len = -1;
        while(++len < events.Count){
            if(events[len].type == "door"){
                return events[len];
            }
        }
        return null;
    }

    /// <summary>
    /// Resumes event checking and pushes every special spawner's next spawn back by 5000.
    /// </summary>
    private void onDoorBroken(){
        PuppetMaster.SetUpdate(update, "levelUpdate", GameState.GAMEPLAY);
        GameHelper.instance.spawnerBasic.RetardSpecials();
    }

    /// <summary>
    /// Passing null under the same key stops checkEvents until the update is registered again.
    /// </summary>
    private void onNextDoor(){
        PuppetMaster.SetUpdate(null, "levelUpdate", GameState.GAMEPLAY);
    }

    private void update(){
        checkEvents(GameHelper.instance.distance);
    }

    /// <summary>
    /// Ascending by time: times 5000 and 2000 give 3000, so 2000 sorts first.
    /// </summary>
    private int compare(LevelEvent x, LevelEvent y){
        return x.time - y.time;
    }
    /// <summary>
    /// Processes every event due within a look-ahead of 3000 plus thirty times generalSpeed, so
    /// objects spawn before they reach the screen. With currentDist 10000 and generalSpeed 100 the
    /// window ends at 16000, so an event at 15500 fires now. Each fired event is removed and the
    /// method recurses until the head falls outside the window or the queue is empty.
    /// </summary>
    internal void checkEvents(float currentDist){
        if (events != null) {
            if (events.Count > 0) {
                LevelEvent le = events[0];
                float dist = currentDist;
                dist += 3000f + helper.generalSpeed * 30;
                if (le.time <= dist) {
                    if (le.type == "door") {
                        execute(le, currentDist);
                        // Read before RemoveAt, so it holds the fired door's time.
                        thisDoorDist = events[0].time;
                        events.RemoveAt(0);
                        checkEvents(currentDist);
                        // Runs after the recursion, so it takes the first event still pending,
                        // whatever its type.
                        if (events.Count > 0) {
                            nextDoorDist = events[0].time;
                        }
                    } else {
                        execute(le, currentDist);
                        events.RemoveAt(0);
                        checkEvents(currentDist);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Endless-mode variant with a shorter look-ahead of 1.2 times generalSpeed; it spawns a door
    /// at nextInfDoor and then schedules the following one.
    /// </summary>
    private void checkEventInfinite(float currentDist) {
        float dist = currentDist;
        dist += helper.generalSpeed * 1.2f;

        if (nextInfDoor <= dist) {
            execute(new LevelEvent(nextInfDoor, "door"), currentDist);
            nextInfDoor = setNextInfDoor(nextInfDoor, numDoors);
        }
    }

    /// <summary>
    /// When the incremented step reaches ending, the game enters its ending state and HideGroup is
    /// called for both hud groups. Otherwise the next step's spawn pack starts 100 units past
    /// distance, and the spawn distance covered since the last reset is broadcast before
    /// spawnDistance is reset, so those two lines cannot swap.
    /// </summary>
    public void changeStep(int step = -1, float distance = 0) {
        GameHelper.instance.currentStep++;
        if (GameHelper.instance.currentStep == ending) {
            GameHelper.instance.isEnding = true;
            UI.HideGroup("hud", false);
            UI.HideGroup("pauseHud", false);
        } else {
            helper.BeginSpawn(GameHelper.instance.currentStep, distance + 100);
            GameMaster.caller.Call("continueSpawn", GameHelper.instance.distance - GameHelper.instance.spawnDistance);
            GameHelper.instance.spawnDistance = GameHelper.instance.distance;

        }
    }

    /// <summary>
    /// enterBoss and changeStep events advance the step, doors spawn only while the main character
    /// lives, and any other type is taken as the name of a reward prefab.
    /// </summary>
    private void execute(LevelEvent evnt, float currentDist) {
        if (evnt.type == "enterBoss" || evnt.type == "changeStep") {
            changeStep(-1, evnt.time);
        } else if (evnt.type == "door") {
            if (!MainChar.instance.isDead) {
                spawnDoor(evnt, currentDist, false);
            }
        } else {
            spawnBonus(evnt, currentDist);
        }
    }

    private void spawnBonus(LevelEvent evnt, float currentDist) {
        GameObject go = Puppet.instantiate("DistanceRewards/" + evnt.type);
        Vector3 pos = new Vector3();
        // X is how far ahead of the current distance the event lies: an event at 15500 checked at
        // 10000 appears at x 5500.
        float distance = (float)evnt.time - currentDist;
        pos.x = distance;
        pos.z = -10;
        go.transform.position = pos;
        // World position is set before parenting, then local y is forced to 0 in the container's
        // space.
        go.transform.parent = helper.levelContainer;
        pos = go.transform.localPosition;
        pos.y = 0;
        go.transform.localPosition = pos;
        go.GetComponent<LevelEventItem>().id = evnt.id;
        go.GetComponent<LevelEventItem>().strength = evnt.strength;
    }

    private void spawnDoor(LevelEvent evnt, float currentDist, bool isConcrete) {
        GameObject go;
        if (isConcrete)
            go = Puppet.instantiate("cageMetal");
        else {
            // Door prefab follows the step, capped at six: step 0 uses Door1 and steps 5 and above
            // use Door6.
            string path = "Doors/Door" + Mathf.Min(GameHelper.instance.currentStep + 1, 6);
            go = Puppet.instantiate(path);
        }
        Vector3 pos = new Vector3();
        float distance = (float)evnt.time - currentDist;
        pos.x = distance;
        pos.z = -10;
        go.transform.position = pos;
        go.transform.parent = helper.levelContainer;
        pos = go.transform.localPosition;
        pos.y = 0;
        go.transform.localPosition = pos;
        Door door = go.GetComponent<Door>();
        // Strength and reward money come from FieldStats, not from the event.
        door.forceToHave = FieldStats.doorStrength;
        door.money = FieldStats.doorMoney;
    }

    private void spawnRocket() {
    }

    public void changeZone() {
    }

    private void changeZone2() {
    }

    /// <summary>
    /// Each gap grows by 5000 per counted door: from 200000 with numDoors 0 the next is 215000,
    /// then 235000 with numDoors 1.
    /// </summary>
    private static int setNextInfDoor(int nextInfDoor, int numDoors) {
        return nextInfDoor += 15000 + (5000 * numDoors);
    }

    /// <summary>
    /// Predicts endless-door distances from the current nextInfDoor, with its own door counter
    /// starting at 0, and includes the first door past p. For p 230000 starting from 200000 it
    /// returns 200000, 215000 and 235000.
    /// </summary>
    internal static float[] simulateDoorsUpTo(int p) {
        List<float> values = new List<float>();
        int willNext = nextInfDoor;
        int prevDoors = 0;
        while(willNext <= p){
            values.Add(willNext);
            willNext = setNextInfDoor(willNext, prevDoors++);
        }
        values.Add(willNext);
        return values.ToArray();
    }

    /// <summary>
    /// Replaces the queue on both the monitor and the current level with one door at 1000000 plus
    /// (riftLevel - 1) times riftLevelMultiplier times 30000; riftLevel 1 puts it at 1000000. Total
    /// distance ends 8000 past that door.
    /// </summary>
    internal void ChangeRift(int riftLevel) {
        BasicLevel bl = GameHelper.instance.currentLevel;
        LevelEventMonitor lem = this;
        List<LevelEvent> list = new List<LevelEvent>();
        list.Add(new LevelEvent(1000000 + (riftLevel - 1) * GameHelper.riftLevelMultiplier * 30000));
        lem.events = bl.events = list;
        FPI.inst.totalDistance = events[0].time + 8000;

        // Sky height 4312 sets the cloud start height to 4112 and the camera limit to 3112.
        MainChar.instance.skyPosY = 4312;
        CloudSkyPosition.initialY = MainChar.instance.skyPosY - 200;

        PuppetMaster.SetUpdate(tmmmp, "tmmmp", GameState.GAMEPLAY);

        Cameraman.inst.maxY = MainChar.instance.skyPosY - 1200;
        // Restores event checking in case a door message had cleared it.
        PuppetMaster.SetUpdate(update, "levelUpdate", GameState.GAMEPLAY);

    }

    private void tmmmp() {
    }
}
