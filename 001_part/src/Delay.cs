/*
 * Pooled one-shot timer tied to a Puppet: Get fills an old or new Delay, Exec counts down and
 * fires once, and Destroy2 detaches it from the puppet and returns it to the pool.
 */
using System;
using System.Collections.Generic;


public class Delay : PuppetAction
{
    private Puppet pup;

    public Delay() { }
    static Stack<Delay> cache = new Stack<Delay>();

    static public Delay Get(Puppet pup, int time, Action act, string tag, int order = 0,
        UpdatePhase phase = UpdatePhase.Update, Delay orig = null)
    {
        Delay pa = orig;
        if (pa == null)
        {
            if (cache.Count > 0)
                pa = cache.Pop();
            else
                pa = new Delay();
        }

        pa.tag = tag;
        pa._order = order;
        pa._phase = phase;
        pa.destroyed2 = pa.destroyed = false;
        pa.action = act;
        pa.time = time;
        // A new or pooled Delay starts suspended and is not queued until suspended is cleared; a
        // passed-in orig keeps its suspended state.
        if (orig == null)
            pa.suspended = true;
        pa.paused = pa.destroyed = false;
        pa.pup = pup;
        return pa;
    }

    public void Destroy(bool massDestroy)
    {
        Destroy();
        // With pup cleared, the later Destroy2 skips pup.RemoveDelay.
        pup = null;
    }

    public override void Destroy()
    {
        destroyed = true;
    }

    public override void Exec()
    {
        if (!canExec) return;

        if (pup.time != null)
        {
            time -= pup.time.timeScale;
        }
        else
        {
            time--;
        }
        // Example without a time scale: time 2 goes 1, 0, -1, so the action runs on the third
        // Exec.
        if (time < 0) { action(); Destroy(); }
    }

    internal override void Destroy2()
    {
        if (destroyed2) return;
        destroyed2 = true;

        if (pup != null)
        {
            pup.RemoveDelay(this);
            pup = null;
        }

        

        cache.Push(this);
    }
}
