// Stand-in for 2D Toolkit (tk2d): animation data (tk2dSpriteAnimation library, tk2dSpriteAnimationClip and its
// frames). A clip name no library holds (missing art) gets a blank placeholder clip of a few frames.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
    // Sprite shown on this frame, as an id in the animated sprite's collection; below 0 leaves the sprite as it is.
    public int spriteId = -1;

    // When set, reaching this frame raises the animator's AnimationEventTriggered.
    public bool triggerEvent;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode
    {
        Loop,
        Once,
    }

    public string name = "";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Loop;

    // Blank stand-in for a clip whose art is missing: 4 frames at 12 fps, played once so that whatever waits for
    // its end goes on.
    internal static tk2dSpriteAnimationClip Placeholder(string clipName)
    {
        tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip();
        clip.name = clipName;
        clip.fps = 12f;
        clip.wrapMode = WrapMode.Once;
        clip.frames = new tk2dSpriteAnimationFrame[4];
        for (int i = 0; i < clip.frames.Length; i++)
        {
            clip.frames[i] = new tk2dSpriteAnimationFrame();
        }
        return clip;
    }
}

// An asset shared by the animators that use it.
public class tk2dSpriteAnimation : ScriptableObject
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}
