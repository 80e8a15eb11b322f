// Stand-in for the Kongregate mobile SDK (global KongregateAPI class): no server here; the API is ready at once,
// keeps what is submitted (see Kongregate.KongregateStats / KongregateAnalytics) and answers the panel calls locally.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Kongregate;

public class KongregateAPI
{
    /// <summary>Start-up settings; the stand-in only holds them.</summary>
    public static class Settings
    {
        public static bool Debug;
        public static int SwrveAppId;
        public static string SwrveApiKey;
        public static string AdjustEnvironment;
        public static string AdjustAppToken;
        public static Dictionary<string, object> AdjustEventTokenMap;
    }

    static KongregateAPI instance;

    GameObject eventListener;
    Action<string, string> eventCallback;

    public KongregateMobile Mobile { get; private set; }
    public KongregateServices Services { get; private set; }
    public KongregateStats Stats { get; private set; }
    public KongregateAnalytics Analytics { get; private set; }
    public KongregateMtx Mtx { get; private set; }

    KongregateAPI()
    {
        Mobile = new KongregateMobile();
        Services = new KongregateServices();
        Stats = new KongregateStats();
        Analytics = new KongregateAnalytics();
        Mtx = new KongregateMtx(this);
    }

    /// <summary>Creates the API once (ids and keys are not checked offline); GetAPI returns null until then.</summary>
    public static KongregateAPI Initialize(long gameId, string apiKey)
    {
        if (instance == null)
        {
            instance = new KongregateAPI();
        }
        return instance;
    }

    public static KongregateAPI GetAPI()
    {
        return instance;
    }

    /// <summary>Nothing has to be fetched offline, so the API is ready as soon as it is initialized.</summary>
    public bool IsReady()
    {
        return true;
    }

    public void OnPause()
    {
    }

    public void OnResume()
    {
    }

    public void SetEventBundleListener(GameObject listener, Action<string, string> callback)
    {
        eventListener = listener;
        eventCallback = callback;
    }

    /// <summary>
    /// Sends an event to the listener on the next frame, as the SDK delivers its events, through a coroutine on
    /// the listener's own behaviour. Dropped when no listener is set or it is gone.
    /// </summary>
    internal void SendEvent(string eventName, string eventJson)
    {
        if (eventListener == null || eventCallback == null)
        {
            return;
        }
        MonoBehaviour host = eventListener.GetComponent<MonoBehaviour>();
        if (host == null)
        {
            return;
        }
        host.StartCoroutine(DeliverEvent(eventCallback, eventName, eventJson));
    }

    static IEnumerator DeliverEvent(Action<string, string> callback, string eventName, string eventJson)
    {
        yield return null;
        callback(eventName, eventJson);
    }
}
