/*
 * Starts a prepared SoundData's audio source on Start and marks it started.
 */
using UnityEngine;

public class SoundStartPlay : MonoBehaviour {

    public SoundData sound;

    void Start()
    {
        if (sound != null)
        {
            sound.audioSource.Play();
            sound.isStarted = true;
        }
    }
}
