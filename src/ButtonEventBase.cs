/*
 * One key watch run by ButtonEventManager each frame. The base watches a single key and records
 * whether it went down this frame (IsKeyDown) and is held (IsKeyHold); subclasses such as
 * ButtonClickDownUp override InputCheck with their own rules.
 */
using UnityEngine;

public class ButtonEventBase
{
	protected KeyCode m_Key = KeyCode.None;
	protected bool m_bKeyDown;
	protected bool m_bKeyHold;

	public ButtonEventBase()
	{
	}

	public ButtonEventBase(KeyCode key)
	{
		m_Key = key;
	}

	public KeyCode Key
	{
		get { return m_Key; }
	}

	public bool IsKeyDown
	{
		get { return m_bKeyDown; }
	}

	public bool IsKeyHold
	{
		get { return m_bKeyHold; }
	}

	public virtual void InputCheck()
	{
		if (m_Key == KeyCode.None)
		{
			return;
		}
		m_bKeyDown = InputManager.GetKeyDown(m_Key);
		m_bKeyHold = InputManager.GetKey(m_Key);
	}
}
