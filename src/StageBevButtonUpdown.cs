/*
 * Forwards presses and releases of one key to the down and up callbacks on each Update that the
 * base behaviour allows.
 */
using UnityEngine;

/// <summary>
/// new class
/// 任意按键
/// </summary>
public class StageBevButtonUpdown : UpdateBevBase
{
    //回调
    protected Callback<KeyCode> m_callDown;
    protected Callback<KeyCode> m_callUp;

    protected KeyCode m_Key = KeyCode.F;

    public StageBevButtonUpdown(KeyCode key, Callback<KeyCode> callDown, Callback<KeyCode> callUp)
    {
        m_callDown = callDown;
        m_callUp = callUp;
        m_Key = key;
    }

    override public void Reset()
    {
        base.Reset();
    }

    override public bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        // Both callbacks are called directly, so both must be non-null.
        if (Input.GetKeyDown(m_Key))
        {
            m_callDown(m_Key);
        }

        if (Input.GetKeyUp(m_Key))
        {
            m_callUp(m_Key);
        }

        return true;
    }
}//class
