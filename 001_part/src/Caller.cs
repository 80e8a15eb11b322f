using System;
using System.Collections.Generic;

/// <summary>
/// Event bus keyed by name. Listeners of Call are Actions, listeners of Echo are Funcs whose answers
/// are collected. A listener that is already registered for an event is not added twice.
/// </summary>
public class Caller
{
    Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();
    Dictionary<string, List<Delegate>> echoes = new Dictionary<string, List<Delegate>>();

    public void Call(string ev)
    {
        foreach (Delegate d in Snapshot(listeners, ev))
        {
            Action a = d as Action;
            if (a != null && StillThere(listeners, ev, d)) a();
        }
    }

    public void Call<T>(string ev, T arg)
    {
        foreach (Delegate d in Snapshot(listeners, ev))
        {
            Action<T> a = d as Action<T>;
            if (a != null && StillThere(listeners, ev, d)) a(arg);
        }
    }

    public void Listen(string ev, Action a) { Add(listeners, ev, a); }
    public void Listen<T>(string ev, Action<T> a) { Add(listeners, ev, a); }
    public void CancelListen(string ev, Action a) { Remove(listeners, ev, a); }
    public void CancelListen<T>(string ev, Action<T> a) { Remove(listeners, ev, a); }

    public void ListenEcho(string ev, Func<bool> f) { Add(echoes, ev, f); }
    public void ListenEcho<T>(string ev, Func<T> f) { Add(echoes, ev, f); }
    public void CancelListenEcho(string ev, Func<bool> f) { Remove(echoes, ev, f); }
    public void CancelListenEcho<T>(string ev, Func<T> f) { Remove(echoes, ev, f); }

    /// <summary>
    /// Asks every listener; true if any of them answers true.
    /// </summary>
    public bool Echo(string ev)
    {
        bool any = false;
        foreach (bool b in Echo<bool>(ev))
            any |= b;
        return any;
    }

    /// <summary>
    /// Every listener's answer, in the order they started listening; a null answer is no answer.
    /// </summary>
    public T[] Echo<T>(string ev)
    {
        List<T> answers = new List<T>();
        foreach (Delegate d in Snapshot(echoes, ev))
        {
            Func<T> f = d as Func<T>;
            if (f == null || !StillThere(echoes, ev, d)) continue;
            T answer = f();
            if (answer != null) answers.Add(answer);
        }
        return answers.ToArray();
    }

    /// <summary>
    /// Drops every listener.
    /// </summary>
    public void Destroy()
    {
        // The lists are emptied too, so a call in progress skips the listeners it has not reached.
        foreach (List<Delegate> l in listeners.Values) l.Clear();
        foreach (List<Delegate> l in echoes.Values) l.Clear();
        listeners.Clear();
        echoes.Clear();
    }

    static void Add(Dictionary<string, List<Delegate>> dict, string ev, Delegate d)
    {
        if (d == null) return;
        List<Delegate> l;
        if (!dict.TryGetValue(ev, out l))
            dict[ev] = l = new List<Delegate>();
        if (!l.Contains(d)) l.Add(d);
    }

    static void Remove(Dictionary<string, List<Delegate>> dict, string ev, Delegate d)
    {
        List<Delegate> l;
        if (d != null && dict.TryGetValue(ev, out l)) l.Remove(d);
    }

    // Listeners are called from a copy, so listening or cancelling during a call doesn't break the loop.
    static Delegate[] Snapshot(Dictionary<string, List<Delegate>> dict, string ev)
    {
        List<Delegate> l;
        if (ev == null || !dict.TryGetValue(ev, out l) || l.Count == 0) return new Delegate[0];
        return l.ToArray();
    }

    // A listener cancelled by an earlier one in the same call is not called.
    static bool StillThere(Dictionary<string, List<Delegate>> dict, string ev, Delegate d)
    {
        List<Delegate> l;
        return dict.TryGetValue(ev, out l) && l.Contains(d);
    }
}
