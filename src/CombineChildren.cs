/*
 * Merges, at startup, every enabled child mesh into one mesh per shared material, so many
 * renderers draw as a few. Each MeshFilter's mesh is queued under each of its renderer's
 * materials, along with a matrix into this object's local space, and its renderer is switched off.
 * Each material's queue is then combined into a mesh placed on this object when only one material
 * exists, or on a new child object per material otherwise.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour
{

	public bool generateTriangleStrips = true;

	void Start ()
	{
		Component[] filters = GetComponentsInChildren(typeof(MeshFilter));
		// Multiplying this by each filter's localToWorldMatrix below maps that filter's vertices
		// into this object's local space, which is why the combined meshes sit under identity
		// local transforms.
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		Hashtable materialToMesh = new Hashtable();
		for (int i=0;i<filters.Length;i++)
		{
			MeshFilter filter = (MeshFilter)filters[i];
			Renderer curRenderer = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance();
			instance.mesh = filter.sharedMesh;
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null)
			{
				instance.transform = myTransform * filter.transform.localToWorldMatrix;

				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++)
				{
					// A renderer may list more materials than its mesh has submeshes; the extra
					// materials reuse the last submesh, e.g. 3 materials on a 2-submesh mesh give
					// indices 0, 1, 1.
					instance.subMeshIndex = Math.Min(m, instance.mesh.subMeshCount-1);

					ArrayList combines = (ArrayList)materialToMesh[materials[m]];
					if (combines != null)
					{
						combines.Add(instance);
					}
					else
					{
						combines = new ArrayList();
						combines.Add(instance);
						materialToMesh.Add(materials[m], combines);
					}
				}

				curRenderer.enabled = false;
			}
		}

		foreach(DictionaryEntry de in materialToMesh)
		{
			ArrayList elements = (ArrayList)de.Value;
			MeshCombineUtility.MeshInstance[] instances =
				(MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));

			if (materialToMesh.Count == 1) {
				if (GetComponent(typeof(MeshFilter)) == null)
					gameObject.AddComponent(typeof(MeshFilter));

				if (! GetComponent("MeshRenderer"))
					gameObject.AddComponent("MeshRenderer");

				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);

				renderer.material = (Material)de.Key;
				renderer.enabled = true;
			}
			else
			{
				GameObject go = new GameObject("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = (Material)de.Key;
				MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
			}
		}
	}
}
