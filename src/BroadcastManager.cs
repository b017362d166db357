/*
 * Keeps the fight-camera areas of the current level by id. A FightCameraArea adds itself when the
 * level starts (AddArea) and leaves when destroyed (RemoveArea); skills ask for an area by the id
 * in their table row (GetArea) to apply a camera feature. Null for an id the level does not hold.
 */
using System.Collections.Generic;

public class BroadcastManager
{
	private static BroadcastManager s_Instance;
	private Dictionary<int, FightCameraArea> m_Areas = new Dictionary<int, FightCameraArea>();

	public static BroadcastManager Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new BroadcastManager();
			}
			return s_Instance;
		}
	}

	public void AddArea(int id, FightCameraArea area)
	{
		m_Areas[id] = area;
	}

	public void RemoveArea(int id)
	{
		m_Areas.Remove(id);
	}

	public FightCameraArea GetArea(int id)
	{
		FightCameraArea area;
		if (m_Areas.TryGetValue(id, out area) && area != null)
		{
			return area;
		}
		return null;
	}

	/// <summary>
	/// Forgets the areas of the level that is being left.
	/// </summary>
	public void Clear()
	{
		m_Areas.Clear();
	}
}
