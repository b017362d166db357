// Stand-in for UnityEngine.AnimationEvent: a message that a clip sends to its object when play passes its time.
namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName = "";
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
		internal AnimationState m_State;

		public AnimationEvent() { }
	}
}
