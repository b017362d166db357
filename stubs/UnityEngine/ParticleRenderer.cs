// Stand-in for UnityEngine.ParticleRenderer (legacy particles): render settings of an emitter's particles; nothing is drawn.
namespace UnityEngine
{
	public sealed class ParticleRenderer : Renderer
	{
		public float cameraVelocityScale;
		public float lengthScale = 2f;
		public float velocityScale;
		public float maxParticleSize = 0.25f;
		public int uvAnimationXTile = 1;
		public int uvAnimationYTile = 1;
		public float uvAnimationCycles = 1f;

		public ParticleRenderer() { }
	}
}
