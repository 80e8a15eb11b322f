// Stand-in for 2D Toolkit (tk2d): tk2dSpriteAnimator, which plays a clip on the sprite beside it frame by frame at
// the clip's fps (advanced by Time.deltaTime in Update), raises AnimationEventTriggered on event frames and
// AnimationCompleted when a clip that does not loop ends.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    [NonSerialized]
    private tk2dSpriteAnimationClip currentClip;
    [NonSerialized]
    private float clipTime;
    [NonSerialized]
    private int framesPassed;
    [NonSerialized]
    private int playCount;
    [NonSerialized]
    private bool playing;
    [NonSerialized]
    private Dictionary<string, tk2dSpriteAnimationClip> placeholders;

    /// <summary>
    /// The sprite the clips are played on: the one on the same object.
    /// </summary>
    public tk2dBaseSprite Sprite
    {
        get { return GetComponent<tk2dBaseSprite>(); }
    }

    /// <summary>
    /// Plays the current clip again from its start, or the default clip when none was played yet.
    /// </summary>
    public void Play()
    {
        if (currentClip == null)
        {
            currentClip = DefaultClip();
        }
        Play(currentClip);
    }

    public void Play(string clipName)
    {
        Play(GetClip(clipName));
    }

    void Play(tk2dSpriteAnimationClip clip)
    {
        currentClip = clip;
        clipTime = 0f;
        framesPassed = 0;
        playCount++;
        playing = true;
        EnterFrame(0);
    }

    public void Stop()
    {
        playing = false;
    }

    void Update()
    {
        if (!playing || currentClip == null)
        {
            return;
        }
        tk2dSpriteAnimationClip clip = currentClip;
        int play = playCount;
        int frameCount = clip.frames.Length;
        bool loop = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop && frameCount > 0;
        clipTime += Time.deltaTime * clip.fps;
        int target = (int)clipTime;
        // Walks every frame passed since the last update, so no event frame is skipped; a handler that stops the
        // animator or plays another clip ends the walk.
        while (framesPassed < target && playing && playCount == play)
        {
            framesPassed++;
            if (loop)
            {
                EnterFrame(framesPassed % frameCount);
            }
            else if (framesPassed < frameCount)
            {
                EnterFrame(framesPassed);
            }
            else
            {
                break;
            }
        }
        if (!playing || playCount != play)
        {
            return;
        }
        if (loop)
        {
            if (clipTime >= frameCount)
            {
                int wraps = (int)(clipTime / frameCount);
                clipTime -= wraps * frameCount;
                framesPassed -= wraps * frameCount;
            }
        }
        else if (clipTime >= frameCount)
        {
            // The clip ends on its last frame, frames / fps seconds after it started; the handler may play another.
            playing = false;
            if (AnimationCompleted != null)
            {
                AnimationCompleted(this, clip);
            }
        }
    }

    // Shows the frame on the sprite and raises the frame's event.
    void EnterFrame(int frame)
    {
        tk2dSpriteAnimationClip clip = currentClip;
        if (frame < 0 || frame >= clip.frames.Length)
        {
            return;
        }
        tk2dSpriteAnimationFrame data = clip.frames[frame];
        if (data == null)
        {
            return;
        }
        if (data.spriteId >= 0)
        {
            tk2dBaseSprite sprite = Sprite;
            if (sprite != null)
            {
                sprite.SetSprite(data.spriteId);
            }
        }
        if (data.triggerEvent && AnimationEventTriggered != null)
        {
            AnimationEventTriggered(this, clip, frame);
        }
    }

    tk2dSpriteAnimationClip DefaultClip()
    {
        return GetClip("default");
    }

    // A blank placeholder kept per name (missing art).
    tk2dSpriteAnimationClip GetClip(string clipName)
    {
        tk2dSpriteAnimationClip clip;
        if (placeholders == null)
        {
            placeholders = new Dictionary<string, tk2dSpriteAnimationClip>();
        }
        if (!placeholders.TryGetValue(clipName, out clip))
        {
            clip = tk2dSpriteAnimationClip.Placeholder(clipName);
            placeholders[clipName] = clip;
        }
        return clip;
    }
}
