/*
 * A mission with a countdown. The start trigger clears any failure, sets currentTime to timeLimit
 * and activates the mission. Each update measures wall-clock time since the previous update and
 * ignores gaps over 2 seconds, though lastTime still moves forward. When the trigger is "time",
 * goal equals the limit and progress accumulates elapsed seconds. Otherwise the countdown fails
 * the mission when it reaches zero.
 */
using UnityEngine;
using System;

public class TimedMission2 : Mission2 {
    DateTime lastTime;
    public float timeLimit;
    public float currentTime;
    bool goalIsReachTime = false;

    public TimedMission2(string id, string trigger, string startTrigger, float timeLimitInSeconds, float goal = 1, int level = 1, string group = "", int tier = 1) : base(id, trigger, goal, level, group, tier)
    {
        hasCustomActivate = true;
        type = "timed";
        timeLimit = timeLimitInSeconds;
        SetCustomTriggerBase(startTrigger, Start);
        goalIsReachTime = trigger == "time";
        if (goalIsReachTime)
        {
            this.goal = timeLimitInSeconds;
            AddUpdate(UpdateTimeReach);
        }
        else
            AddUpdate(UpdateTime);
    }

    void UpdateTimeReach(Mission2 obj)
    {
        // On the first update lastTime is still DateTime.MinValue, so the huge gap is skipped and
        // only timing starts.
        float num = (float)(DateTime.Now - lastTime).TotalSeconds;

        lastTime = System.DateTime.Now;
        if (num > 2)
            return;


        progress += num;
        currentTime -= num;
    }

    void Start(Mission2 obj)
    {
        UnfailMission(this);
        currentTime = timeLimit;
        Activate();
    }

    /// <summary>
    /// With a limit of 30 and updates every 0.5 seconds, currentTime reaches 0 on the 60th update
    /// and the mission fails.
    /// </summary>
    void UpdateTime(Mission2 miss)
    {
        float num = (float)(DateTime.Now - lastTime).TotalSeconds;

        lastTime = System.DateTime.Now;
        if (num > 2)
            return;

        currentTime -= num;
        caller.Call("UpdateProgress");
        if (currentTime <= 0)
        {
            FailMission(this);
        }
    }

    public override void Reset()
    {
        // currentTime is restored before the base reset runs.
        currentTime = timeLimit;
        base.Reset();
    }
}
