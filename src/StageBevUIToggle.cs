/*
 * Shows or hides a toggle-state indicator loaded lazily from a prefab. The indicator is owned per
 * instance or shared through a static among instances created as unique. Show hides it for None
 * and shows the NoColor state for Default. Any other value is passed as its integer straight to
 * SetToggleState. Visibility changes are skipped while a movie plays.
 */
using UnityEngine;

public class StageBevUIToggle : UpdateBevBase
{
	const string PrefabPath = "EZGUI/QuickTimeButton/ToggleState";
	/// <summary>
	/// None (-1) and Default (65535) get special handling in Show. Yellow, White and Red (0, 1, 2)
	/// are cast directly to the int given to SetToggleState.
	/// </summary>
	public enum ColorType { None = -1, Yellow, White, Red, Default = 65535 }

	private Vector3 ShowPos = new Vector3(0, 128.8f, 30);

	GameObject m_GameObject;
	static GameObject m_GameObjectUnique;
	bool m_Unique;

	public StageBevUIToggle() { }
	public StageBevUIToggle(bool unique)
	{
		m_Unique = unique;
	}

	public StageBevUIToggle(bool unique, Vector3 showPos)
	{
		ShowPos = showPos;
		m_Unique = unique;
	}

	public static void ResetAll()
	{
	}

	GameObject GetGameObject()
	{
		GameObject go = m_Unique ? m_GameObjectUnique : m_GameObject;
		if (go != null) return go;

		// Created hidden at ShowPos. Only Show makes it visible.
		go = LoadMachine.InstantiateObject((GameObject)ResourceLoader.Load(PrefabPath, typeof(GameObject)), ShowPos, Quaternion.identity) as GameObject;
		go.SetActive(false);
		if (m_Unique)
		{
			m_GameObjectUnique = go;
		}
		else
		{
			m_GameObject = go;
		}
		return go;
	}

	UIStateToggleBtn GetToggleBtn()
	{
		return GetGameObject().transform.FindChild("Image").GetComponent<UIStateToggleBtn>();
	}

	public void ResetPos(Vector3 pos)
	{
		GetGameObject().transform.position = pos;
	}

	public void Show(ColorType colorType)
	{
		if (colorType == ColorType.None)
		{
			if (!MovieManager.MovieMag.IsPlaying())
			{
				GetGameObject().SetActive(false);
			}
		}
		else if (colorType == ColorType.Default)
		{
			if (!MovieManager.MovieMag.IsPlaying())
			{
				GetGameObject().SetActive(true);
			}
			GetToggleBtn().SetToggleState((int)U2FUishaderType.NoColor);
		}
		else
		{
			if (!MovieManager.MovieMag.IsPlaying())
			{
				GetGameObject().SetActive(true);
			}
			GetToggleBtn().SetToggleState((int)colorType);
		}
	}
}
