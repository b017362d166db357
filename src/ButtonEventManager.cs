/*
 * Runs the key watches (ButtonEventBase) that were started: StartButtonEvent adds one on top,
 * StopButtonEvent ends the latest (Current), and each frame Update lets every running watch check
 * the keys, so a stage puzzle's watch keeps running under the F watch of the QTE it puts the player
 * in. IsChecking tells whether a watch is running.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonEventManager : SingletonMono<ButtonEventManager>
{
	private List<ButtonEventBase> m_Events = new List<ButtonEventBase>();

	public ButtonEventBase Current
	{
		get { return m_Events.Count > 0 ? m_Events[m_Events.Count - 1] : null; }
	}

	public void StartButtonEvent(ButtonEventBase buttonEvent)
	{
		m_Events.Add(buttonEvent);
	}

	public void StopButtonEvent()
	{
		if (m_Events.Count > 0)
		{
			m_Events.RemoveAt(m_Events.Count - 1);
		}
	}

	public bool IsChecking()
	{
		return m_Events.Count > 0;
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
		// A watch started by a callback this frame checks from the next frame on.
		foreach (ButtonEventBase e in m_Events.ToArray())
		{
			if (e != null && m_Events.Contains(e))
			{
				e.InputCheck();
			}
		}
	}
}
