/*
 * Watches one key for a fixed time window. Each Update reports presses and releases through the
 * callbacks. Once the accumulated game time reaches the limit, it calls the timeout callback once,
 * disables itself and returns false.
 */
using UnityEngine;

/// <summary>
/// new class
/// 快速点击按键
/// </summary>
public class StageBevButtonClickInTime : UpdateBevBase
{
    public enum State
    {
        None,
        Down,
        Up,
    }
    //回调
    protected Callback<KeyCode> m_callDown;
    protected Callback<KeyCode> m_callUp;
    protected Callback<KeyCode> m_callTimeout;

    protected float m_AfterTime;
    protected float m_Time;
    protected KeyCode m_Key = KeyCode.F;
    State m_State = State.None;

    public StageBevButtonClickInTime(float afterTime, KeyCode key, Callback<KeyCode> callDown, Callback<KeyCode> callUp, Callback<KeyCode> callTimeout)
    {
        m_AfterTime = afterTime;
        m_callDown = callDown;
        m_callUp = callUp;
        m_callTimeout = callTimeout;
        m_Key = key;
        Reset();
    }

    /// <summary>
    /// Restarts the window at zero; the constructor calls it, so a fresh instance starts with no
    /// elapsed time.
    /// </summary>
    override public void Reset()
    {
        base.Reset();
        m_State = State.None;
        m_Time = 0;
        m_State = State.None;
    }

    override public bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        // This check runs before input, so key events on the frame the limit is reached are not
        // reported. With afterTime 0, the timeout fires on the first Update.
        if (m_Time >= m_AfterTime)
        {
            if (m_callTimeout != null)
            {
                m_callTimeout(m_Key);
            }
            Enable = false;
            return false;
        }

        if (Input.GetKeyDown(m_Key))
        {
            if (m_callDown != null)
            {
                m_callDown(m_Key);
            }
        }

        if (Input.GetKeyUp(m_Key))
        {
            if (m_callUp != null)
            {
                m_callUp(m_Key);
            }
        }

        m_Time += GameTime.deltaTime;

        return true;
    }
}//class
