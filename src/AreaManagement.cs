/*
 * The trigger areas of the current level (GameData.Instance.AreaMan): each TriggerMoudle registers
 * its box (id, world position, size, prefab name) when it starts. The areas are found by id or by
 * a point inside them; a level change clears them.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaManagement
{
	private Dictionary<int, TriggerMoudle.AreaContent> m_dicArea = new Dictionary<int, TriggerMoudle.AreaContent>();

	/// <summary>
	/// Adds an area, replacing the one with the same id.
	/// </summary>
	public void AddArea(TriggerMoudle.AreaContent area)
	{
		if (area != null)
			m_dicArea[area.vAreaID] = area;
	}

	public TriggerMoudle.AreaContent GetArea(int id)
	{
		TriggerMoudle.AreaContent area;
		return m_dicArea.TryGetValue(id, out area) ? area : null;
	}

	public void Clear()
	{
		m_dicArea.Clear();
	}
}
