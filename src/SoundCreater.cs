/*
 * Plays a configured sound once at this object's position after a delay, then removes itself.
 * Update adds frame time until the delay is reached, calls PlaySound and destroys only this
 * component, so the sound fires a single time, while the gizmo draws the min and max distance
 * spheres.
 */
using UnityEngine;

[AddComponentMenu("声音/声音点")]
public class SoundCreater : MonoBehaviour {
    //声音
    public int soundId;
    //声音环境
    public AudioReverbPreset environment;
    //声音延迟
    public float delay;
    //声音距离
    public float minDistance = 1f;
    //最大声音距离
    public float maxDistance = 20f;
    //音量
    public float soundVolume = 1f;
    //是否循环
    public bool loop = true;
    //计时
    float timeCount = 0f;

	private void Start()
    {
	
	}
	
	private void Update() {
        timeCount += GameTime.deltaTime;
        if (timeCount >= delay)
        {
            //播放声音
            PlaySound();
            //删除声音
            Destroy(this);
        }
	}

    private void PlaySound()
    {
        // A soundId of zero or less plays nothing, yet the component is still destroyed.
        if (soundId > 0)
        {
            SoundData sd = SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound, transform, soundId, soundVolume, maxDistance, loop, true);
            // minDistance and a reverb zone sized to maxDistance are applied only when a preset
            // other than Off is set and a sound came back.
            if (environment != AudioReverbPreset.Off && sd != null)
            {
                sd.audioSource.minDistance = minDistance;
                var reverb = sd.audioSource.gameObject.AddComponent<AudioReverbZone>();
                reverb.reverbPreset = environment;
                reverb.maxDistance = maxDistance;
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, minDistance);
        Gizmos.DrawWireSphere(transform.position, maxDistance);
    }
}
