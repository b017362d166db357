// Stand-in for the decal system's DecalProjectorBase: one decal's projection box (position, rotation, scale) and settings,
// and the vertices it owns in its DecalsMesh.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	public abstract class DecalProjectorBase
	{
		public Vector3 Position;
		public Quaternion Rotation;
		public Vector3 Scale;
		/// <summary>Surfaces turned further than this many degrees from the projector's up axis get no decal.</summary>
		public float CullingAngle;
		/// <summary>How far the decal's vertices are pushed off the surface along its normals.</summary>
		public float MeshOffset;
		public int UV1RectangleIndex;
		public int UV2RectangleIndex;
		/// <summary>The range of this projector's vertices in its DecalsMesh (upper below lower when it has none).</summary>
		public int DecalsMeshLowerVertexIndex;
		public int DecalsMeshUpperVertexIndex = -1;

		internal int DecalsMeshVertexCount
		{
			get { return DecalsMeshUpperVertexIndex - DecalsMeshLowerVertexIndex + 1; }
		}

		/// <summary>World space to the projector's unit box (-0.5..0.5 on each axis).</summary>
		internal Matrix4x4 WorldToProjectorMatrix
		{
			get { return Matrix4x4.TRS(Position, Rotation, Scale).inverse; }
		}

		internal Matrix4x4 ProjectorToWorldMatrix
		{
			get { return Matrix4x4.TRS(Position, Rotation, Scale); }
		}
	}
}
