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
	}
}
