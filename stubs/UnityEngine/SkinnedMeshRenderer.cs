// Stand-in for UnityEngine.SkinnedMeshRenderer: a Renderer holding a mesh, its bones and root bone.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
		public bool updateWhenOffscreen;
		public Bounds localBounds;

		public SkinnedMeshRenderer() { }

		public void BakeMesh(Mesh mesh)
		{
			if (mesh == null || sharedMesh == null)
				return;
			mesh.Clear();
			mesh.vertices = sharedMesh.vertices;
			mesh.normals = sharedMesh.normals;
			mesh.uv = sharedMesh.uv;
			mesh.triangles = sharedMesh.triangles;
		}
	}
}
