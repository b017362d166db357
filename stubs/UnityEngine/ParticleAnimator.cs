// Stand-in for UnityEngine.ParticleAnimator (legacy particles): animation settings of an emitter's particles;
// autodestruct is honoured by ParticleEmitter.
namespace UnityEngine
{
	public sealed class ParticleAnimator : Component
	{
		public bool doesAnimateColor = true;
		public Color[] colorAnimation = new Color[] { Color.white, Color.white, Color.white, Color.white, Color.white };
		public Vector3 worldRotationAxis;
		public Vector3 localRotationAxis;
		public float sizeGrow;
		public Vector3 rndForce;
		public Vector3 force;
		public float damping = 1f;
		public bool autodestruct;

		public ParticleAnimator() { }
	}
}
