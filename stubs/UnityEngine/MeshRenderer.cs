// Stand-in for UnityEngine.MeshRenderer: a Renderer for the object's MeshFilter mesh.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
		public MeshRenderer() { }
	}
}
