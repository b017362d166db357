/*
 * Detects a chain of rapid presses of one key. The first press calls callDown and starts a timer.
 * Each further press within delta seconds resets the timer. Once the timer reaches delta with no
 * press, callUp runs and the detector waits for a new first press.
 */
using UnityEngine;

/// <summary>
/// new class
/// 快按2下
/// </summary>
public class StageBevButtonTaptap : UpdateBevBase
{
    //回调
    protected Callback<KeyCode> m_callDown;
    protected Callback<KeyCode> m_callUp;

    protected KeyCode m_Key = KeyCode.F;
    private bool m_Start;
    private float m_Time;
    private float m_Delta;

    public StageBevButtonTaptap(KeyCode key, float delta, Callback<KeyCode> callDown, Callback<KeyCode> callUp)
    {
        m_callDown = callDown;
        m_callUp = callUp;
        m_Key = key;
        m_Delta = delta;

        m_Start = false;
        m_Time = 0;

    }

    override public void Reset()
    {
        base.Reset();
        m_Time = 0;
        m_Start = false;
    }

    override public bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        bool Down = false;
        if (Input.GetKeyDown(m_Key))
        {
            Down = true;
        }

        // Both callbacks are called without null checks, so both must be given.
        if (!m_Start)
        {
            if (Down)
            {
                m_callDown(m_Key);
                m_Time = 0;
                m_Start = true;
            }
        }
        else
        {
            // Example: with delta 0.3, presses at 0 s and 0.2 s keep the chain going, and callUp
            // fires about 0.3 s after the second press.
            if (m_Time >= m_Delta)
            {
                BreakDown();
            }
            else
            {
                if (Down)
                {
                    NextCheck();
                }
                m_Time += GameTime.deltaTime;
            }
        }
        return true;
    }

    void BreakDown()
    {
        m_Time = 0;
        m_Start = false;
        m_callUp(m_Key);
    }

    void NextCheck()
    {
        m_Time = 0;
    }
}//class
