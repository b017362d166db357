/*
 * Plays the game's sounds by their sound table id. PlaySound makes an AudioSource for the clip,
 * either following a transform (as its child) or standing at a point under SoundCollection, and
 * returns a SoundData whose soundIndex is the handle for PauseSound and StopSound. A sound that
 * does not loop is removed when it has finished; StopSound with a fade time lowers the volume to
 * silence over that time before it ends the sound. PauseSound pauses or resumes one sound or every
 * sound of a kind.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : SingletonMono<AudioManager>
{
    public GameObject SoundCollection;

    int m_iNextIndex = 1;
    Dictionary<int, SoundData> m_mapSounds = new Dictionary<int, SoundData>();
    List<int> m_lstEnded = new List<int>();

    void Awake()
    {
        if (instance == null)
            instance = this;
        EnsureCollection();
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    void EnsureCollection()
    {
        if (SoundCollection == null)
        {
            SoundCollection = new GameObject("SoundCollection");
            SoundCollection.transform.parent = transform;
        }
    }

    // ---------------------------------------------------------------- play

    /// <summary>
    /// Takes a known sound back into play: a fade-out that would end it is cancelled. Null when
    /// the index is not (any more) known.
    /// </summary>
    public SoundData PlaySound(int soundIndex)
    {
        SoundData data;
        if (!m_mapSounds.TryGetValue(soundIndex, out data))
            return null;
        data.StopFadeEffect();
        data.isPaused = false;
        return data;
    }

    public SoundData PlaySound(SoundType type, Transform parent, int soundId)
    {
        return PlaySound(type, parent, soundId, 1f, 0f, false, true, 0f);
    }

    public SoundData PlaySound(SoundType type, Transform parent, int soundId, bool loop)
    {
        return PlaySound(type, parent, soundId, 1f, 0f, loop, true, 0f);
    }

    /// <summary>
    /// A sound standing at a point; Vector3.zero with is3D off in effect makes a sound heard the
    /// same everywhere.
    /// </summary>
    public SoundData PlaySound(SoundType type, Vector3 pos, int soundId, bool loop)
    {
        SoundData data = Create(type, null, soundId, 1f, 0f, loop, pos != Vector3.zero);
        if (data == null)
            return null;
        data.audioSource.transform.position = pos;
        Begin(data, 0f);
        return data;
    }

    public SoundData PlaySound(SoundType type, Transform parent, int soundId, float volume, float maxDistance, bool loop, bool is3D)
    {
        return PlaySound(type, parent, soundId, volume, maxDistance, loop, is3D, 0f);
    }

    /// <summary>
    /// The full form: volume 0..1, the distance where a 3D sound fades out (0 keeps the
    /// default), and a delay in seconds before it starts.
    /// </summary>
    public SoundData PlaySound(SoundType type, Transform parent, int soundId, float volume, float maxDistance, bool loop, bool is3D, float delay)
    {
        SoundData data = Create(type, parent, soundId, volume, maxDistance, loop, is3D);
        if (data == null)
            return null;
        Begin(data, delay);
        return data;
    }

    SoundData Create(SoundType type, Transform parent, int soundId, float volume, float maxDistance, bool loop, bool is3D)
    {
        if (soundId <= 0)
            return null;
        if (GameData.Instance == null || GameData.Instance.soundTable == null)
            return null;
        SoundsInfo info = GameData.Instance.soundTable.getSoundsInfo(soundId);
        if (info == null)
        {
            Debug.LogWarning("AudioManager: no sound " + soundId + " in the sound table");
            return null;
        }

        EnsureCollection();
        GameObject go = new GameObject("Sound_" + soundId);
        if (parent != null)
        {
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
        }
        else
        {
            go.transform.parent = SoundCollection.transform;
        }

        AudioSource source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = ResourceLoader.Load(info.path, typeof(AudioClip)) as AudioClip;
        source.loop = loop;
        source.volume = volume;
        source.panLevel = is3D ? 1f : 0f;
        if (maxDistance > 0f)
            source.maxDistance = maxDistance;

        SoundData data = new SoundData();
        data.soundIndex = m_iNextIndex++;
        data.soundType = type;
        data.soundId = soundId;
        data.audioSource = source;
        data.volume = volume;
        m_mapSounds.Add(data.soundIndex, data);
        return data;
    }

    void Begin(SoundData data, float delay)
    {
        if (delay > 0f)
        {
            data.audioSource.PlayDelayed(delay);
        }
        else
        {
            data.audioSource.Play();
        }
        data.isStarted = true;
    }

    // ---------------------------------------------------------------- pause and stop

    public void PauseSound(int soundIndex, bool pause)
    {
        SoundData data;
        if (m_mapSounds.TryGetValue(soundIndex, out data))
            SetPause(data, pause);
    }

    /// <summary>
    /// Pauses or resumes every sound of one kind.
    /// </summary>
    public void PauseSound(SoundType type, bool pause)
    {
        foreach (SoundData data in m_mapSounds.Values)
        {
            if (data.soundType == type)
                SetPause(data, pause);
        }
    }

    void SetPause(SoundData data, bool pause)
    {
        if (data.audioSource == null || data.isPaused == pause)
            return;
        data.isPaused = pause;
        if (pause)
            data.audioSource.Pause();
        else
            data.audioSource.UnPause();
    }

    /// <summary>
    /// Ends a sound, at once when fadeTime is 0 or less, else after its volume has faded out over
    /// fadeTime seconds.
    /// </summary>
    public void StopSound(int soundIndex, float fadeTime)
    {
        SoundData data;
        if (!m_mapSounds.TryGetValue(soundIndex, out data))
            return;
        if (fadeTime <= 0f || data.audioSource == null)
        {
            Remove(data);
            return;
        }
        data.StartFade(0f, fadeTime, true);
    }

    void Remove(SoundData data)
    {
        m_mapSounds.Remove(data.soundIndex);
        if (data.audioSource != null)
        {
            data.audioSource.Stop();
            Destroy(data.audioSource.gameObject);
        }
    }

    void Update()
    {
        m_lstEnded.Clear();
        foreach (SoundData data in m_mapSounds.Values)
        {
            if (data.audioSource == null)
            {
                m_lstEnded.Add(data.soundIndex);
                continue;
            }

            if (data.isFading)
            {
                float t = data.fadeTime > 0f ? (Time.time - data.fadeStartTime) / data.fadeTime : 1f;
                data.audioSource.volume = Mathf.Lerp(data.fadeFrom, data.fadeTo, Mathf.Clamp01(t));
                if (t >= 1f)
                {
                    data.isFading = false;
                    if (data.stopAfterFade)
                    {
                        m_lstEnded.Add(data.soundIndex);
                        continue;
                    }
                }
            }

            if (data.isStarted && !data.isPaused && !data.audioSource.loop && !data.audioSource.isPlaying)
                m_lstEnded.Add(data.soundIndex);
        }

        foreach (int index in m_lstEnded)
        {
            SoundData data;
            if (m_mapSounds.TryGetValue(index, out data))
                Remove(data);
        }
    }
}
