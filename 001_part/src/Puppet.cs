using System;
using System.Collections.Generic;
using Chronos;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Per-GameObject scheduler. Delays, updates, tweens and controls are kept by tag (a tag replaces what
/// runs under it) and run by PuppetMaster in their phase. They are suspended while PuppetMaster.gameState
/// doesn't match activeState (GameState.ALL matches every state; with Multi, activeStates lists them) or
/// while the object is inactive, and they stop for good when the object is pooled or destroyed.
/// The statics pool GameObjects by Resources path.
/// </summary>
public class Puppet : MonoBehaviour
{
    public GameState activeState = GameState.ALL;
    public GameState[] activeStates;
    public int myPlayer;
    public string poolPath;
    // Read by Delay and PuppetLimitedAction: null means they count frames.
    public Timeline time;

    [NonSerialized] bool active;    // the state matches and the object is enabled
    [NonSerialized] bool onStage;   // between OnEnable and OnDisable
    [NonSerialized] bool isPaused;
    [NonSerialized] bool pooled;
    [NonSerialized] bool made;      // by instantiate, which sends OnInstantiate itself
    [NonSerialized] Stack<GameObject> stack;
    [NonSerialized] float tweenTimeScale = 1f;

    readonly List<PuppetAction> actions = new List<PuppetAction>();
    readonly Dictionary<string, Delay> delays = new Dictionary<string, Delay>();
    readonly Dictionary<string, PuppetAction> updates = new Dictionary<string, PuppetAction>();
    readonly Dictionary<string, List<Tweener>> tweens = new Dictionary<string, List<Tweener>>();
    readonly HashSet<string> pausedTweens = new HashSet<string>();
    readonly Dictionary<string, Action> controls = new Dictionary<string, Action>();    // tag -> unregister
    readonly List<KeyValuePair<string, Action>> listens = new List<KeyValuePair<string, Action>>();

    static Dictionary<string, Stack<GameObject>> stacks = new Dictionary<string, Stack<GameObject>>();
    static Dictionary<GameObject, Stack<GameObject>> prefabStacks = new Dictionary<GameObject, Stack<GameObject>>();

    #region unity calls

    void Awake()
    {
        UpdateBehaviours();
        PuppetMaster.caller.Listen("changeGameState", CheckIfActive);
    }

    // An object not made by instantiate (a plain Instantiate, or placed in the scene) hears OnInstantiate here.
    void Start()
    {
        if (!made) gameObject.SendMessage("OnInstantiate", SendMessageOptions.DontRequireReceiver);
    }

    void OnEnable()
    {
        onStage = true;
        CheckIfActive();
    }

    void OnDisable()
    {
        onStage = false;
        CheckIfActive();
    }

    void OnDestroy()
    {
        PuppetMaster.caller.CancelListen("changeGameState", CheckIfActive);
        CancelEverything();
        CancelListens();
    }

    #endregion

    #region scheduling

    //delay event; a tag replaces the pending delay with that tag
    public Delay WaitToDo(Action a, int frames = 0, string tag = null, UpdatePhase phase = UpdatePhase.Update, int priority = 0)
    {
        if (tag != null) CancelWaitToDo(tag);
        Delay d = Delay.Get(this, frames, a, tag, priority, phase);
        if (tag != null) delays[tag] = d;
        Begin(d);
        return d;
    }

    public Delay GetWaitToDo(string tag)
    {
        Delay d;
        return tag != null && delays.TryGetValue(tag, out d) ? d : null;
    }

    //no tag cancels every delay
    public void CancelWaitToDo(string tag = null)
    {
        if (tag == null)
        {
            foreach (PuppetAction pa in Current())
                if (pa is Delay) Kill(pa);
            delays.Clear();
            return;
        }
        Delay d;
        if (delays.TryGetValue(tag, out d))
        {
            delays.Remove(tag);
            Kill(d);
        }
    }

    //called by a delay that has run
    public void RemoveDelay(Delay d)
    {
        actions.Remove(d);
        Delay cur;
        if (d.tag != null && delays.TryGetValue(d.tag, out cur) && cur == d) delays.Remove(d.tag);
    }

    //sets an event that happens every frame; a null action cancels the tag (no tag: every update).
    //Callers name the order both priority: and order: (MainCharStateInfiniteStomp), so both are taken and added.
    public PuppetAction SetUpdate(Action a, string tag = null, UpdatePhase phase = UpdatePhase.Update, int priority = 0, int order = 0)
    {
        if (a == null || tag != null) CancelUpdate(tag);
        if (a == null) return null;
        PuppetAction pa = PuppetAction.Get(a, priority + order, tag, phase);
        if (tag != null) updates[tag] = pa;
        Begin(pa);
        return pa;
    }

    //an event that happens every frame for frames + 1 frames
    public PuppetLimitedAction SetLimitedUpdate(Action a, string tag, int frames, UpdatePhase phase = UpdatePhase.Update, int order = 0)
    {
        if (a == null || tag != null) CancelUpdate(tag);
        if (a == null) return null;
        PuppetLimitedAction pa = PuppetLimitedAction.Get(this, a, order, tag, phase);
        pa.time = frames;
        if (tag != null) updates[tag] = pa;
        Begin(pa);
        return pa;
    }

    //no tag cancels every update
    public void CancelUpdate(string tag = null)
    {
        if (tag == null)
        {
            foreach (PuppetAction pa in Current())
                if (!(pa is Delay)) Kill(pa);
            updates.Clear();
            return;
        }
        PuppetAction cur;
        if (updates.TryGetValue(tag, out cur))
        {
            updates.Remove(tag);
            if (Mine(cur) && cur.tag == tag) Kill(cur);
        }
    }

    //controls too, unless told to keep them
    public void CancelEverything(bool controlsToo = true)
    {
        CancelWaitToDo();
        CancelUpdate();
        foreach (string tag in new List<string>(tweens.Keys)) CancelTween(tag);
        if (controlsToo) foreach (string tag in new List<string>(controls.Keys)) UnRegisterControl(tag);
    }

    //pauses every action and tween of this puppet until Resume
    public void Pause()
    {
        isPaused = true;
        Apply();
    }

    public void Resume()
    {
        isPaused = false;
        Apply();
    }

    /// <summary>
    /// Suspends or resumes everything from the game state, activeState(s) and whether the object is
    /// enabled. Called on "changeGameState".
    /// </summary>
    public void CheckIfActive()
    {
        GameState s = PuppetMaster.gameState;
        bool stateOk = activeState == GameState.ALL || activeState == s
            || (activeState == GameState.Multi && activeStates != null && Array.IndexOf(activeStates, s) >= 0);
        active = onStage && stateOk;
        Apply();
    }

    //caches the Timeline of this object or of its nearest parent
    public void UpdateBehaviours()
    {
        time = GetComponentInParent<Timeline>();
    }

    void Begin(PuppetAction pa)
    {
        if (!actions.Contains(pa)) actions.Add(pa);
        pa.paused = isPaused;
        pa.suspended = !active;
    }

    void Kill(PuppetAction pa)
    {
        actions.Remove(pa);
        Delay d = pa as Delay;
        if (d != null) d.Destroy(true);
        else pa.Destroy();
        // An action outside PuppetMaster's lists is never reached by its loop, so it is pooled here.
        if (!pa.inList) pa.Destroy2();
    }

    // A limited action that ran out goes back to its pool by itself and may be reused by another puppet.
    bool Mine(PuppetAction pa)
    {
        PuppetLimitedAction pl = pa as PuppetLimitedAction;
        return !pa.destroyed && (pl == null || pl.pup == this);
    }

    PuppetAction[] Current()
    {
        actions.RemoveAll(pa => !Mine(pa));
        return actions.ToArray();
    }

    void Apply()
    {
        foreach (PuppetAction pa in Current())
        {
            pa.paused = isPaused;
            pa.suspended = !active;
        }
        // A copy: a tween's OnPlay may tween again.
        foreach (KeyValuePair<string, List<Tweener>> kv in new List<KeyValuePair<string, List<Tweener>>>(tweens))
            ApplyTweens(kv.Key, kv.Value);
    }

    #endregion

    #region tweens

    //tween with a tag (can cancel, stop or pause); a tag kills and replaces the tweens under it
    public Tweener Tween(string tag, Tweener t)
    {
        Tween(tag, new Tweener[] { t });
        return t;
    }

    public void Tween(string tag, params Tweener[] ts)
    {
        tag = tag ?? "";
        List<Tweener> l = new List<Tweener>();
        foreach (Tweener t in ts)
        {
            if (t == null) continue;
            t.timeScale = time != null ? time.timeScale : tweenTimeScale;
            l.Add(t);
        }
        List<Tweener> old;
        if (tweens.TryGetValue(tag, out old))
        {
            foreach (Tweener t in old)
                if (!l.Contains(t)) t.Kill();
        }
        tweens[tag] = l;
        pausedTweens.Remove(tag);
        ApplyTweens(tag, l);
    }

    public void CancelTween(string tag)
    {
        tag = tag ?? "";
        List<Tweener> l;
        if (!tweens.TryGetValue(tag, out l)) return;
        tweens.Remove(tag);
        pausedTweens.Remove(tag);
        foreach (Tweener t in l) t.Kill();
    }

    public void PauseTween(string tag)
    {
        pausedTweens.Add(tag ?? "");
        ApplyTweens(tag ?? "");
    }

    public void UnPauseTween(string tag)
    {
        pausedTweens.Remove(tag ?? "");
        ApplyTweens(tag ?? "");
    }

    //sets the speed of this puppet's tweens (those made later too)
    public void changeTweenTimeScale(float scale)
    {
        tweenTimeScale = scale;
        foreach (List<Tweener> l in tweens.Values)
            foreach (Tweener t in l) t.timeScale = scale;
    }

    void ApplyTweens(string tag)
    {
        List<Tweener> l;
        if (tweens.TryGetValue(tag, out l)) ApplyTweens(tag, l);
    }

    void ApplyTweens(string tag, List<Tweener> l)
    {
        l.RemoveAll(t => !t.IsActive());
        bool play = active && !isPaused && !pausedTweens.Contains(tag);
        foreach (Tweener t in l)
        {
            if (play) t.Play();
            else t.Pause();
        }
    }

    #endregion

    #region events and controls

    //listens on PuppetMaster.gameCaller until cancelled, pooled or destroyed
    public void Listen(string ev, Action a)
    {
        PuppetMaster.gameCaller.Listen(ev, a);
        listens.Add(new KeyValuePair<string, Action>(ev, a));
    }

    public void CancelListen(string ev, Action a)
    {
        PuppetMaster.gameCaller.CancelListen(ev, a);
        int i = listens.FindIndex(kv => kv.Key == ev && kv.Value == a);
        if (i >= 0) listens.RemoveAt(i);
    }

    void CancelListens()
    {
        foreach (KeyValuePair<string, Action> kv in listens) PuppetMaster.gameCaller.CancelListen(kv.Key, kv.Value);
        listens.Clear();
    }

    //a control under a tag replaces the one registered before under it; it doesn't fire while the puppet is suspended or paused
    public void RegisterControl(InputPhase phase, ControllerButton button, Action action, string tag, int n1 = 0, int n2 = 0)
    {
        UnRegisterControl(tag);
        int player = myPlayer;
        Action call = () => { if (active && !isPaused) action(); };
        Inputs.RegisterControl(phase, button, player, call, n1, n2);
        controls[tag ?? ""] = () => Inputs.UnRegisterControl(phase, button, player, call);
    }

    public void RegisterControl(InputPhase phase, KeyCode key, Action action, string tag, int n1 = 0, int n2 = 0)
    {
        UnRegisterControl(tag);
        int player = myPlayer;
        Action call = () => { if (active && !isPaused) action(); };
        Inputs.RegisterControl(phase, key, player, call, n1, n2);
        controls[tag ?? ""] = () => Inputs.UnRegisterControl(phase, key, player, call);
    }

    public void UnRegisterControl(string tag)
    {
        Action unregister;
        if (!controls.TryGetValue(tag ?? "", out unregister)) return;
        controls.Remove(tag ?? "");
        unregister();
    }

    #endregion

    #region pooling

    public static Stack<GameObject> GetStack(string path)
    {
        Stack<GameObject> s;
        if (!stacks.TryGetValue(path, out s)) stacks[path] = s = new Stack<GameObject>();
        return s;
    }

    static Stack<GameObject> GetStack(GameObject prefab)
    {
        Stack<GameObject> s;
        if (!prefabStacks.TryGetValue(prefab, out s)) prefabStacks[prefab] = s = new Stack<GameObject>();
        return s;
    }

    /// <summary>
    /// Takes a pooled instance of the Resources prefab at resPath, or makes one, and activates it at pos.
    /// It then gets OnInstantiate. A reused instance keeps the parent it had.
    /// </summary>
    public static GameObject instantiate(string resPath, Vector3 pos = default(Vector3), Stack<GameObject> pool = null)
    {
        if (pool == null) pool = GetStack(resPath);
        GameObject go = Take(pool);
        if (go == null) go = Make(Resources.Load(resPath) as GameObject, resPath, pool, pos);
        return Wake(go, pos);
    }

    public static GameObject instantiate(string resPath, Stack<GameObject> pool)
    {
        return instantiate(resPath, default(Vector3), pool);
    }

    public static GameObject instantiate(GameObject prefab, Vector3 pos = default(Vector3), Stack<GameObject> pool = null)
    {
        if (pool == null) pool = GetStack(prefab);
        GameObject go = Take(pool);
        if (go == null) go = Make(prefab, null, pool, pos);
        return Wake(go, pos);
    }

    //fills the pool up to count instances (force: adds count more)
    public static void preload(string path, int count = 1, bool force = false)
    {
        Fill(Resources.Load(path) as GameObject, path, GetStack(path), count, force);
    }

    public static void preload(GameObject prefab, int count = 1, bool force = false)
    {
        Fill(prefab, null, GetStack(prefab), count, force);
    }

    static void Fill(GameObject prefab, string path, Stack<GameObject> pool, int count, bool force)
    {
        // Entries destroyed since they were pooled (by a scene load) are dropped, so they are not counted.
        GameObject[] alive = Array.FindAll(pool.ToArray(), g => g != null);
        pool.Clear();
        for (int i = alive.Length - 1; i >= 0; i--) pool.Push(alive[i]);
        int n = force ? count : count - pool.Count;
        while (n-- > 0)
        {
            GameObject go = Make(prefab, path, pool, prefab.transform.position);
            Puppet p = go.GetComponent<Puppet>();
            p.pooled = true;
            go.SetActive(false);
            pool.Push(go);
        }
    }

    // Every instance gets a Puppet, which knows its pool (ParticlePuppet and Pooled hand their Pool to it).
    static GameObject Make(GameObject prefab, string path, Stack<GameObject> pool, Vector3 pos)
    {
        GameObject go = (GameObject)Instantiate(prefab, pos, prefab.transform.rotation);
        Puppet p = go.GetComponent<Puppet>();
        if (p == null) p = go.AddComponent<Puppet>();
        p.poolPath = path;
        p.stack = pool;
        p.made = true;
        return go;
    }

    // Skips instances destroyed since they were pooled (by a scene load, with a parent).
    static GameObject Take(Stack<GameObject> pool)
    {
        while (pool.Count > 0)
        {
            GameObject go = pool.Pop();
            if (go == null) continue;
            Puppet p = go.GetComponent<Puppet>();
            if (p != null && p.pooled) return go;
        }
        return null;
    }

    static GameObject Wake(GameObject go, Vector3 pos)
    {
        Puppet p = go.GetComponent<Puppet>();
        p.pooled = false;
        go.transform.position = pos;
        go.SetActive(true);
        p.CheckIfActive();
        go.SendMessage("OnInstantiate", SendMessageOptions.DontRequireReceiver);
        return go;
    }

    /// <summary>
    /// Sends OnPool, stops everything, deactivates the object and puts it back on its stack.
    /// </summary>
    public void Pool()
    {
        if (pooled) return;
        gameObject.SendMessage("OnPool", SendMessageOptions.DontRequireReceiver);
        CancelEverything();
        CancelListens();
        isPaused = false;
        pooled = true;
        gameObject.SetActive(false);
        if (stack == null && poolPath != null) stack = GetStack(poolPath);
        if (stack != null) stack.Push(gameObject);
    }

    //a page shown by SetActive rather than instantiate (UIPage) is taken out of the pool this way
    public void UnPoolSpecial()
    {
        pooled = false;
        CheckIfActive();
    }

    #endregion
}
