/*
 * A mission that needs several named counters to each reach their own goal, as well as base
 * progress reaching the base goal. SetGoal records a trigger and goal pair and builds three
 * handlers for that trigger. Activate subscribes them on MissionMaster2.caller: the bare trigger
 * adds 1, trigger plus "ISUFFIX" adds an amount, and trigger plus "SSUFFIX" sets a value.
 * Deactivate removes those same handlers. Every change runs Verify.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultipleGoalsMission2 : Mission2 {
    List<System.Action> incrementOnes = new List<System.Action>();
    List<System.Action<float>> increments = new List<System.Action<float>>();
    List<System.Action<float>> sets = new List<System.Action<float>>();
    List<string> triggers = new List<string>();
    List<float> goals = new List<float>();

    public MultipleGoalsMission2(string id, string trigger, float goal = 1, int level = 1, string group = "", int tier = 1) : base(id, trigger, goal, level, group, tier)
    {

    }

    /// <summary>
    /// Returns this so goals can be chained after the constructor.
    /// </summary>
    public MultipleGoalsMission2 SetGoal(string trigger, float goal)
    {
        triggers.Add(trigger);
        goals.Add(goal);
        // The closures are kept in lists so Deactivate can pass the identical delegate instances
        // to CancelListen. A newly built lambda would not compare equal to them.
        incrementOnes.Add(delegate() { OnIncrementProgress(trigger, 1); });
        increments.Add(delegate (float x) { OnIncrementProgress(trigger, x); });
        sets.Add(delegate(float x) { OnSetProgress(trigger, x); });

        return this;
    }

    public override void Activate()
    {
        base.Activate();
        int i = increments.Count;
        while (i-- > 0)
        {
            MissionMaster2.caller.Listen(triggers[i],incrementOnes[i]);
            MissionMaster2.caller.Listen(triggers[i] + "ISUFFIX", increments[i]);
            MissionMaster2.caller.Listen(triggers[i] + "SSUFFIX", sets[i]);
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();

        int i = increments.Count;
        while (i-- > 0)
        {
            MissionMaster2.caller.CancelListen(triggers[i], incrementOnes[i]);
            MissionMaster2.caller.CancelListen(triggers[i] + "ISUFFIX", increments[i]);
            MissionMaster2.caller.CancelListen(triggers[i] + "SSUFFIX", sets[i]);
        }
    }

    void OnSetProgress(string trigger, float set)
    {
        this[trigger] = set;
        Verify();
    }

    void OnIncrementProgress(string trigger, float inc)
    {
        this[trigger] += inc;
        Verify();
    }

    /// <summary>
    /// Base progress is checked first. With goals a = 3 and b = 5, counters of 3 and 4 still return
    /// false because b is short.
    /// </summary>
    bool allProgressesCheck(Mission2 miss)
    {
        if (progress < goal)
            return false;
        int i = triggers.Count;
        while (i-- > 0)
        {
            if (this[triggers[i]] < goals[i])
                return false;
        }
        return true;
    }

    /// <summary>
    /// After the base reset, every per-trigger counter is set back to 0.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        int i = triggers.Count;
        while (i-- > 0)
        {
            this[triggers[i]] = 0;
        }
    }

    protected override bool goalReached(Mission2 mission)
    {
        return allProgressesCheck(mission);
    }
}
