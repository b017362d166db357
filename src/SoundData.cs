/*
 * One sound that AudioManager plays: its index (the handle callers keep), its kind, its sound
 * table id, the AudioSource that plays it, the volume it was given and whether it has started
 * (a sound with a delay starts later). A fade moves the source's volume towards a target over a
 * time; a fade to silence ends the sound. A scene can hold one prepared on its AudioSource, which
 * SoundStartPlay starts.
 */
using UnityEngine;

[System.Serializable]
public class SoundData
{
    public int soundIndex;
    public SoundType soundType;
    public int soundId;
    public AudioSource audioSource;
    public float volume = 1f;
    public bool isStarted;
    public bool isPaused;

    public bool isFading;
    public float fadeFrom;
    public float fadeTo;
    public float fadeStartTime;
    public float fadeTime;
    public bool stopAfterFade;

    public void StartFade(float to, float time, bool stopAfter)
    {
        isFading = true;
        fadeFrom = audioSource != null ? audioSource.volume : 0f;
        fadeTo = to;
        fadeStartTime = Time.time;
        fadeTime = time;
        stopAfterFade = stopAfter;
    }

    /// <summary>
    /// Cancels a running fade (and the stop that would follow it) and puts the volume back.
    /// </summary>
    public void StopFadeEffect()
    {
        isFading = false;
        stopAfterFade = false;
        if (audioSource != null)
            audioSource.volume = volume;
    }
}
