/*
 * Turns one key into a toggle. Each press flips an on/off flag and passes it to the down callback.
 * Each release passes the current flag to the up callback. Both callbacks are called through
 * EventUtility.SafeDo.
 */
using UnityEngine;

/// <summary>
/// new class
/// 需要再按一次,才能关闭这个等待
/// </summary>
public class StageBevButtonToggle : UpdateBevBase
{
    //回调
    protected Callback<KeyCode, bool> m_callDown;
    protected Callback<KeyCode, bool> m_callUp;

    protected KeyCode m_Key = KeyCode.F;
    private bool m_One;

    public StageBevButtonToggle(KeyCode key, Callback<KeyCode, bool> callDown, Callback<KeyCode, bool> callUp)
    {
        m_callDown = callDown;
        m_callUp = callUp;
        m_Key = key;
    }

    /// <summary>
    /// Turns the flag off; the constructor does not call this, so a new instance starts from the
    /// field's default of false.
    /// </summary>
    override public void Reset()
    {
        base.Reset();
        m_One = false;
    }

    override public bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        if (Input.GetKeyDown(m_Key))
        {
            m_One = !m_One;
            EventUtility.SafeDo(m_callDown, m_Key, m_One);
        }

        if (Input.GetKeyUp(m_Key))
        {
            EventUtility.SafeDo(m_callUp, m_Key, m_One);
        }

        return true;
    }
}//class
