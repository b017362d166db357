// Stand-in for UnityEngine.TrailRenderer: holds the settings of a trail; nothing is drawn.
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
		public bool autodestruct;

		public TrailRenderer() { }
	}
}
