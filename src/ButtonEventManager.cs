/*
 * Runs one key watch (ButtonEventBase) at a time: StartButtonEvent replaces the running one,
 * StopButtonEvent ends it, and each frame Update lets it check the keys. IsChecking tells whether a
 * watch is running.
 */
using UnityEngine;

public class ButtonEventManager : SingletonMono<ButtonEventManager>
{
	private ButtonEventBase m_Current;

	public ButtonEventBase Current
	{
		get { return m_Current; }
	}

	public void StartButtonEvent(ButtonEventBase buttonEvent)
	{
		m_Current = buttonEvent;
	}

	public void StopButtonEvent()
	{
		m_Current = null;
	}

	public bool IsChecking()
	{
		return m_Current != null;
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		DontDestroyOnLoad(gameObject);
	}

	private void Update()
	{
		ButtonEventBase current = m_Current;
		if (current != null)
		{
			current.InputCheck();
		}
	}
}
