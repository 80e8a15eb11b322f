// Stand-in for the GAF Unity player (GAFInternal.Core): the movie clip the project's GAFMovieClip and
// GAFBakedMovieClip derive from. Nothing is drawn: the clip plays named sequences of its animation frame by frame at
// targetFPS (advanced by OnUpdate, which Update feeds with Time.deltaTime) and raises the dispatch events of each
// frame it reaches to the callbacks subscribed for that frame. A sequence the animation lacks (missing art) is a
// blank placeholder of 10 frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using GAFInternal.Assets;
using GAFInternal.Data;

namespace GAFInternal.Core
{
    public enum GAFWrapMode
    {
        Once,
        Loop,
    }

    /// <summary>
    /// An event on a frame; a dispatch event carries its strings in parameters.
    /// </summary>
    [Serializable]
    public class GAFBaseEvent
    {
        public enum ActionType
        {
            DispatchEvent,
        }

        public ActionType type = ActionType.DispatchEvent;
        public List<string> parameters = new List<string>();
    }

    /// <summary>
    /// Settings of a clip. targetFPS is the playback speed in frames per second; a clip set to playAutomatically
    /// starts playing its default sequence by itself once placed in the scene.
    /// </summary>
    [Serializable]
    public class GAFMovieClipSettings
    {
        public bool cacheStates;
        public float pixelsPerUnit = 100f;
        public float scale = 1f;
        public Vector2 pivotOffset = Vector2.zero;
        public uint targetFPS = 30;
        public bool playAutomatically;
    }

    /// <summary>
    /// Colour of a GAF display object: its multiplier (Key) and offset (Value).
    /// </summary>
    public class GAFTransform : MonoBehaviour
    {
        public KeyValuePair<Color, Vector4> localColorData = new KeyValuePair<Color, Vector4>(Color.white, Vector4.zero);
    }

    public abstract class GAFBaseClip : MonoBehaviour
    {
    }

    public abstract class GAFMovieClipInternal<TObjectsManager> : GAFBaseClip where TObjectsManager : MonoBehaviour
    {
        // Length of a sequence the animation lacks.
        const uint PlaceholderLength = 10;

        public GAFAnimationAssetInternal asset;

        [SerializeField]
        private GAFMovieClipSettings m_Settings = new GAFMovieClipSettings();

        private GAFWrapMode wrapMode = GAFWrapMode.Loop;
        [NonSerialized]
        private GAFSequenceData sequence;
        [NonSerialized]
        private uint currentFrame;
        [NonSerialized]
        private bool playing;
        [NonSerialized]
        private float elapsed;
        [NonSerialized]
        private Dictionary<string, GAFSequenceData> placeholders;
        [NonSerialized]
        private Dictionary<uint, List<Action<List<string>, GAFBaseClip>>> dispatchSubscribers;

        public GAFMovieClipSettings settings
        {
            get { return m_Settings; }
        }

        /// <summary>
        /// The timeline's frames by number; frames without events may be missing.
        /// </summary>
        public Dictionary<uint, GAFFrameData> getFrames()
        {
            Dictionary<uint, GAFFrameData> result = new Dictionary<uint, GAFFrameData>();
            if (asset != null)
            {
                foreach (GAFFrameData frame in asset.frames)
                {
                    result[frame.frameNumber] = frame;
                }
            }
            return result;
        }

        /// <summary>
        /// Calls callback with a dispatch event's strings each time the clip reaches that frame.
        /// </summary>
        public void subscribeToDispatchEvent(Action<List<string>, GAFBaseClip> callback, uint frameNumber)
        {
            if (dispatchSubscribers == null)
            {
                dispatchSubscribers = new Dictionary<uint, List<Action<List<string>, GAFBaseClip>>>();
            }
            List<Action<List<string>, GAFBaseClip>> list;
            if (!dispatchSubscribers.TryGetValue(frameNumber, out list))
            {
                list = new List<Action<List<string>, GAFBaseClip>>();
                dispatchSubscribers[frameNumber] = list;
            }
            if (!list.Contains(callback))
            {
                list.Add(callback);
            }
        }

        /// <summary>
        /// Whether the clip starts the sequence over (Loop) or stops on its last frame (Once) when it ends.
        /// </summary>
        public void setAnimationWrapMode(GAFWrapMode mode)
        {
            wrapMode = mode;
        }

        /// <summary>
        /// Goes to the first frame of the named sequence, playing from there when playImmediately is set.
        /// </summary>
        public void setSequence(string sequenceName, bool playImmediately)
        {
            sequence = FindSequence(sequenceName);
            playing = playImmediately;
            GotoFrame(sequence.startFrame);
        }

        public void play()
        {
            playing = true;
        }

        public void pause()
        {
            playing = false;
        }

        /// <summary>
        /// Stops and goes back to the first frame of the current sequence.
        /// </summary>
        public void stop()
        {
            playing = false;
            elapsed = 0f;
            if (sequence != null)
            {
                currentFrame = sequence.startFrame;
            }
        }

        /// <summary>
        /// Advances the clip by deltaTime seconds: one frame per 1 / targetFPS seconds while it plays.
        /// </summary>
        public void OnUpdate(float deltaTime)
        {
            if (!playing)
            {
                return;
            }
            if (sequence == null)
            {
                sequence = FindSequence("Default");
                currentFrame = sequence.startFrame;
            }
            float frameTime = 1f / Math.Max(1u, settings.targetFPS);
            elapsed += deltaTime;
            while (playing && elapsed >= frameTime)
            {
                elapsed -= frameTime;
                if (currentFrame < sequence.endFrame)
                {
                    GotoFrame(currentFrame + 1);
                }
                else if (wrapMode == GAFWrapMode.Loop)
                {
                    GotoFrame(sequence.startFrame);
                }
                else
                {
                    playing = false;
                }
            }
            if (!playing)
            {
                // Time left over when the clip stopped is not played on resume.
                elapsed = 0f;
            }
        }

        void Start()
        {
            if (settings.playAutomatically)
            {
                play();
            }
        }

        void Update()
        {
            OnUpdate(Time.deltaTime);
        }

        /// <summary>
        /// Sets one display object's state for the frame shown; the project's clips override it to cache corners.
        /// No display objects are built headless, so the stand-in never calls it.
        /// </summary>
        protected virtual void setState(ref GAFObjectStateData _State, Dictionary<uint, GAFInternal.Objects.IGAFObject> _Objects)
        {
        }

        // Shows the frame and raises its dispatch events.
        void GotoFrame(uint frameNumber)
        {
            currentFrame = frameNumber;
            if (asset == null || dispatchSubscribers == null)
            {
                return;
            }
            List<Action<List<string>, GAFBaseClip>> subscribers;
            if (!dispatchSubscribers.TryGetValue(frameNumber, out subscribers))
            {
                return;
            }
            foreach (GAFFrameData frame in asset.frames)
            {
                if (frame.frameNumber != frameNumber)
                {
                    continue;
                }
                foreach (GAFBaseEvent ev in frame.events.ToArray())
                {
                    if (ev.type != GAFBaseEvent.ActionType.DispatchEvent)
                    {
                        continue;
                    }
                    foreach (Action<List<string>, GAFBaseClip> callback in subscribers.ToArray())
                    {
                        callback(ev.parameters, this);
                    }
                }
            }
        }

        // The asset's sequence of that name, or a placeholder of PlaceholderLength frames after the asset's frames,
        // kept per name. "Default" in an asset without it spans the whole timeline.
        GAFSequenceData FindSequence(string sequenceName)
        {
            uint lastFrame = 0;
            if (asset != null)
            {
                foreach (GAFSequenceData seq in asset.sequences)
                {
                    if (seq.name == sequenceName)
                    {
                        return seq;
                    }
                    lastFrame = Math.Max(lastFrame, seq.endFrame);
                }
                foreach (GAFFrameData frame in asset.frames)
                {
                    lastFrame = Math.Max(lastFrame, frame.frameNumber);
                }
            }
            if (sequenceName == "Default" && lastFrame > 0)
            {
                GAFSequenceData whole = new GAFSequenceData();
                whole.name = sequenceName;
                whole.startFrame = 1;
                whole.endFrame = lastFrame;
                return whole;
            }
            if (placeholders == null)
            {
                placeholders = new Dictionary<string, GAFSequenceData>();
            }
            GAFSequenceData placeholder;
            if (!placeholders.TryGetValue(sequenceName, out placeholder))
            {
                uint start = lastFrame + 1;
                foreach (GAFSequenceData other in placeholders.Values)
                {
                    start = Math.Max(start, other.endFrame + 1);
                }
                placeholder = new GAFSequenceData();
                placeholder.name = sequenceName;
                placeholder.startFrame = start;
                placeholder.endFrame = start + PlaceholderLength - 1;
                placeholders[sequenceName] = placeholder;
            }
            return placeholder;
        }
    }
}
