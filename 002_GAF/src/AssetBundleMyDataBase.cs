/*
 * Asset holding the asset-to-bundle name lookup and per-bundle version numbers that PABM loads
 * from Resources.
 */
using System;
using UnityEngine;

[Serializable]
public class AssetBundleMyDataBase : ScriptableObject
{
    public DictionaryStringString lookup;
    public DictionaryStringInt versions;
}

[Serializable]
public class DictionaryStringString : SerializedDictionary<string, string>{}
[Serializable]
public class DictionaryStringInt : SerializedDictionary<string, int>{}
