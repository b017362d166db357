/*
 * Fades the screen in from white. SetParam starts GUIControl.MovieHide with white for the given
 * time, and Update moves a colour from opaque white to transparent white, removing the effect
 * through the effect manager once the lifetime passes.
 */
using UnityEngine;

public class EffectCameraFadeInEx : EffectBase
{
    Color m_cColor;

    public void SetParam(int id, GameObject obj, float time)
    {
        m_sEffectType = 10;
        m_iId = id;
        m_goTarget = obj;
        m_fLastTime = time;
        m_fStartTime = GameTime.time;
        GUIControl.MovieHide(time, Color.white);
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
        Color end = Color.white;
        end.a = 0.0f;
        m_cColor = Color.Lerp(Color.white, end, fValue);
    }

    // 顯示畫面
    void OnGUI()
    {
        Color color = GUI.color;
        GUI.color = m_cColor;
        GUI.color = color;
    }
}
