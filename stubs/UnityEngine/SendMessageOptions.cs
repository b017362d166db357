// Stand-in for UnityEngine.SendMessageOptions: whether SendMessage reports a missing receiver.
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
