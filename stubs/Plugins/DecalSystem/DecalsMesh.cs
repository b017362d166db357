// Stand-in for the decal system's DecalsMesh: the projectors added to it and the surface triangles each one covers
// (world space), which DS_Decals writes into its mesh.
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	public class DecalsMesh
	{
		readonly DS_Decals m_decals;
		readonly List<DecalProjectorBase> m_projectors = new List<DecalProjectorBase>();
		internal readonly List<Vector3> m_vertices = new List<Vector3>();
		internal readonly List<Vector3> m_normals = new List<Vector3>();
		internal readonly List<int> m_triangles = new List<int>();

		public DecalsMesh(DS_Decals decals)
		{
			m_decals = decals;
		}

		/// <summary>The last projector added: the one that Add, the cutter and the offset work on.</summary>
		internal DecalProjectorBase ActiveDecalProjector
		{
			get { return m_projectors.Count > 0 ? m_projectors[m_projectors.Count - 1] : null; }
		}

		public void AddProjector(DecalProjectorBase projector)
		{
			if (projector == null || m_projectors.Contains(projector))
				return;
			projector.DecalsMeshLowerVertexIndex = m_vertices.Count;
			projector.DecalsMeshUpperVertexIndex = m_vertices.Count - 1;
			m_projectors.Add(projector);
		}

		/// <summary>Takes the projector out with its vertices and triangles; later projectors' ranges move down.</summary>
		public void RemoveProjector(DecalProjectorBase projector)
		{
			int at = m_projectors.IndexOf(projector);
			if (at < 0)
				return;
			int lower = projector.DecalsMeshLowerVertexIndex;
			int count = Mathf.Max(0, projector.DecalsMeshVertexCount);
			m_vertices.RemoveRange(lower, count);
			m_normals.RemoveRange(lower, count);
			List<int> kept = new List<int>();
			for (int i = 0; i + 2 < m_triangles.Count; i += 3)
			{
				int a = m_triangles[i], b = m_triangles[i + 1], c = m_triangles[i + 2];
				if (a >= lower && a < lower + count)
					continue;
				kept.Add(a >= lower + count ? a - count : a);
				kept.Add(b >= lower + count ? b - count : b);
				kept.Add(c >= lower + count ? c - count : c);
			}
			m_triangles.Clear();
			m_triangles.AddRange(kept);
			m_projectors.RemoveAt(at);
			for (int i = at; i < m_projectors.Count; i++)
			{
				m_projectors[i].DecalsMeshLowerVertexIndex -= count;
				m_projectors[i].DecalsMeshUpperVertexIndex -= count;
			}
		}

		/// <summary>Adds the mesh's triangles that face the active projector (within its culling angle).</summary>
		public void Add(Mesh mesh, Matrix4x4 worldToMeshMatrix, Matrix4x4 meshToWorldMatrix)
		{
			DecalProjectorBase p = ActiveDecalProjector;
			if (p == null || mesh == null || mesh.vertices == null)
				return;
			Vector3[] v = mesh.vertices;
			int[] tris = mesh.triangles ?? new int[0];
			Vector3 up = (p.Rotation * Vector3.up).normalized;
			float minCos = Mathf.Cos(p.CullingAngle * Mathf.Deg2Rad);
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 a = meshToWorldMatrix.MultiplyPoint(v[tris[i]]);
				Vector3 b = meshToWorldMatrix.MultiplyPoint(v[tris[i + 1]]);
				Vector3 c = meshToWorldMatrix.MultiplyPoint(v[tris[i + 2]]);
				Vector3 n = Vector3.Cross(b - a, c - a).normalized;
				if (Vector3.Dot(n, up) < minCos)
					continue;
				AddTriangle(p, a, b, c, n);
			}
		}

		/// <summary>Adds the active projector's footprint on the terrain: the bottom face of its box.</summary>
		public void Add(Terrain terrain, Matrix4x4 terrainToDecalsMatrix)
		{
			// This stub lays a flat quad on the bottom face of the projector's box and ignores
			// both the terrain's shape and terrainToDecalsMatrix, where the library's decal system
			// fits the decal to the terrain surface.
			DecalProjectorBase p = ActiveDecalProjector;
			if (p == null || terrain == null)
				return;
			Matrix4x4 m = p.ProjectorToWorldMatrix;
			Vector3 c0 = m.MultiplyPoint(new Vector3(-0.5f, -0.5f, -0.5f));
			Vector3 c1 = m.MultiplyPoint(new Vector3(-0.5f, -0.5f, 0.5f));
			Vector3 c2 = m.MultiplyPoint(new Vector3(0.5f, -0.5f, 0.5f));
			Vector3 c3 = m.MultiplyPoint(new Vector3(0.5f, -0.5f, -0.5f));
			Vector3 n = (p.Rotation * Vector3.up).normalized;
			AddTriangle(p, c0, c1, c2, n);
			AddTriangle(p, c0, c2, c3, n);
		}

		void AddTriangle(DecalProjectorBase p, Vector3 a, Vector3 b, Vector3 c, Vector3 n)
		{
			int start = m_vertices.Count;
			m_vertices.Add(a);
			m_vertices.Add(b);
			m_vertices.Add(c);
			for (int k = 0; k < 3; k++)
				m_normals.Add(n);
			m_triangles.Add(start);
			m_triangles.Add(start + 1);
			m_triangles.Add(start + 2);
			p.DecalsMeshUpperVertexIndex = m_vertices.Count - 1;
		}

		/// <summary>Pushes the active projector's vertices off the surface by its MeshOffset.</summary>
		public void OffsetActiveProjectorVertices()
		{
			DecalProjectorBase p = ActiveDecalProjector;
			if (p == null)
				return;
			for (int i = p.DecalsMeshLowerVertexIndex; i <= p.DecalsMeshUpperVertexIndex; i++)
				m_vertices[i] = m_vertices[i] + m_normals[i] * p.MeshOffset;
		}

		/// <summary>Drops the active projector's triangles that lie wholly outside one face of its box.</summary>
		internal void CutActiveProjector()
		{
			// Triangles that cross a face of the box are kept whole here, not clipped at that face
			// as the library's cutter does, so decals can spill up to one triangle past their box.
			DecalProjectorBase p = ActiveDecalProjector;
			if (p == null || p.DecalsMeshVertexCount <= 0)
				return;
			Matrix4x4 toBox = p.WorldToProjectorMatrix;
			int lower = p.DecalsMeshLowerVertexIndex;
			List<Vector3> verts = new List<Vector3>();
			List<Vector3> norms = new List<Vector3>();
			List<int> tris = new List<int>();
			for (int i = 0; i + 2 < m_triangles.Count; i += 3)
			{
				int a = m_triangles[i];
				if (a < lower)
				{
					tris.Add(a);
					tris.Add(m_triangles[i + 1]);
					tris.Add(m_triangles[i + 2]);
					continue;
				}
				Vector3 pa = toBox.MultiplyPoint(m_vertices[a]);
				Vector3 pb = toBox.MultiplyPoint(m_vertices[m_triangles[i + 1]]);
				Vector3 pc = toBox.MultiplyPoint(m_vertices[m_triangles[i + 2]]);
				if (Outside(pa.x, pb.x, pc.x) || Outside(pa.y, pb.y, pc.y) || Outside(pa.z, pb.z, pc.z))
					continue;
				for (int k = 0; k < 3; k++)
				{
					int src = m_triangles[i + k];
					verts.Add(m_vertices[src]);
					norms.Add(m_normals[src]);
					tris.Add(lower + verts.Count - 1);
				}
			}
			m_vertices.RemoveRange(lower, m_vertices.Count - lower);
			m_normals.RemoveRange(lower, m_normals.Count - lower);
			m_vertices.AddRange(verts);
			m_normals.AddRange(norms);
			m_triangles.Clear();
			m_triangles.AddRange(tris);
			p.DecalsMeshUpperVertexIndex = m_vertices.Count - 1;
		}

		static bool Outside(float a, float b, float c)
		{
			return (a < -0.5f && b < -0.5f && c < -0.5f) || (a > 0.5f && b > 0.5f && c > 0.5f);
		}
	}
}
