// Stand-in for the decal system's DS_Decals: the object whose mesh shows the decals of a DecalsMesh (nothing is drawn).
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	public class DS_Decals : MonoBehaviour
	{
		public Transform CachedTransform
		{
			get { return transform; }
		}

		/// <summary>Writes the decals mesh (in this object's space, white vertex colours) into the mesh of the
		/// MeshFilter on this object or below it; one is added when there is none.</summary>
		public void UpdateDecalsMeshes(DecalsMesh decalsMesh)
		{
			if (decalsMesh == null)
				return;
			MeshFilter filter = GetComponentInChildren<MeshFilter>();
			if (filter == null)
				filter = gameObject.AddComponent<MeshFilter>();
			Mesh mesh = filter.sharedMesh;
			if (mesh == null)
			{
				mesh = new Mesh();
				mesh.name = "Decals Mesh";
				filter.sharedMesh = mesh;
			}
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			int count = decalsMesh.m_vertices.Count;
			Vector3[] vertices = new Vector3[count];
			Vector3[] normals = new Vector3[count];
			Color[] colors = new Color[count];
			for (int i = 0; i < count; i++)
			{
				vertices[i] = toLocal.MultiplyPoint(decalsMesh.m_vertices[i]);
				normals[i] = toLocal.MultiplyVector(decalsMesh.m_normals[i]).normalized;
				colors[i] = Color.white;
			}
			mesh.Clear();
			mesh.vertices = vertices;
			mesh.normals = normals;
			mesh.colors = colors;
			mesh.triangles = decalsMesh.m_triangles.ToArray();
		}
	}
}
