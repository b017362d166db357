/*
 * Fades the screen in from black. SetParam starts GUIControl.MovieHide for the given time and
 * records the start time, and Update removes the effect through the effect manager after that
 * time.
 */
using UnityEngine;

/// <summary>
/// 特效類別: 監視器畫面漸進顯示.
/// </summary>
public class EffectCameraFadeIn : EffectBase
{
    Color m_cColor;

    void Awake()
    {
    }

    /// <summary>
    /// 設定監視器畫面漸進顯示.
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
		GUIControl.MovieHide(time, Color.black);
    }

    void Update()
    {
        if (GameTime.time - m_fStartTime > m_fLastTime && m_fLastTime > 0.0f)
        {
            SingletonMono<EffectManager>.GetInstance().Delete(m_iId);
        }
		
        float fValue = 1.0f;
        if (m_fLastTime != 0.0f)
            fValue = (GameTime.time - m_fStartTime) / m_fLastTime;
		m_cColor = Color.Lerp (Color.black, Color.clear, fValue);
    }

	// 顯示畫面
	void OnGUI ()
    {
		Color color = GUI.color;
		GUI.color = m_cColor;
		GUI.color = color;
	}
}
