using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Object = UnityEngine.Object;

/// <summary>
/// The player's save. One hidden object, kept across scenes, carries the six save components
/// (Progress, KongStats, Times, Settings, ConfigureStats, MissionSave). Save writes their
/// serialised fields to one file under Application.persistentDataPath; Load reads them back.
/// </summary>
public static class SaveObject
{
    static GameObject holder;
    static string key;
    static Action refreshCallback;
    static readonly JsonSerializer serializer = new JsonSerializer();
    static readonly Type[] types = { typeof(Progress), typeof(KongStats), typeof(Times), typeof(Settings), typeof(ConfigureStats), typeof(MissionSave) };

    /// <summary>
    /// Sets up the save object and its file under the given key. The code calls this twice
    /// (KongregateGameObject.Awake and Master.MandatoryInitialize), so only the first call sets
    /// up and returns true; it sets up again once the object has been destroyed.
    /// The code passes no defaults: a new save takes the values that the components of the `key`
    /// object in Resources carry (its inspector values), or, without one, the fields' own defaults.
    /// </summary>
    public static bool Initialize(string key, object defaults = null)
    {
        if (holder != null)
        {
            return false;
        }
        SaveObject.key = key;
        holder = new GameObject(key);
        holder.hideFlags = HideFlags.HideAndDontSave;
        Object.DontDestroyOnLoad(holder);
        AddComponents();
        return true;
    }

    /// <summary>
    /// The live component; after Load or NewGame it is a new one, so callers fetch it again
    /// (they do on "SaveUpdated").
    /// </summary>
    public static T Get<T>() where T : Component
    {
        return holder.GetComponent<T>();
    }

    /// <summary>
    /// Replaces the components with fresh ones holding the stored values (the defaults where
    /// nothing is stored), then calls the refresh callback.
    /// There is one save. "player" (KongregateGameObject.Awake, at boot) and "" (FPI.Start, and
    /// FPI.TransitTo throwing a quit run away) must both read what Save, which takes no slot,
    /// last wrote; so both names mean that one save and the slot is not used.
    /// </summary>
    public static void Load(string slot)
    {
        RemoveComponents();
        AddComponents();
        string path = FilePath();
        if (File.Exists(path))
        {
            JObject save = JObject.Parse(File.ReadAllText(path));
            foreach (Component component in Components())
            {
                JObject values = save[component.GetType().Name] as JObject;
                if (values != null)
                {
                    Populate(component, values);
                }
            }
        }
        Refresh();
    }

    public static void Save()
    {
        JObject save = new JObject();
        foreach (Component component in Components())
        {
            save[component.GetType().Name] = Values(component);
        }
        File.WriteAllText(FilePath(), save.ToString(Formatting.Indented));
    }

    public static void Refresh()
    {
        if (refreshCallback != null)
        {
            refreshCallback();
        }
    }

    /// <summary>
    /// Puts every component back to its defaults (fresh components), saves, and calls the
    /// refresh callback so the holders of the old components fetch the new ones.
    /// </summary>
    public static void NewGame()
    {
        RemoveComponents();
        AddComponents();
        Save();
        Refresh();
    }

    public static void SetRefreshCallback(Action callback)
    {
        refreshCallback = callback;
    }

    static string FilePath()
    {
        return Path.Combine(Application.persistentDataPath, key + ".json");
    }

    /// <summary>
    /// Fresh components, each holding a copy of the values its twin on the `key` object in
    /// Resources carries (where there is one).
    /// </summary>
    static void AddComponents()
    {
        GameObject inspector = Resources.Load<GameObject>(key);
        foreach (Type type in types)
        {
            Component component = holder.AddComponent(type);
            Component values = inspector == null ? null : inspector.GetComponent(type);
            if (values != null)
            {
                Populate(component, Values(values));
            }
        }
    }

    static void RemoveComponents()
    {
        foreach (Component component in Components())
        {
            Object.DestroyImmediate(component);
        }
    }

    static Component[] Components()
    {
        return Array.ConvertAll(types, type => holder.GetComponent(type));
    }

    static JObject Values(Component component)
    {
        JObject values = new JObject();
        foreach (FieldInfo field in SerialisedFields(component.GetType()))
        {
            object value = field.GetValue(component);
            values[field.Name] = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
        }
        return values;
    }

    /// <summary>
    /// Each stored field replaces the component's value; a field not in the file keeps its
    /// default.
    /// </summary>
    static void Populate(Component component, JObject values)
    {
        foreach (FieldInfo field in SerialisedFields(component.GetType()))
        {
            JToken value;
            if (values.TryGetValue(field.Name, out value))
            {
                field.SetValue(component, value.ToObject(field.FieldType, serializer));
            }
        }
    }

    /// <summary>
    /// The fields Unity serialises on a MonoBehaviour: public or [SerializeField], not static,
    /// readonly or [NonSerialized].
    /// </summary>
    static IEnumerable<FieldInfo> SerialisedFields(Type type)
    {
        for (; type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false))
                {
                    yield return field;
                }
            }
        }
    }
}
