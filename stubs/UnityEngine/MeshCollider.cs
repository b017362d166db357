// Stand-in for UnityEngine.MeshCollider: tested as the bounds of its mesh (a unit box while the mesh is a blank placeholder).
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;
		public bool smoothSphereCollisions;

		public MeshCollider() { }

		internal override Bounds ComputeBounds()
		{
			if (sharedMesh != null && sharedMesh.vertexCount > 0)
			{
				Bounds local = sharedMesh.bounds;
				return BoxBounds(local.center, local.size);
			}
			return BoxBounds(Vector3.zero, Vector3.one);
		}
	}
}
