// Stand-in for UnityEngine.Motion: base of AnimationClip.
namespace UnityEngine
{
	public class Motion : Object
	{
		public Motion() { }
	}
}
