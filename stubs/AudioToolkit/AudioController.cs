// Stand-in for ClockStone Audio Toolkit (AudioController): the singleton component that LoadAudioController
// instantiates from Resources "AudioController". No sound device: it keeps what plays (AudioObjects with their id
// and category), the category volumes and the current music. Like the plug-in, the static calls need that
// instance to exist (FPI.Awake guards its early SetCategoryVolume with try/catch for this reason).
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    /// <summary>
    /// How long a (non-music) sound plays, in seconds of unscaled frame time.
    /// </summary>
    public const float SoundLength = 1f;

    static AudioController instance;

    readonly Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();
    readonly List<AudioObject> playing = new List<AudioObject>();
    AudioObject music;

    static AudioController Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<AudioController>();
            if (instance == null)
                throw new InvalidOperationException("AudioController: no AudioController in the scene (Resources \"AudioController\" not instantiated yet)");
            return instance;
        }
    }

    /// <summary>
    /// The categories are those the code names. Their nesting follows the code: MainChar.onChangePitch finds
    /// "SFX3" sounds among the "SFX" ones, and the settings set "SFXMaster"/"BGMMaster" while pause and ads set
    /// "BGM" on their own. Sounds from Play go to "SFX", music to "BGM".
    /// </summary>
    void Awake()
    {
        instance = this;
        // LoadAudioController instantiates it only once per run (its static `loaded`), so it outlives scene loads.
        DontDestroyOnLoad(gameObject);
        AudioCategory sfxMaster = AddCategory("SFXMaster", null);
        AudioCategory bgmMaster = AddCategory("BGMMaster", null);
        AudioCategory sfx = AddCategory("SFX", sfxMaster);
        AddCategory("SFX3", sfx);
        AddCategory("BGM", bgmMaster);
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    AudioCategory AddCategory(string name, AudioCategory parent)
    {
        AudioCategory category = new AudioCategory(name, parent);
        categories[name] = category;
        return category;
    }

    AudioObject Spawn(string audioID, string categoryName, float volume, float delay, bool loop)
    {
        GameObject go = new GameObject("AudioObject:" + audioID);
        go.transform.parent = transform;
        AudioObject audioObject = go.AddComponent<AudioObject>();
        audioObject.Begin(audioID, categories[categoryName], volume, delay, loop);
        playing.Add(audioObject);
        return audioObject;
    }

    internal static void Forget(AudioObject audioObject)
    {
        if (instance == null)
            return;
        instance.playing.Remove(audioObject);
        if (instance.music == audioObject)
            instance.music = null;
    }

    public static AudioObject Play(string audioID)
    {
        return Play(audioID, 1f, 0f);
    }

    public static AudioObject Play(string audioID, float volume, float delay = 0f)
    {
        return Instance.Spawn(audioID, "SFX", volume, delay, false);
    }

    public static AudioObject PlayMusic(string audioID)
    {
        return PlayMusic(audioID, 1f, 0f, 0f);
    }

    /// <summary>
    /// Replaces the current music; the music loops until stopped. startTime has nothing to seek.
    /// </summary>
    public static AudioObject PlayMusic(string audioID, float volume, float delay, float startTime)
    {
        AudioController controller = Instance;
        if (controller.music != null)
            controller.music.Stop();
        controller.music = controller.Spawn(audioID, "BGM", volume, delay, true);
        return controller.music;
    }

    public static void StopMusic()
    {
        StopMusic(0f);
    }

    public static void StopMusic(float fadeOut)
    {
        AudioController controller = Instance;
        if (controller.music != null)
            controller.music.FadeOut(fadeOut);
    }

    public static void PauseMusic(float fadeOut = 0f)
    {
        AudioController controller = Instance;
        if (controller.music != null)
            controller.music.Pause();
    }

    public static void UnpauseMusic(float fadeIn = 0f)
    {
        AudioController controller = Instance;
        if (controller.music != null)
            controller.music.Unpause();
    }

    /// <summary>
    /// A category the code names for the first time is added at the top level.
    /// </summary>
    public static void SetCategoryVolume(string name, float volume)
    {
        AudioController controller = Instance;
        AudioCategory category;
        if (!controller.categories.TryGetValue(name, out category))
            category = controller.AddCategory(name, null);
        category.Volume = volume;
    }

    /// <summary>
    /// The sounds playing in the category or any category below it; paused ones only when asked.
    /// </summary>
    public static List<AudioObject> GetPlayingAudioObjectsInCategory(string categoryName, bool includePausedAudio = false)
    {
        AudioController controller = Instance;
        List<AudioObject> found = new List<AudioObject>();
        AudioCategory category;
        if (!controller.categories.TryGetValue(categoryName, out category))
            return found;
        for (int i = 0; i < controller.playing.Count; i++)
        {
            AudioObject audioObject = controller.playing[i];
            if (!audioObject.category.IsOrIsUnder(category))
                continue;
            if (audioObject.IsPlaying() || (includePausedAudio && audioObject.IsPaused()))
                found.Add(audioObject);
        }
        return found;
    }
}
