/*
 * The named parts of a role's body (meshes, bones, physics object, ragdoll) by RoleChildType, so
 * the code reaches a part without searching the hierarchy each time.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleChildren
{
	private Dictionary<RoleChildType, GameObject> m_dicChild = new Dictionary<RoleChildType, GameObject>();

	public void SetRoleChild(RoleChildType type, GameObject go)
	{
		m_dicChild[type] = go;
	}

	public void RemoveRoleChild(RoleChildType type)
	{
		m_dicChild.Remove(type);
	}

	public GameObject GetGoByType(RoleChildType type)
	{
		GameObject go;
		if (m_dicChild.TryGetValue(type, out go))
			return go;
		return null;
	}

	public Transform GetTransformByType(RoleChildType type)
	{
		GameObject go = GetGoByType(type);
		return go != null ? go.transform : null;
	}

	public void ClearTable()
	{
		m_dicChild.Clear();
	}
}
