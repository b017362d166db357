/*
 * Covers the whole screen with the texture loaded from Prefabs/Effect/Movie, drawn in white, for a
 * set time, then removes itself through the effect manager when that time passes. Unlike the black
 * cover, it draws every frame regardless of pause state.
 */
using UnityEngine;

/// <summary>
/// 特效類別: 監視器畫面抖動遮蔽.
/// </summary>
public class EffectCameraFillColorEx : EffectBase
{
    Color m_cColor;
    private Texture2D m_cTexture;
    public EffectCameraFillColorEx()
    {
    }

    /// <summary>
    /// 設定監視器畫面遮攏.
    /// </summary>
    /// <param name="id">ID.</param>
    /// <param name="obj">Object.</param>
    /// <param name="time">設定存活時間</param>
    public void SetParam(int id, GameObject obj, float time)
    {
        m_sEffectType = 10;
        m_iId = id;
        m_goTarget = obj;
        m_fLastTime = time;
        m_fStartTime = GameTime.time;
        m_cTexture = (Texture2D)ResourceLoader.Load("Prefabs/Effect/Movie", typeof(Texture2D));
    }

    void Update()
    {
        if (GameTime.time - m_fStartTime > m_fLastTime && m_fLastTime > 0.0f)
        {
            SingletonMono<EffectManager>.GetInstance().Delete(m_iId);
        }
        m_cColor = Color.white;
    }

    // 顯示畫面
    void OnGUI()
    {
        // Saving and restoring GUI.color keeps the white tint from carrying into GUI drawn after
        // this.
        Color color = GUI.color;
        GUI.color = m_cColor;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_cTexture);
        GUI.color = color;
    }
}
