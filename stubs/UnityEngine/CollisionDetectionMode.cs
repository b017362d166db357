// Stand-in for UnityEngine.CollisionDetectionMode: held by Rigidbody only.
namespace UnityEngine
{
	public enum CollisionDetectionMode
	{
		Discrete = 0,
		Continuous = 1,
		ContinuousDynamic = 2
	}
}
