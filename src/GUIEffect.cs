/*
 * One row of the GUI effect table (GUIEffectConfig): the effect's id, its kind, the resource path
 * and the local placement under the control it decorates. ResObject is the resource, loaded on
 * first use; _object holds an object made from it that the table owns.
 */
using UnityEngine;

public class GUIEffect
{
	public enum EffectType
	{
		ET_NONE = 0,
		ET_PARTICLE = 1,
		ET_PREFAB = 2,
	}

	public int ID;
	public EffectType Type;
	public string Path;
	public Vector3 LocalPosition;
	public Vector3 LocalScale = Vector3.one;
	public Vector3 LocalRotation;
	public GameObject _object;

	private Object m_ResObject;

	public Object ResObject
	{
		get
		{
			if (m_ResObject == null && !string.IsNullOrEmpty(Path))
			{
				m_ResObject = ResourceLoader.Load(Path, typeof(GameObject));
			}
			return m_ResObject;
		}
		set
		{
			m_ResObject = value;
		}
	}
}
