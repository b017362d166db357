/*
 * A key watch that fires once: the first time its key goes down it takes itself off the
 * ButtonEventManager and calls the key-down callback (which may arm a new watch).
 */
using UnityEngine;

public class ButtonOnceEvent : ButtonEventBase
{
	private Callback m_KeyDownCall;

	public ButtonOnceEvent(KeyCode key) : base(key)
	{
	}

	public void SetKeyDownCall(Callback call)
	{
		m_KeyDownCall = call;
	}

	public override void InputCheck()
	{
		base.InputCheck();
		if (!m_bKeyDown)
		{
			return;
		}
		ButtonEventManager manager = SingletonMono<ButtonEventManager>.GetInstance();
		if (manager.Current == this)
		{
			manager.StopButtonEvent();
		}
		if (m_KeyDownCall != null)
		{
			m_KeyDownCall();
		}
	}
}
