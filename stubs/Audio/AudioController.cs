// Stand-in for the audio toolkit (AudioController) and its Messenger: nothing sounds here; it
// keeps the music-on and sound-muted settings and prints what would be played.
using UnityEngine;

public static class AudioController
{
    private static bool musicEnabled = true;
    private static bool soundMuted;

    public static void Play(string audioId)
    {
        if (!soundMuted) Debug.Log("Sound: " + audioId);
    }

    public static void Play(string audioId, float volume, float delay, float startTime)
    {
        if (!soundMuted) Debug.Log("Sound: " + audioId + " (volume " + volume + ", delay " + delay + ")");
    }

    public static void PlayMusic(string audioId, float volume)
    {
        if (musicEnabled) Debug.Log("Music: " + audioId);
    }

    // Nothing sounds for long here, so there is nothing to stop.
    public static void StopAll() { }

    public static void EnableMusic(bool enabled) { musicEnabled = enabled; }

    public static bool IsMusicEnabled() { return musicEnabled; }

    public static void MuteSound(bool muted) { soundMuted = muted; }

    public static bool IsSoundMuted() { return soundMuted; }
}

public static class Messenger
{
    /// <summary>Nothing is registered in this stand-in, so there is nothing to clean up.</summary>
    public static void Cleanup() { }
}
