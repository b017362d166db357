// Stand-in for the mesh-combining standard asset (MeshCombineUtility): joins submeshes, each moved by its matrix, into one mesh.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	/// <summary>One submesh of a mesh and the matrix that places it.</summary>
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	/// <summary>One mesh holding every instance's submesh triangles (as a triangle list; strips are not made).</summary>
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> normals = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<Vector2> uv1 = new List<Vector2>();
		List<Color> colors = new List<Color>();
		List<int> triangles = new List<int>();
		foreach (MeshInstance c in combines)
		{
			if (c.mesh == null)
				continue;
			Vector3[] v = c.mesh.vertices ?? new Vector3[0];
			Vector3[] n = c.mesh.normals;
			Vector2[] t = c.mesh.uv;
			Vector2[] t1 = c.mesh.uv2;
			Color[] col = c.mesh.colors;
			int start = vertices.Count;
			for (int i = 0; i < v.Length; i++)
			{
				vertices.Add(c.transform.MultiplyPoint(v[i]));
				normals.Add(n != null && i < n.Length ? c.transform.MultiplyVector(n[i]).normalized : Vector3.up);
				uv.Add(t != null && i < t.Length ? t[i] : Vector2.zero);
				uv1.Add(t1 != null && i < t1.Length ? t1[i] : Vector2.zero);
				colors.Add(col != null && i < col.Length ? col[i] : Color.white);
			}
			if (c.subMeshIndex < 0 || c.subMeshIndex >= c.mesh.subMeshCount)
				continue;
			foreach (int index in c.mesh.GetTriangles(c.subMeshIndex))
				triangles.Add(index + start);
		}
		Mesh mesh = new Mesh();
		mesh.name = "Combined Mesh";
		mesh.vertices = vertices.ToArray();
		mesh.normals = normals.ToArray();
		mesh.uv = uv.ToArray();
		mesh.uv2 = uv1.ToArray();
		mesh.colors = colors.ToArray();
		mesh.triangles = triangles.ToArray();
		return mesh;
	}
}
