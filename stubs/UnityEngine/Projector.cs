// Stand-in for UnityEngine.Projector: a projector's frustum settings and material; nothing is drawn.
namespace UnityEngine
{
	public sealed class Projector : Behaviour
	{
		public float nearClipPlane = 0.1f;
		public float farClipPlane = 100f;
		public float fieldOfView = 60f;
		public float aspectRatio = 1f;
		public bool orthographic;
		public float orthographicSize = 10f;
		public int ignoreLayers;
		public Material material;

		public Projector() { }
	}
}
