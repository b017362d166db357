/*
 * The parent object of the level's scripted ambience widgets (FantasyWorld.Instance.ExcuteObject):
 * FantasyExecute puts each widget it spawns under it. It belongs to the loaded level and is made
 * again after a level load.
 */
using UnityEngine;

public class FantasyWorld
{
	private static FantasyWorld s_cInstance;

	public static FantasyWorld Instance
	{
		get
		{
			if (s_cInstance == null)
				s_cInstance = new FantasyWorld();
			return s_cInstance;
		}
	}

	private GameObject m_goExcute;

	public GameObject ExcuteObject
	{
		get
		{
			if (m_goExcute == null)
				m_goExcute = new GameObject("FantasyWorld");
			return m_goExcute;
		}
	}
}
