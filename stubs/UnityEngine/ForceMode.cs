// Stand-in for UnityEngine.ForceMode: how Rigidbody.AddForce changes the velocity.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}
}
