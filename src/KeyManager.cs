/*
 * The hotkey registry. Screens bind UI keys (addUIKey: Esc, C, B, K, M ...), level objects bind
 * normal play keys (addNormalKey), tools bind Ctrl+key (addCtrlKey). Each frame Update calls the
 * callback of every bound key that went down. KeyGroupMask switches whole groups off (a message
 * box or a QTE sets None); hotKeyEnabled off (a menu, a dialogue, a feature state) stops the play
 * keys while the UI keys still answer, so the key that opened a menu also closes it. controlRole is
 * the role the player's keys drive (the player, or the role it is bound to).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KeyManager : MonoBehaviour
{
	[Flags]
	public enum eKeyGroupMask
	{
		None = 0,
		Normal = 1,
		UI = 2,
		Ctrl = 4,
		All = Normal | UI | Ctrl,
	}

	public static bool hotKeyEnabled = true;
	public static eKeyGroupMask KeyGroupMask = eKeyGroupMask.All;
	public static Role controlRole;

	private static Dictionary<KeyCode, Callback> s_UIKeys = new Dictionary<KeyCode, Callback>();
	private static Dictionary<KeyCode, Callback> s_NormalKeys = new Dictionary<KeyCode, Callback>();
	private static Dictionary<KeyCode, Callback> s_CtrlKeys = new Dictionary<KeyCode, Callback>();

	/// <summary>
	/// Binds a UI key; a second binding of the same key replaces the first.
	/// </summary>
	public static void addUIKey(KeyCode key, Callback call)
	{
		s_UIKeys[key] = call;
	}

	public static void removeUIKey(KeyCode key)
	{
		s_UIKeys.Remove(key);
	}

	public static void addNormalKey(KeyCode key, Callback call)
	{
		s_NormalKeys[key] = call;
	}

	public static void removeNormalKey(KeyCode key)
	{
		s_NormalKeys.Remove(key);
	}

	/// <summary>
	/// Binds Ctrl+key.
	/// </summary>
	public static void addCtrlKey(KeyCode key, Callback call)
	{
		s_CtrlKeys[key] = call;
	}

	/// <summary>
	/// Forgets every binding (a new game).
	/// </summary>
	public static void Clear()
	{
		s_UIKeys.Clear();
		s_NormalKeys.Clear();
		s_CtrlKeys.Clear();
		hotKeyEnabled = true;
		KeyGroupMask = eKeyGroupMask.All;
	}

	private void Update()
	{
		CheckKeys();
	}

	/// <summary>
	/// Calls the bound callbacks of the keys that went down this frame.
	/// </summary>
	public static void CheckKeys()
	{
		if (!InputManager.enableInput || KeyGroupMask == eKeyGroupMask.None)
		{
			return;
		}
		bool ctrl = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
		if (ctrl)
		{
			if ((KeyGroupMask & eKeyGroupMask.Ctrl) != 0)
			{
				Fire(s_CtrlKeys);
			}
			return;
		}
		if ((KeyGroupMask & eKeyGroupMask.UI) != 0)
		{
			Fire(s_UIKeys);
		}
		if ((KeyGroupMask & eKeyGroupMask.Normal) != 0 && hotKeyEnabled)
		{
			Fire(s_NormalKeys);
		}
	}

	private static void Fire(Dictionary<KeyCode, Callback> keys)
	{
		if (keys.Count == 0)
		{
			return;
		}
		// A callback may bind or free keys, so the pressed ones are collected first.
		List<Callback> calls = new List<Callback>();
		foreach (KeyValuePair<KeyCode, Callback> pair in keys)
		{
			if (pair.Value != null && Input.GetKeyDown(pair.Key))
			{
				calls.Add(pair.Value);
			}
		}
		foreach (Callback call in calls)
		{
			try
			{
				call();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
