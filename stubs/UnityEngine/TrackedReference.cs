// Stand-in for UnityEngine.TrackedReference: base of AnimationState (compared by reference).
namespace UnityEngine
{
	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) { return exists != null; }
	}
}
