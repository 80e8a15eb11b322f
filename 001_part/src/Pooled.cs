using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A light pool with no scheduler (clouds, ground pieces, tickets, shadows): instances are taken from a
/// stack, activated at a position, and deactivated and put back by Pool. A reused instance keeps the
/// parent it had.
/// </summary>
public class Pooled : MonoBehaviour
{
    [NonSerialized] Stack<GameObject> stack;
    [NonSerialized] bool pooled;

    static Dictionary<string, Stack<GameObject>> stacks = new Dictionary<string, Stack<GameObject>>();
    static Dictionary<GameObject, Stack<GameObject>> prefabStacks = new Dictionary<GameObject, Stack<GameObject>>();

    public static Stack<GameObject> GetStack(string path)
    {
        Stack<GameObject> s;
        if (!stacks.TryGetValue(path, out s)) stacks[path] = s = new Stack<GameObject>();
        return s;
    }

    public static GameObject instantiate(string path, Vector3 pos = default(Vector3), Stack<GameObject> s = null)
    {
        return instantiate(Resources.Load(path) as GameObject, pos, s ?? GetStack(path));
    }

    public static GameObject instantiate(GameObject prefab, Vector3 pos = default(Vector3), Stack<GameObject> s = null)
    {
        if (s == null && !prefabStacks.TryGetValue(prefab, out s)) prefabStacks[prefab] = s = new Stack<GameObject>();
        GameObject go = null;
        // Skips instances destroyed since they were pooled.
        while (go == null && s.Count > 0) go = s.Pop();
        if (go == null) go = (GameObject)Instantiate(prefab, pos, prefab.transform.rotation);
        Pooled p = go.GetComponent<Pooled>();
        if (p == null) p = go.AddComponent<Pooled>();
        p.stack = s;
        p.pooled = false;
        go.transform.position = pos;
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// An object made by Puppet.instantiate goes back through its Puppet.
    /// </summary>
    public void Pool()
    {
        if (stack == null)
        {
            Puppet pup = GetComponent<Puppet>();
            if (pup != null) { pup.Pool(); return; }
        }
        if (pooled) return;
        pooled = true;
        gameObject.SetActive(false);
        if (stack != null) stack.Push(gameObject);
    }
}
