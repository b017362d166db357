/*
 * The QTE inputs by the key id that the QTE table rows carry. An id is the key's code (102 is F,
 * 32 is Space); the button is made on first use and kept. icon is the prompt prefab that a QTE
 * input step shows over its target (a QTEIcon object).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QTEButtonManager
{
	public const string ICON_PATH = "EZGUI/QTE/QTEIcon";

	private Dictionary<int, QTEButtonBase> m_Buttons = new Dictionary<int, QTEButtonBase>();
	private GameObject m_Icon;

	public GameObject icon
	{
		get
		{
			if (m_Icon == null)
			{
				m_Icon = ResourceLoader.Load(ICON_PATH, typeof(GameObject)) as GameObject;
			}
			return m_Icon;
		}
	}

	/// <summary>
	/// The button for a key id; null when the id names no key.
	/// </summary>
	public QTEButtonBase GetQTEButtonByID(int id)
	{
		QTEButtonBase button;
		if (m_Buttons.TryGetValue(id, out button))
		{
			return button;
		}
		if (id <= 0 || !Enum.IsDefined(typeof(KeyCode), id))
		{
			Debug.LogWarning("QTEButtonManager: no key for QTE key id " + id);
			return null;
		}
		button = new QTEButtonBase(id, (KeyCode)id);
		m_Buttons.Add(id, button);
		return button;
	}
}
