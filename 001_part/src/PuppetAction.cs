/*
 * Pooled per-frame task that runs only while paused, suspended and destroyed are all false. The
 * paused and suspended setters queue it on PuppetMaster when it turns runnable. PuppetMaster calls
 * Exec each tick and drops the task once canExec is false, and Destroy2 returns destroyed tasks to
 * the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//an event that executes until told not to - then it gets destroyed (once)
public class PuppetAction
{
    public float time;
    internal string tag;
    protected bool _paused, _suspended, _destroyed;
    protected int _order;
    protected UpdatePhase _phase;

    protected Action action;
    internal bool canExec;
    protected bool destroyed2;
    public int index;
    public bool inList;
    


    static Stack<PuppetAction> cache = new Stack<PuppetAction>();

    static public PuppetAction Get(Action act, int order, string tag, UpdatePhase phase = UpdatePhase.Update)
    {
        PuppetAction pa;
        if (cache.Count > 0)
            pa = cache.Pop();
        else
        {
            pa = new PuppetAction();
            // index is set only on first allocation; a pooled task keeps its old number.
            pa.index = PuppetMaster.index++;
        }

        pa.tag = tag;
        pa._phase = phase;
        pa.destroyed2 = pa.destroyed = false;
        pa.action = act;
        pa._order = order;
        // Setting suspended before paused leaves canExec false, so a fetched task stays idle until
        // suspended is cleared.
        pa.suspended = true;
        pa.paused = false;
        return pa;
    }

    public bool paused
    {
        get
        {
            return _paused;
        }
        set
        {
            if (value != _paused)
            {
                // Only a change that leaves all three flags false enables the task; any other
                // change disables it.
                if (!_suspended && !value && !_destroyed)
                {
                    // AddTask must run before canExec is set, because AddTask ignores tasks
                    // already marked runnable; inList stops a second queueing while the task is
                    // still in a list.
                    if (!inList) PuppetMaster.instance.AddTask(this);
                    canExec = true;
                }
                else
                {
                    canExec = false;
                }
                _paused = value;
            }
        }
    }

    public bool suspended
    {
        get
        {
            return _suspended;
        }
        set
        {
            if (value != _suspended)
            {
                if (!_paused && !value && !_destroyed)
                {
                    if (!inList) PuppetMaster.instance.AddTask(this);
                    canExec = true;
                }
                else
                {
                    canExec = false;
                }

                _suspended = value;
            }
        }
    }

    public bool destroyed
    {
        get
        {
            return _destroyed;
        }
        set
        {
            if (value != _destroyed)
            {
                if (value)
                {
                    // Clearing destroyed never re-enables the task; only the paused or suspended
                    // setters do.
                    canExec = false;
                }

                _destroyed = value;
            }
        }
    }

    public int order
    {
        get
        {
            return _order;
        }
    }

    public UpdatePhase phase
    {
        get
        {
            return _phase;
        }
    }

    public virtual void Exec()
    {
        if (!canExec) return;
        action();
    }

    public virtual void Destroy()
    {
        destroyed = true;
    }

    internal virtual void Destroy2()
    {
        if (destroyed2) return;

        // destroyed2 makes sure the task enters the pool at most once even if Destroy2 is called
        // again.
        cache.Push(this);
        destroyed2 = true;
    }
}
