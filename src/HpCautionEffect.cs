/*
 * Shows a camera-based low-health overlay and a warning sound while the player's HP is above zero
 * and at most 30% of max HP. Check reads the attributes and calls SetRender, which acts only when
 * the state changes. Turning on creates the overlay once, plays its animation and schedules
 * PlaySnd two seconds later. Turning off destroys the overlay and stops the sound. Pause suspends
 * both without changing the state, and AdjustSize rescales the overlay's child to fit the screen.
 */
using UnityEngine;

/// <summary>
/// 低血量的时候特效
/// </summary>
public class HpCautionEffect : Singleton<HpCautionEffect>
{

    /// <summary>
    /// 特效节点
    /// </summary>
    private GameObject _EffectPrefab;

    /// <summary>
    /// 声效数据
    /// </summary>
    private SoundData sndData;

    /// <summary>
    /// 声效id
    /// </summary>
    private int nSoundID = 200;

    /// <summary>
    /// 特效播放的动画名称
    /// </summary>
    private string _strAnimationName = "bisitexiao";

    /// <summary>
    /// 是否渲染
    /// </summary>
    private bool IsRender = false;

    /// <summary>
    /// 检测是否符合渲染
    /// </summary>
    public void Check()
    {
        if (Player.Instance == null || Player.Instance.m_cModAttribute == null)
        {
            return;
        }

        // While a movie plays nothing is re-evaluated, so the overlay keeps whatever state it
        // already had.
        if (MovieManager.MovieMag.IsPlaying())
        {
            return;
        }
        
        float nHp = Player.Instance.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP);
        float nMaxHp = Player.Instance.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP);
        // Example: with max HP 1000 the threshold is 300, so HP 300 shows the overlay, HP 301
        // hides it, and HP 0 hides it as well.
        SetRender(nHp > 0 && nHp <= nMaxHp * 0.3f, true);

        return;
    }

    /// <summary>
    /// 暂停/继续	
    /// </summary>
    /// <param name="bIsPause">true=暂停，false=继续</param>
    public void Pause(bool bIsPause)
    {
        if (!IsRender)
        {
            return;
        }

        // activeSelf equal to bIsPause means the overlay is in the opposite state from the one
        // requested, so it is toggled only when needed.
        if (_EffectPrefab != null && bIsPause == _EffectPrefab.activeSelf)
        {
            _EffectPrefab.SetActive(!bIsPause);
        }

        if (sndData != null)
        {
            AudioManager.GetInstance().PauseSound(sndData.soundIndex, bIsPause);
        }
    }

    /// <summary>
    /// 设置是否渲染
    /// </summary>
    /// <param name="bIsRender"></param>
    public void SetRender(bool bIsRender, bool bStopFadeSnd)
    {
        // A call with the current value does nothing, so Check can run every frame without
        // reloading the prefab or adding more timers.
        if (IsRender == bIsRender)
        {
            return;
        }

        if (bIsRender)
        {
            if (_EffectPrefab == null)
            {
                _EffectPrefab = ResourceLoader.Load("Prefabs/Effect/Camera_bisitexiao", typeof(GameObject)) as GameObject;

                if (_EffectPrefab != null)
                {
                    _EffectPrefab = Object.Instantiate(_EffectPrefab) as GameObject;
                }
            }

            if (_EffectPrefab != null && _EffectPrefab.animation != null && _EffectPrefab.animation.GetClip(_strAnimationName) != null)
            {
                if (_EffectPrefab.camera != null)
                {
                    _EffectPrefab.transform.localScale = Vector3.one;
                    _EffectPrefab.camera.orthographicSize = 2.25f;
                    _EffectPrefab.camera.depth = 1.5f;
                }
                if (!_EffectPrefab.activeSelf)
                {
                    _EffectPrefab.SetActiveRecursively(true);
                }
                _EffectPrefab.animation.Play(_strAnimationName);
            }

            // PlaySnd checks IsRender again when the timer fires, so if the overlay is hidden
            // within the two seconds no sound plays.
            TimerManager.GetInstance().AddTimer(2.0f, PlaySnd);
        }
        else
        {
            if (_EffectPrefab != null)
            {
                _EffectPrefab.SetActiveRecursively(false);
                Object.Destroy(_EffectPrefab);
            }

            if (sndData != null)
            {
                // bStopFadeSnd selects a 2.2 second fade-out instead of an immediate stop; Check
                // always passes true.
                AudioManager.GetInstance().StopSound(sndData.soundIndex, bStopFadeSnd ? 2.2f : 0.0f);
                sndData = null;
            }
        }

        // IsRender has to be set before AdjustSize, which returns at once unless it is true.
        IsRender = bIsRender;
        AdjustSize();
    }

    /// <summary>
    /// 根据分辨率比例调整特效大小
    /// </summary>
    public void AdjustSize()
    {
        if (!IsRender)
        {
            return;
        }

        // If the overlay is missing while rendering is on, it is created and started here the same
        // way SetRender does it.
        if (_EffectPrefab == null)
        {
            _EffectPrefab = ResourceLoader.Load("Prefabs/Effect/Camera_bisitexiao", typeof(GameObject)) as GameObject;

            if (_EffectPrefab != null)
            {
                _EffectPrefab = Object.Instantiate(_EffectPrefab) as GameObject;
            }

            if (_EffectPrefab != null && _EffectPrefab.animation != null && _EffectPrefab.animation.GetClip(_strAnimationName) != null)
            {
                if (_EffectPrefab.camera != null)
                {
                    _EffectPrefab.transform.localScale = Vector3.one;
                    _EffectPrefab.camera.orthographicSize = 2.25f;
                    _EffectPrefab.camera.depth = 1.5f;
                }
                if (!_EffectPrefab.activeSelf)
                {
                    _EffectPrefab.SetActiveRecursively(true);
                }
                _EffectPrefab.animation.Play(_strAnimationName);
            }
        }

        if (_EffectPrefab == null)
        {
            return;
        }

        Transform childTrans = _EffectPrefab.transform.FindChild("binsitexiao");

        if (childTrans != null)
        {
            // The child's scale starts at 16 by 9 by 0; a matching height/width ratio in the
            // branches below replaces only the x value.
            Vector3 v = new Vector3(16, 9, 0);
            float height = Screen.height;
            float width = Screen.width;
            float div = height / width;
            if (div == (768f / 1024f)) // 4:3(1024*768)
            {
                v = new Vector3(12, 9, 0);
            }
            else if (div == (720f / 960f)) // 4:3(960*720)
            {
                v = new Vector3(13.5f, 9, 0);
            }
            else if (div == (720f / 1280f)) // 16:9(1280*720)
            {
                v = new Vector3(16, 9, 0);
            }
            else if (div == (10f / 16f)) // 16:10(1280*800)
            {
                v = new Vector3(14.4f, 9, 0);
            }

            childTrans.localScale = v;
        }
    }

    /// <summary>
    /// 播放声音
    /// </summary>
    private void PlaySnd()
    {
        if (!IsRender || sndData != null)
        {
            return;
        }

        // The returned SoundData is kept so that Pause and SetRender can reach the same sound
        // later through its soundIndex.
        sndData = AudioManager.GetInstance().PlaySound(SoundType.gameSound, Vector3.zero, nSoundID, true);
    }

}
