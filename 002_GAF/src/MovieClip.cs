/*
 * Wraps a GAFMovieClip in a string-command layer. On Start it subscribes to every frame that
 * carries a dispatch event, then sends each dispatched string to caller and to built-in stop,
 * sound and goto handling. Outside code drives playback through gotoAndStop, Play and Stop.
 */
using GAF.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public partial class MovieClip : MonoBehaviour {
    public GAFMovieClip clip;
    Dictionary<string, Action> callbacks = new Dictionary<string, Action>();
    bool started;

    public Action OnStopFromEvent;
    public bool isAsked;

    public AudioObject lastSound;
    public bool dontDoSounds;

    Caller caller = new Caller();

    /// <summary>
    /// The started flag makes this body run only once. A frame with two dispatch events gets two
    /// subscriptions.
    /// </summary>
    void Start() {
        if (started) return;
        started = true;

        clip = GetComponent<GAFMovieClip>();
        var events = clip.getFrames();
        foreach (var frame in events.Values) {
            for (int i = 0; i < frame.events.Count; i++) {
                var ev = frame.events[i];
                if (ev.type == GAFInternal.Core.GAFBaseEvent.ActionType.DispatchEvent)
                    clip.subscribeToDispatchEvent(Callback, frame.frameNumber);
            }
        }
    }

    public void Listen(string toListen, Action callback) {
        caller.Listen(toListen, callback);
    }

    public void gotoAndStop(string sequence) {
        clip.setSequence(sequence, true);
    }

    public void Stop() {
        clip.pause();
    }
    public void Play() {
        clip.play();
    }

    /// <summary>
    /// Only the first string is used, and it reaches caller before any built-in handling. For
    /// example, "Sound:click" yields the function "sound" and the arg "click"; text after a second
    /// colon is dropped.
    /// </summary>
    void Callback(List<string> arg1, GAFInternal.Core.GAFBaseClip arg2) {
        string s = arg1[0];
        caller.Call(s);
        if (s == "stop") {
            StopClipFromEvent();
        } else if (s.Contains(":")) {
            var split = s.Split(':');
            var function = split[0].ToLower();
            var arg = string.Empty;
            if (split.Length > 1) arg = split[1];
            
            if (function == "sound") {
                playSound(arg);
            }
            else if(function == "gotoandplay") {
                gotoAndPlay(arg);
            }
        }
    }

    void StopClipFromEvent() {
        clip.pause();
        if(OnStopFromEvent != null) OnStopFromEvent();
    }

    
    void playSound(string arg) {
        // When sounds are suppressed, lastSound keeps its previous value.
        if (dontDoSounds) return;
        lastSound = AudioController.Play(arg);
    }
    
    public void DeactivateIfNobodyAsked() {
        if (isAsked) return;
        gameObject.SetActive(false);
    }
}
