/*
 * The numbered script runner (GameData.Instance.ScrMan): script modules register a handler under
 * their number; Exec(number, args...) runs it. Level triggers, help events, battle info and the
 * stage save system all go through it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScriptManager
{
	public delegate void ScriptHandler(object[] args);

	private Dictionary<int, ScriptHandler> m_dicHandler = new Dictionary<int, ScriptHandler>();
	private Dictionary<int, string> m_dicName = new Dictionary<int, string>();

	public void Register(int id, string name, ScriptHandler handler)
	{
		m_dicHandler[id] = handler;
		m_dicName[id] = name;
	}

	/// <summary>
	/// Runs script module id with args; false when no module has that number.
	/// </summary>
	public bool Exec(int id, params object[] args)
	{
		ScriptHandler h;
		if (!m_dicHandler.TryGetValue(id, out h) || h == null)
		{
			Debug.Log("ScrMan: no script module " + id);
			return false;
		}
		h(args);
		return true;
	}

	public string GetScrModNameByID(int id)
	{
		string name;
		if (m_dicName.TryGetValue(id, out name))
			return name;
		return string.Empty;
	}
}
