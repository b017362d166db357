/*
 * Fades the screen out to black. SetParam starts GUIControl.MovieReveal with black for the given
 * time, and Update removes the effect through the effect manager after that time.
 */
using UnityEngine;

/// <summary>
/// 特效類別: 監視器畫面漸暗.
/// </summary>
public class EffectCameraFadeOut : EffectBase
{
    Color m_cColor;

    void Awake()
    {

    }

    /// <summary>
    /// 設定畫面漸暗.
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
		GUIControl.MovieReveal(time, Color.black);
    }

    void Update()
    {
        if (GameTime.time - m_fStartTime > m_fLastTime && m_fLastTime > 0.0f)
        {
            SingletonMono<EffectManager>.GetInstance().Delete(m_iId);
        }
		
        float fValue = 1.0f;
        if(m_fLastTime!=0.0f)
            fValue = (GameTime.time - m_fStartTime) / m_fLastTime;
		m_cColor = Color.Lerp (Color.clear, Color.black, fValue);
    }

	// 顯示畫面
	void OnGUI ()
    {
		Color color = GUI.color;
		GUI.color = m_cColor;
		GUI.color = color;
	}
}
