/*
 * Fades the screen out to white. SetParam starts GUIControl.MovieReveal with white, and Update
 * moves a colour from transparent white to opaque white over the lifetime, removing the effect
 * through the effect manager once that lifetime passes. A zero lifetime is never removed by time.
 */
using UnityEngine;

public class EffectCameraFadeOutEx : EffectBase
{
    Color m_cColor;

    public void SetParam(int id, GameObject obj, float time)
    {
        m_sEffectType = 10;
        m_iId = id;
        m_goTarget = obj;
        m_fLastTime = time;
        m_fStartTime = GameTime.time;
        GUIControl.MovieReveal(time, Color.white);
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
        Color start = Color.white;
        start.a = 0.0f;
        m_cColor = Color.Lerp(start, Color.white, fValue);
    }

    // 顯示畫面
    void OnGUI()
    {
        Color color = GUI.color;
        GUI.color = m_cColor;
        GUI.color = color;
    }
}
