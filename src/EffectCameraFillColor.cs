/*
 * Covers the whole screen with the texture loaded from Prefabs/Effect/Movie, drawn in black, for a
 * set time, then removes itself through the effect manager. A lifetime of zero or less keeps the
 * cover until it is deleted elsewhere.
 */
using UnityEngine;

/// <summary>
/// 特效類別: 監視器畫面遮蔽.
/// </summary>
public class EffectCameraFillColor : EffectBase
{
    Color m_cColor;
    private Texture2D m_cTexture;
    public EffectCameraFillColor()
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
        m_cColor = Color.black;
    }

    // 顯示畫面
    void OnGUI()
    {
        // GUI.color multiplies the drawn texture. It is saved and restored so the black tint does
        // not carry into later GUI drawing.
        Color color = GUI.color;
        GUI.color = m_cColor;

        // No drawing happens while MovieManager.IsPauseAsk is true, which leaves the screen
        // uncovered for those frames.
        if(MovieManager.IsPauseAsk==false)
       GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_cTexture);
        GUI.color = color;
    }
}
