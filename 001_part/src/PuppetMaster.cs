/*
 * Central scheduler and registry: one persistent MonoBehaviour runs PuppetAction tasks in Update,
 * FixedUpdate and LateUpdate, each from its own list kept ascending by order. The static API
 * routes waits, updates and tweens to Puppet components made on demand, one per GameState or per
 * name, as children of this object. CycleGameplay clears the play puppets, destroys non-persistent
 * ones and broadcasts endGameplay.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

//master control
public class PuppetMaster : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; GetStaticPuppet and SetStaticPuppet parent new puppets under it, so they need
    /// Awake to have run first.
    /// </summary>
    static internal PuppetMaster instance;
    
    static Caller _caller = new Caller();
    public static Caller caller { get { return _caller; } }
    static Caller _gameCaller = new Caller();
    public static Caller gameCaller { get { return _gameCaller; } }

    static GameState _gameState = GameState.Play;

    List<PuppetAction> tasks = new List<PuppetAction>();        //sort by priority
    List<PuppetAction> tasksFix = new List<PuppetAction>();     //sort by priority
    List<PuppetAction> tasksLate = new List<PuppetAction>();    //sort by priority

    /// <summary>
    /// Holds tasks queued while their own phase is running, so the list being walked is not
    /// shifted; AddTasks merges them after the loop.
    /// </summary>
    List<PuppetAction> addedTasks = new List<PuppetAction>();   //sort by priority - add after update loop
    List<PuppetAction> addedAddedTasks = new List<PuppetAction>();

    UpdatePhase updatePhase = UpdatePhase.None;

    /// <summary>
    /// Counter for PuppetAction.index, bumped only when a new task object is created, not when one
    /// comes from a pool.
    /// </summary>
    public static int index = 0;

    static Dictionary<GameState, Puppet> staticPuppets = new Dictionary<GameState, Puppet>();
    static Dictionary<string, Puppet> staticPuppetsString = new Dictionary<string, Puppet>();

    /// <summary>
    /// Puppets destroyed at the next CycleGameplay; SetPersistCycles and SetStaticPuppet add or
    /// remove them.
    /// </summary>
    static List<Puppet> deleteThese = new List<Puppet>();

    public static void CancelWaitToDo(string tag, GameState activeState = GameState.Play)
    {
        Puppet pup = GetStaticPuppet(activeState);
        pup.CancelWaitToDo(tag);
    }

    //delay event
    public static void WaitToDo(Action action, int time = 0, string tag = null, GameState activeState = GameState.Play, int priority = 0,
        UpdatePhase phase = UpdatePhase.Update)
    {
        Puppet pup = GetStaticPuppet(activeState);
        pup.WaitToDo(action, time, tag, phase, priority);
    }

    //the same with the phase 4th, as Puppet.WaitToDo takes it (FPI)
    public static void WaitToDo(Action action, int time, string tag, UpdatePhase phase, int priority = 0)
    {
        WaitToDo(action, time, tag, GameState.Play, priority, phase);
    }

    //sets an event that happens every frame
    public static void SetUpdate(Action action, string tag, GameState activeState = GameState.Play, int priority = 0, UpdatePhase phase = UpdatePhase.Update)
    {
        Puppet pup = GetStaticPuppet(activeState);
        pup.SetUpdate(action, tag, phase, priority);
    }

    //tween with a tag (can cancel, stop or pause)
    public static Tweener Tween(string tag, Tweener tween, GameState activeState = GameState.Play)
    {
        Puppet pup = GetStaticPuppet(activeState);
        pup.Tween(tag, tween);
        return tween;
    }

    //tween in a group that shares a tag
    public static void TweenGroup(string tag, GameState activeState = GameState.Play, params Tweener[] tweens)
    {
        Puppet pup = GetStaticPuppet(activeState);
        pup.Tween(tag, tweens);
    }

    //cancel a tagged tween
    public static void CancelTween(string tag, GameState activeState = GameState.Play)
    {
        Puppet pup = GetStaticPuppet(activeState);
        pup.CancelTween(tag);
    }

    //pause a tagged tween
    public static void PauseTween(string tag, GameState activeState = GameState.Play)
    {
        Puppet pup = GetStaticPuppet(activeState);
        pup.PauseTween(tag);
    }

    //unpause a tagged tween
    public static void UnPauseTween(string tag, GameState activeState = GameState.Play)
    {
        Puppet pup = GetStaticPuppet(activeState);
        pup.UnPauseTween(tag);
    }

    public static Puppet GetStaticPuppet(GameState activeState = GameState.Play)
	{
        Puppet pup;
        // The pup == null test also catches puppets Unity has destroyed, such as those removed by
        // CycleGameplay, so a fresh one is built in their place.
        if (!staticPuppets.TryGetValue(activeState, out pup) || pup == null)
        {
            GameObject go = new GameObject(activeState + " static puppet");
            staticPuppets[activeState] = pup = go.AddComponent<Puppet>();
            go.transform.parent = instance.transform;

            pup.activeState = activeState;
            pup.CheckIfActive();
        }
        return pup;
	}

    public static void SetPersistCycles(GameState activeState, bool persistCycles)
    {
        if (persistCycles == false)
        {
            Puppet pup;
            if (staticPuppets.TryGetValue(activeState, out pup) && pup != null)
            {
                if (!deleteThese.Contains(pup))
                    deleteThese.Add(pup);
            }
        }
        else
        {
            Puppet pup;
            if (staticPuppets.TryGetValue(activeState, out pup) && pup != null)
            {
                if (deleteThese.Contains(pup))
                    deleteThese.Remove(pup);
            }
        }
    }

    public static Puppet GetStaticPuppet(string name) 
	{
        Puppet pup = null;
        // The dictionary indexer throws KeyNotFoundException when the name was never set with
        // SetStaticPuppet.
        pup = staticPuppetsString[name];
        return pup;
    }


    public static Puppet SetStaticPuppet(string name, bool persistCycles, params GameState[] states)
    {
        Puppet pup = null;
        if (!staticPuppetsString.TryGetValue(name, out pup) || pup == null)
        {
            // With no states and no existing puppet, nothing is created and null is returned.
            if (states.Length == 0) { Debug.LogError("No state set"); return null; }
            

            GameObject go = new GameObject(name + " static puppet");
            go.transform.parent = instance.transform;
            staticPuppetsString[name] = pup = go.AddComponent<Puppet>();

            // Any non-empty list makes a Multi puppet holding the whole array, so even one state
            // gives Multi.
            if (states.Length > 0)
            {
                pup.activeState = GameState.Multi;
                pup.activeStates = states;
            }
            else
            {
                pup.activeState = states[0];
            }
            pup.CheckIfActive();
        }

        // Persistence is applied on every call, so calling again for an existing name can switch
        // it; its states are not changed.
        if (persistCycles == false)
        {
            if (!deleteThese.Contains(pup))
                deleteThese.Add(pup);
        }
        else
        {
            if (deleteThese.Contains(pup))
                deleteThese.Remove(pup);
        }

        return pup;
    }




    public static GameState gameState
    {
        get
        {
            return _gameState;
        }
        set
        {
            if (_gameState != value)
            {
                _gameState = value;
                caller.Call("changeGameState");
            }
        }
    }

    #region unity calls

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        updatePhase = UpdatePhase.Update;
        updateComplete(tasks);
    }

    private void FixedUpdate()
    {
        updatePhase = UpdatePhase.Fixed;
        updateComplete(tasksFix);
    }

    private void LateUpdate()
    {
        updatePhase = UpdatePhase.Late;
        updateComplete(tasksLate);
    }

    #endregion

    private void updateComplete(List<PuppetAction> updates)
    {
        // Deferred tasks merge only after the loop, and updatePhase is reset last so later AddTask
        // calls insert directly.
        update(updates);
        AddTasks(addedTasks);
        updatePhase = UpdatePhase.None;
    }

    private void update(List<PuppetAction> updates)
    {
        // Walks from the end so RemoveAt does not shift the entries still to be visited; tasks
        // added during the walk go to addedTasks instead.
        int count = updates.Count;
        while (count-- > 0)
        {
            PuppetAction pa = updates[count];
            pa.Exec();
            // A task that is paused, suspended or destroyed, possibly by its own Exec, leaves the
            // list; only destroyed ones are pooled, and clearing inList lets the setters queue the
            // others again.
            if (!pa.canExec)
            {
                if (pa.destroyed)
                    pa.Destroy2();
                updates.RemoveAt(count);
                pa.inList = false;
            }
        }
    }

    //add action to the task list, sorted by order
    internal void AddTask(PuppetAction task)
    {
        List<PuppetAction> l = null;
        if (task.canExec) return;

        //parse by phase - where it should be added
        if (task.phase != updatePhase)
        {
            switch (task.phase)
            {
                case UpdatePhase.Update: l = tasks; break;
                case UpdatePhase.Fixed: l = tasksFix; break;
                case UpdatePhase.Late: l = tasksLate; break;
            }
        }
        else
        {
            l = addedTasks;
        }

        task.inList = true;
        int i = GetTaskIndex(l, task);

        l.Insert(i, task);
    }

    /// <summary>
    /// Finds the slot that keeps the list ascending by order, stepping by a tenth of the count and
    /// dividing the step by ten each pass down to one. Example: orders [1,3,5] and order 4 step by
    /// one, stop at 5, back to index 1 and return 2, giving [1,3,4,5]; an equal order returns that
    /// task's index.
    /// </summary>
    private int GetTaskIndex(List<PuppetAction> tasks, PuppetAction task, int startingInt = -1)
    {
        int o = task.order;
        int count = tasks.Count;

        int ii = Mathf.Max(10, count);
        int i = startingInt;

        while (ii > 1)
        {
            ii /= 10;
            if (ii < 1) ii = 1;
            while (i < count - ii)
            {
                i += ii;
                if (tasks[i].order >= o)
                {
                    if (tasks[i].order == o)
                        return i;
                    i -= ii;
                    break;
                }
            }
        }
        // i is the last index whose order was lower, or -1, so one past it is the slot; the cap
        // keeps it within the list.
        if (++i > count) i = count;
        return i;
    }

    private void AddTasks(List<PuppetAction> tasksO)
    {
        List<PuppetAction> l = null;

        switch (updatePhase)
        {
            case UpdatePhase.Update: l = tasks; break;
            case UpdatePhase.Fixed: l = tasksFix; break;
            case UpdatePhase.Late: l = tasksLate; break;
        }

        // ii carries the previous insert index into the next search, which relies on tasksO being
        // in ascending order as AddTask keeps it.
        int i = -1, ii = -1, iii = tasksO.Count;
        while (++i < iii)
        {
            PuppetAction pa = tasksO[i];
            
            if (pa.canExec)
            {
                ii = GetTaskIndex(l, pa, ii);
                l.Insert(ii, pa);
            }
            else
            {
                // Out of every list, so resuming it queues it again.
                pa.inList = false;
                if (pa.destroyed) pa.Destroy2();
            }
        }
        tasksO.Clear();
    }

    public static void Clear(GameState state)
    {
        Puppet pup = GetStaticPuppet(state);
        // A static puppet keeps its controls across cycles: FPI registers the back key on it once, at Awake.
        pup.CancelEverything(false);
    }

    public static void CycleGameplay()
    {
        Clear(GameState.Play);
        Clear(GameState.PlayAlternative);
        int i = deleteThese.Count;
        // Object.Destroy is deferred to the end of the frame; the dictionary entries stay and are
        // rebuilt when GetStaticPuppet or SetStaticPuppet next finds them null.
        while (i-- > 0)
        {
            GameObject.Destroy(deleteThese[i].gameObject);
        }
        deleteThese.Clear();

        if (gameCaller != null)
        {
            // gameCaller listeners hear endGameplay before it is destroyed, and caller's listeners
            // hear it last.
            gameCaller.Call("endGameplay");
            gameCaller.Destroy();
        }
        caller.Call("endGameplay");
    }
    
}
