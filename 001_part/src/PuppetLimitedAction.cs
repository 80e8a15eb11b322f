/*
 * Pooled task that runs its action on every Exec and counts time down by the puppet's time scale,
 * or by one, destroying itself once time drops below zero; it keeps a pool separate from
 * PuppetAction's.
 */
using System;
using System.Collections.Generic;

//an event that executes until its time runs out - then it gets destroyed (once)
public class PuppetLimitedAction : PuppetAction
{
    public Puppet pup;
    public PuppetLimitedAction() { }

    static Stack<PuppetLimitedAction> cache = new Stack<PuppetLimitedAction>();

    static public PuppetLimitedAction Get(Puppet pup, Action act, int order, string tag, UpdatePhase phase = UpdatePhase.Update)
    {
        PuppetLimitedAction pa;

        if (cache.Count > 0)
            pa = cache.Pop();
        else
        {
            pa = new PuppetLimitedAction();
            pa.index = PuppetMaster.index++;
        }
        pa.pup = pup;
        pa.tag = tag;
        pa.destroyed = pa.destroyed2 = false;
        pa.action = act;
        pa._order = order;
        pa._phase = phase;
        pa.suspended = true;
        pa.paused = false;
        return pa;
    }

    public override void Exec()
    {
        if (!canExec) return;

        action();

        if (pup.time != null)
            time -= pup.time.timeScale;
        else
            time--;

        // The action runs before the check, so a time of 1 without a time scale runs it twice:
        // time becomes 0, then -1.
        if (time < 0) { Destroy(); }
    }

    internal override void Destroy2()
    {
        if (destroyed2) return;
        destroyed2 = true;

        cache.Push(this);
    }
}
