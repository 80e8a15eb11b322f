// Stand-in for 2D Toolkit (tk2d): the legacy tk2dAnimatedSprite, a sprite that shows a chosen frame of its clip
// (the project only sets frames by hand: Puck.cs). With no art its clip is a blank placeholder.
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
    [SerializeField]
    private tk2dSpriteAnimation anim;
    [SerializeField]
    private int clipId;

    [System.NonSerialized]
    private tk2dSpriteAnimationClip placeholder;

    /// <summary>
    /// The clip the sprite shows frames of: the library's clip at clipId, or a blank placeholder (missing art).
    /// </summary>
    public tk2dSpriteAnimationClip CurrentClip
    {
        get
        {
            if (anim != null && clipId >= 0 && clipId < anim.clips.Length && anim.clips[clipId] != null)
            {
                return anim.clips[clipId];
            }
            if (placeholder == null)
            {
                placeholder = tk2dSpriteAnimationClip.Placeholder(name);
            }
            return placeholder;
        }
    }

    /// <summary>
    /// Shows that frame of the current clip (clamped to the clip).
    /// </summary>
    public void SetFrame(int currFrame)
    {
        tk2dSpriteAnimationFrame[] frames = CurrentClip.frames;
        if (frames.Length == 0)
        {
            return;
        }
        tk2dSpriteAnimationFrame frame = frames[Mathf.Clamp(currFrame, 0, frames.Length - 1)];
        if (frame != null && frame.spriteId >= 0)
        {
            SetSprite(frame.spriteId);
        }
    }
}
