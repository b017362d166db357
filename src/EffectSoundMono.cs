/*
 * Plays an effect's list of timed sounds. Init creates one played flag per entry in
 * EffectSoundData. Update adds up GameTime and starts each sound once its SoundTime has passed,
 * either attached to this transform or at its position. Looping sounds and attached one-shot
 * sounds are kept in destroySound, and OnDestroy stops them with a fade and hands their audio
 * sources to the AudioManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectSoundMono : MonoBehaviour {
    private EffectSoundData effectData = null;
    List<SoundData> destroySound = new List<SoundData>();
    List<bool> effectIsPlay = new List<bool>();
    float timeCount = 0f;

    void Start() {
    }

    void Update() {
        // Nothing plays before Init runs, or when SoundID was null so no flags were made.
        if (effectData == null || effectIsPlay.Count == 0)
            return;

        timeCount += GameTime.deltaTime;
        //Act Sound;
        for (int i = 0; i < effectData.SoundID.Length; ++i) {
            if (effectIsPlay[i])
                continue;

            if (timeCount >= effectData.SoundTime[i]) {
                SoundData soundData = null;
                if (effectData.IsFollow[i]) {
                    soundData = SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound, transform, effectData.SoundID[i], effectData.IsSoundLoop[i]);
                    if (soundData != null && !effectData.IsSoundLoop[i]) {
                        destroySound.Add(soundData);
                    }
                }
                else {
                    soundData = SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound, transform.position, effectData.SoundID[i], effectData.IsSoundLoop[i]);
                }

                if (soundData != null && effectData.IsSoundLoop[i]) {
                    destroySound.Add(soundData);
                }

                // The entry is marked even when PlaySound returned null, so a failed sound is not
                // tried again.
                effectIsPlay[i] = true;
            }

        }
    }

    public void Init(EffectSoundData data) {
        // The flags restart but timeCount does not, so after a second Init every entry whose time
        // has already passed fires on the next frame.
        effectIsPlay.Clear();
        effectData = data;
        if (data.SoundID != null) {
            for (int i = 0; i < data.SoundID.Length; ++i) {
                effectIsPlay.Add(false);
            }
        }
    }

    void OnDestroy() {
        foreach (var soundData in destroySound) {
            SingletonMono<AudioManager>.GetInstance().StopSound(soundData.soundIndex, 0.6f);
            soundData.audioSource.transform.parent = SingletonMono<AudioManager>.GetInstance().SoundCollection.transform;
        }
    }

    public static EffectSoundMono AddSound(EffectSoundData data, GameObject target) {
        EffectSoundMono es = target.AddComponent<EffectSoundMono>();
        es.Init(data);
        return es;
    }
}
