/*
 * Polls the keyboard each time InputCheck runs and reports presses and releases of a list of keys
 * through two callbacks. ChangeKey replaces the key list and rebuilds a parallel list of pressed
 * flags, one per key at the same index. ChangeCallback swaps the handlers. On a frame where a
 * non-mouse key went down, only key-down events are checked; on any other frame, only key-up
 * events are checked.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>A class of that on button clicked</summary>
public class ButtonClickDownUp : ButtonEventBase
{
	public enum TYPE
	{
		CLICKDOWNUP,
		TAPTAP,
	}
	public TYPE m_Type;
	protected List<KeyCode> m_keys = new List<KeyCode>();
	protected List<bool> m_hasClicked = new List<bool>();
	protected Callback<KeyCode> m_callDown;
	protected Callback<KeyCode> m_callUp;

	public ButtonClickDownUp(KeyCode[] keys, Callback<KeyCode> callDown, Callback<KeyCode> callUp)
	{
		m_callDown = callDown;
		m_callUp = callUp;
		ChangeKey(keys);
	}

	public void ChangeKey(KeyCode[] keys)
	{

		// A null array leaves the current keys and flags untouched. Otherwise the flags are
		// rebuilt with one false entry per key, so both lists keep the same length and indices.
		if (keys != null)
		{
			m_hasClicked = new List<bool>();
			m_keys = new List<KeyCode>(keys);
			for (int i = 0; i < m_keys.Count; i++)
			{
				m_hasClicked.Add(false);
			}
		}
	}

	public void ChangeCallback(Callback<KeyCode> callDown, Callback<KeyCode> callUp)
	{
		m_callDown = callDown;
		m_callUp = callUp;
	}

	/// <summary>
	/// Inputs this instance.
	/// </summary>
	public override void InputCheck()
	{
		// The loops read and write these copies, so a callback that calls ChangeKey partway
		// through does not change the lists this pass is iterating.
		List<KeyCode> keys = new List<KeyCode>(m_keys);
		List<bool> hasClicked = new List<bool>(m_hasClicked);
		List<bool> clickedBefore = m_hasClicked;

		// Mouse buttons 0 to 2 are excluded, so a mouse click alone sends this frame to the key-up
		// branch.
		if (Input.anyKeyDown && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2))
		{
			for (int i = 0; i < keys.Count; i++)
			{
				if (Input.GetKeyDown(keys[i]))
				{
					hasClicked[i] = true;
					m_callDown(keys[i]);
				}
			}
		}
		else
		{
			for (int i = 0; i < keys.Count; i++)
			{
				if (Input.GetKeyUp(keys[i]))
				{
					hasClicked[i] = false;
					m_callUp(keys[i]);
				}
			}
		}
		// This is a reference check. If a callback replaced m_hasClicked through ChangeKey, that
		// newer list is kept instead of being overwritten with flags for the old keys.
		if (m_hasClicked == clickedBefore)
		{
			m_hasClicked = new List<bool>(hasClicked);
		}

	}
}
