using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The UI root. Every UIItem registers here under its GameObject name, so items, pages and buttons
/// are found by name. It must wake before the items (they join their groups and listen on caller in
/// their Awake), and its child holds the UI camera.
/// </summary>
public class UI : MonoBehaviour
{
    public static UI instance;

    static Caller _caller = new Caller();
    public static Caller caller { get { return _caller; } }

    /// <summary>
    /// The UI camera (the Camera of the tk2dCamera under the root) and the root itself.
    /// </summary>
    public static Camera camera;
    public static GameObject source;

    /// <summary>
    /// The object whose public methods UIButton, UIControlReaction, UIReactionReturn and
    /// UIPageFunction call by name with the item. Set from the inspector field functions.
    /// </summary>
    public static MonoBehaviour FPI;
    public MonoBehaviour functions;

    public static bool usesControllers;
    public static bool ready;

    /// <summary>
    /// Group name to the names of its members (UIGrouped).
    /// </summary>
    public Dictionary<string, List<string>> groups = new Dictionary<string, List<string>>();

    static Dictionary<string, UIItem> items = new Dictionary<string, UIItem>();

    void Awake()
    {
        instance = this;
        source = gameObject;
        camera = GetComponentInChildren<Camera>(true);
        FPI = functions;
    }

    public static void Initialize()
    {
        ready = true;
    }

    public static void AddItem(UIItem item)
    {
        items[item.name] = item;
    }

    public static void RemoveItem(UIItem item)
    {
        UIItem registered;
        if (items.TryGetValue(item.name, out registered) && registered == item)
            items.Remove(item.name);
    }

    /// <summary>
    /// The registered item of that name. An item that has never been active has not woken, so it
    /// is not registered: really also looks for it under the UI root, inactive ones included.
    /// </summary>
    public static UIItem Get(string name, bool really = false)
    {
        UIItem item;
        if (items.TryGetValue(name, out item) && item != null) return item;
        if (!really || instance == null) return null;
        UIItem[] all = instance.GetComponentsInChildren<UIItem>(true);
        int i = all.Length;
        while (i-- > 0)
        {
            if (all[i].name == name) return all[i];
        }
        return null;
    }

    public static T Get<T>(string name, bool really = false) where T : Component
    {
        UIItem item = Get(name, really);
        return item == null ? null : item.GetComponent<T>();
    }

    /// <summary>
    /// A page that is not there (never loaded, or destroyed with its pack when hidden) is loaded
    /// from its pack prefab, the Resources prefab named after the page.
    /// </summary>
    public static UIPage GetPage(string name, bool really = false)
    {
        UIPage page = Get<UIPage>(name, really);
        if (page == null) page = Load(name);
        return page;
    }

    public static UIButton GetButton(string name)
    {
        return Get<UIButton>(name);
    }

    /// <summary>
    /// Loads the page's pack now, hidden, so that its items can be found before it is shown.
    /// </summary>
    public static void PreloadPage(string name)
    {
        GetPage(name);
    }

    static UIPage Load(string name)
    {
        GameObject prefab = Resources.Load(name) as GameObject;
        if (prefab == null || Array.Find(prefab.GetComponentsInChildren<UIPage>(true), p => p.name == name) == null) return null;
        // The pack moves itself under the UI root as it wakes (UIPack.Awake).
        Instantiate(prefab);
        return Get<UIPage>(name, true);
    }

    /// <summary>
    /// Shows every page of the group, without closing the other pages of their groups.
    /// </summary>
    public static void ShowGroup(string group, bool instant = false)
    {
        List<string> names;
        if (!instance.groups.TryGetValue(group, out names)) return;
        foreach (string name in names.ToArray())
        {
            UIPage page = GetPage(name);
            if (page != null) page.ShowGroup(instant);
        }
    }

    public static void HideGroup(string group, bool instant = false, bool noReaction = false)
    {
        List<string> names;
        if (!instance.groups.TryGetValue(group, out names)) return;
        foreach (string name in names.ToArray())
        {
            UIPage page = Get<UIPage>(name);
            if (page != null) page.Hide(instant, noReaction);
        }
    }

    /// <summary>
    /// Puts the tutorial pointer on the target, in front of it, and makes it follow it.
    /// </summary>
    public static void PointTo(string itemName, GameObject pointer)
    {
        PointTo(Get(itemName, true).gameObject, pointer);
    }

    public static void PointTo(GameObject target, GameObject pointer)
    {
        pointer.SetActive(true);
        pointer.transform.parent = target.transform;
        pointer.transform.position = target.transform.position + new Vector3(0f, 0f, -1f);
    }

    static NumberFormatInfo spaced = new NumberFormatInfo { NumberGroupSeparator = " ", NegativeSign = "-" };

    /// <summary>
    /// 1234567 is "1 234 567".
    /// </summary>
    public static string spacify(long number)
    {
        return number.ToString("#,0", spaced);
    }

    /// <summary>
    /// Seconds as minutes and seconds: 125 is "02:05".
    /// </summary>
    public static string Timify(int seconds)
    {
        return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }

    /// <summary>
    /// Seconds as hours, minutes and seconds: 3725 is "1:02:05".
    /// </summary>
    public static string TimifyHours(int seconds)
    {
        return (seconds / 3600) + ":" + Timify(seconds % 3600);
    }

    /// <summary>
    /// Tenths of a second (frames / 6 at 60 frames a second): 30 is "3.0".
    /// </summary>
    public static string TimifyTenths(int tenths)
    {
        return (tenths / 10) + "." + (tenths % 10);
    }
}
