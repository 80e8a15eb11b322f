/*
 * Wraps Puppet's preload and instantiate so that, with HDMode on, an HD prefab named after the
 * last path segment plus "_HD" is used when PABM returns it, and the plain path is used otherwise.
 * With HDMode off, calls go straight to the path-based Puppet overloads. PABM.GetAsset starts a
 * fetch and returns null for an asset not yet cached, so early calls fall back to the standard
 * version.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PuppetMaybeHD
{
    public static bool HDMode = false;
    public static void preload(string poolPath)
    {
        if (!HDMode)
        {
            Puppet.preload(poolPath);
            return;
        }
        var go = GetHDVersion(poolPath);
        if (go != null)
        {
            Puppet.preload(go);
        }
        else
        {
            Puppet.preload(poolPath);
        }
    }
    public static void preload(string name, int number, bool forcePreload = false)
    {
        if (!HDMode)
        {
            Puppet.preload(name, number, forcePreload);
            return;
        }
        var go = GetHDVersion(name);
        if (go != null)
        {
            Puppet.preload(go, number, forcePreload);
        }
        else
        {
            Puppet.preload(name, number, forcePreload);
        }
    }

    /// <summary>
    /// isHD tells the caller whether the HD prefab was the one instantiated.
    /// </summary>
    public static GameObject instantiate(string poolPath, Vector3 pos, out bool isHD, Stack<GameObject> items = null)
    {
        if (!HDMode)
        {
            isHD = false;
            return Puppet.instantiate(poolPath, pos, items);
        }
        var go = GetHDVersion(poolPath);
        if (go != null)
        {
            var obj = Puppet.instantiate(go, pos, items);
            isHD = true;
            return obj;
        }
        isHD = false;
        return Puppet.instantiate(poolPath, pos, items);
    }

    public static GameObject instantiate(string poolPath, Vector3 pos, Stack<GameObject> items = null)
    {
        if (!HDMode)
        {
            return Puppet.instantiate(poolPath, pos, items);
        }
        var go = GetHDVersion(poolPath);
        if (go != null)
        {
            var obj = Puppet.instantiate(go, pos, items);
            return obj;
        }
        return Puppet.instantiate(poolPath, pos, items);
    }

    static GameObject GetHDVersion(string poolPath)
    {
        // "Backgrounds/Environment12" gives "Environment12", then "Environment12_HD"; with no
        // slash, LastIndexOf gives -1 and the whole string is kept.
        var entry = poolPath.Substring(poolPath.LastIndexOf('/') + 1);
        var name = (entry + "_HD");
        return (PABM.GetAsset(name));
    }

    /// <summary>
    /// There is no HDMode check here, but PABM.GetAsset returns null when HDMode is off, so
    /// Resources.Load is used.
    /// </summary>
    public static GameObject Load(string name)
    {
        var go = GetHDVersion(name);
        if (go != null)
        {
            return go;
        }
        return Resources.Load(name) as GameObject;
    }

}
