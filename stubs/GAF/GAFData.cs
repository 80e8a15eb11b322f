// Stand-in for the GAF Unity player (GAFInternal.Data, GAFInternal.Objects, GAFInternal.Assets, GAF.Objects): the
// data of an animation (sequences, frames and their events), the per-object state the project's clips override
// setState for, and the asset and manager types the project's GAF wrappers derive from or require.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GAFInternal.Data
{
    /// <summary>
    /// State of one display object on a frame: its 2x2 matrix (a, b, c, d), position, and the corners the clip
    /// caches for it.
    /// </summary>
    public class GAFObjectStateData
    {
        public uint id;
        public float a = 1f;
        public float b;
        public float c;
        public float d = 1f;
        public Vector2 localPosition;
        public Vector3[] vertices;
    }

    /// <summary>
    /// One frame of the timeline (numbered from 1) and the events raised when the clip reaches it.
    /// </summary>
    [Serializable]
    public class GAFFrameData
    {
        public uint frameNumber;
        public List<GAFInternal.Core.GAFBaseEvent> events = new List<GAFInternal.Core.GAFBaseEvent>();
    }

    /// <summary>
    /// A named run of frames, startFrame to endFrame inclusive.
    /// </summary>
    [Serializable]
    public class GAFSequenceData
    {
        public string name;
        public uint startFrame;
        public uint endFrame;
    }
}

namespace GAFInternal.Objects
{
    public class GAFObjectSerializedProperties
    {
        public Vector2 offset;
    }

    public interface IGAFObjectImpl
    {
        Vector3[] initialVertices { get; }
        GAFObjectSerializedProperties serializedProperties { get; }
    }

    public interface IGAFObject
    {
        IGAFObjectImpl impl { get; }
    }
}

namespace GAFInternal.Assets
{
    /// <summary>
    /// The animation a clip plays (an asset shared by the clips that use it): its timeline's frames, with their
    /// events, and named sequences. Whoever builds the clip fills it; a clip with none, or asked for a sequence the
    /// asset lacks, plays placeholders (no art).
    /// </summary>
    public class GAFAnimationAssetInternal : ScriptableObject
    {
        public List<GAFInternal.Data.GAFSequenceData> sequences = new List<GAFInternal.Data.GAFSequenceData>();
        public List<GAFInternal.Data.GAFFrameData> frames = new List<GAFInternal.Data.GAFFrameData>();
    }

    public class GAFTexturesResourceInternal : ScriptableObject
    {
    }
}

namespace GAF.Objects
{
    /// <summary>
    /// Keeps the renderers of a clip's display objects; nothing is drawn headless.
    /// </summary>
    public class GAFObjectsManager : MonoBehaviour
    {
    }

    public class GAFBakedObjectsManager : MonoBehaviour
    {
    }
}

// Namespaces the project imports and takes nothing from; a namespace only reaches another assembly through a type
// in it, hence the markers.
namespace GAF.Data
{
    internal static class NamespaceMarker
    {
    }
}

namespace GAFInternal.Utils
{
    internal static class NamespaceMarker
    {
    }
}

namespace GAFInternal.Serialization
{
    internal static class NamespaceMarker
    {
    }
}
