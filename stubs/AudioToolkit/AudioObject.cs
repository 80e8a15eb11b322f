// Stand-in for ClockStone Audio Toolkit (AudioObject): the handle of one playing sound, a component on its own
// object under the AudioController. Nothing is heard: a sound "plays" for AudioController.SoundLength seconds of
// unscaled frame time (after its delay), music loops until stopped; a stopped or finished sound destroys its
// object, so `if (aud)` / `aud != null` turn false.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
    string _audioID;
    AudioCategory _category;
    bool loops;
    bool paused;
    bool stopped;
    float delay;
    float elapsed;
    float stopAfter = -1f;

    /// <summary>
    /// The item's own volume (the Play call's volume); volumeTotal applies the category volumes.
    /// </summary>
    public float volume = 1f;
    public float pitch = 1f;

    public string audioID
    {
        get { return _audioID; }
    }

    public AudioCategory category
    {
        get { return _category; }
    }

    public float volumeTotal
    {
        get { return volume * _category.VolumeTotal; }
    }

    internal void Begin(string id, AudioCategory cat, float itemVolume, float startDelay, bool loop)
    {
        _audioID = id;
        _category = cat;
        volume = itemVolume;
        delay = startDelay;
        loops = loop;
    }

    /// <summary>
    /// Playing (or waiting out its delay) and not paused.
    /// </summary>
    public bool IsPlaying()
    {
        return !stopped && !paused;
    }

    public bool IsPaused()
    {
        return !stopped && paused;
    }

    /// <summary>
    /// Plays the sound again from its start (also ends a pause).
    /// </summary>
    public void Play()
    {
        if (stopped)
            return;
        paused = false;
        elapsed = 0f;
        delay = 0f;
        stopAfter = -1f;
    }

    public void Stop()
    {
        if (stopped)
            return;
        stopped = true;
        AudioController.Forget(this);
        Destroy(gameObject);
    }

    public void Pause()
    {
        paused = true;
    }

    public void Unpause()
    {
        paused = false;
    }

    /// <summary>
    /// Without a mixer a fade has no volume ramp: fading in resumes the sound.
    /// </summary>
    public void FadeIn(float fadeInTime)
    {
        paused = false;
    }

    /// <summary>
    /// The sound stops once the fade time has played.
    /// </summary>
    public void FadeOut(float fadeOutLength)
    {
        if (fadeOutLength <= 0f)
            Stop();
        else
            stopAfter = fadeOutLength;
    }

    void Update()
    {
        if (stopped || paused)
            return;
        float dt = Time.unscaledDeltaTime;
        if (stopAfter >= 0f)
        {
            stopAfter -= dt;
            if (stopAfter <= 0f)
            {
                Stop();
                return;
            }
        }
        if (delay > 0f)
        {
            delay -= dt;
            return;
        }
        elapsed += dt;
        if (!loops && elapsed >= AudioController.SoundLength)
            Stop();
    }

    void OnDestroy()
    {
        stopped = true;
        AudioController.Forget(this);
    }
}
