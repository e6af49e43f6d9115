// Stand-in for ClockStone Audio Toolkit (AudioController, AudioObject, AudioCategory): keeps category volumes and the music's state; plays nothing.
using System.Collections.Generic;

/// <summary>A sound or music started by AudioController.</summary>
public class AudioObject
{
    internal AudioObject(string audioID, float volume)
    {
        this.audioID = audioID;
        this.volume = volume;
        isPlaying = true;
    }

    internal string audioID { get; private set; }
    internal float volume { get; private set; }
    public float pitch { get; set; } = 1f;
    internal bool isPlaying { get; set; }

    public void Stop()
    {
        isPlaying = false;
    }
}

/// <summary>A group of sounds sharing a volume (the game's are "SFX" and "MUSIC").</summary>
public class AudioCategory
{
    public float Volume { get; set; } = 1f;
}

public static class AudioController
{
    private static readonly Dictionary<string, AudioCategory> s_categories = new Dictionary<string, AudioCategory>();
    // The last sound started with each audio ID, so Stop(id) can stop it.
    private static readonly Dictionary<string, AudioObject> s_sounds = new Dictionary<string, AudioObject>();
    private static AudioObject s_music;
    private static bool s_musicPaused;
    private static bool s_musicEnabled = true;

    // ---- Sounds ----------------------------------------------------------------------------

    public static AudioObject Play(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
    {
        AudioObject sound = new AudioObject(audioID, volume);
        s_sounds[audioID] = sound;
        return sound;
    }

    /// <summary>Stops the sounds (or the music) of that audio ID; false when none was playing.</summary>
    public static bool Stop(string audioID)
    {
        bool stopped = false;
        if (s_sounds.TryGetValue(audioID, out AudioObject sound))
        {
            stopped = sound.isPlaying;
            sound.Stop();
            s_sounds.Remove(audioID);
        }
        if (s_music != null && s_music.audioID == audioID)
        {
            stopped |= s_music.isPlaying;
            StopMusic(0f);
        }
        return stopped;
    }

    // ---- Music -----------------------------------------------------------------------------

    /// <summary>Replaces the music; with music disabled it is kept but not played until music is enabled.</summary>
    public static AudioObject PlayMusic(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
    {
        if (s_music != null) s_music.Stop();
        s_music = new AudioObject(audioID, volume);
        s_music.isPlaying = s_musicEnabled;
        s_musicPaused = false;
        return s_music;
    }

    public static void StopMusic(float fadeOut)
    {
        if (s_music != null) s_music.Stop();
        s_music = null;
        s_musicPaused = false;
    }

    public static void PauseMusic(float fadeOut)
    {
        if (s_music != null && s_music.isPlaying) s_musicPaused = true;
    }

    public static void UnpauseMusic(float fadeIn)
    {
        s_musicPaused = false;
    }

    public static bool IsMusicPaused()
    {
        return s_musicPaused;
    }

    /// <summary>Turns music off (the music playing stops) or on again (the last music plays again).</summary>
    public static void EnableMusic(bool enabled)
    {
        s_musicEnabled = enabled;
        if (s_music != null) s_music.isPlaying = enabled;
    }

    // ---- Categories ------------------------------------------------------------------------

    public static AudioCategory GetCategory(string name)
    {
        if (!s_categories.TryGetValue(name, out AudioCategory category))
        {
            category = new AudioCategory();
            s_categories[name] = category;
        }
        return category;
    }

    public static float GetCategoryVolume(string name)
    {
        return GetCategory(name).Volume;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        GetCategory(name).Volume = volume;
    }

    /// <summary>
    /// Stops the sounds of a category. Which audio IDs belong to which category is set up in the toolkit's
    /// editor data, which is not here, so no sound is known to belong to one and nothing is stopped.
    /// </summary>
    public static void StopCategory(string name, float fadeOut)
    {
    }
}
