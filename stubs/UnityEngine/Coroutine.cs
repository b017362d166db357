// Stand-in for UnityEngine.YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate
// and AsyncOperation: the things a coroutine may yield; EngineHost resumes the coroutine when they are done.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator m_Routine;
		internal MonoBehaviour m_Owner;
		internal string m_MethodName;
		internal bool m_Done;
		internal int m_Wait;              // EngineHost.Wait* kind
		internal float m_WaitUntil;       // game time for WaitForSeconds
		internal int m_YieldFrame;        // frame of the last yield
		internal object m_WaitOn;         // Coroutine or AsyncOperation waited for
		internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;

		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_IsDone ? 1f : m_Progress; } }
		public int priority { get; set; }

		internal void Complete()
		{
			m_IsDone = true;
			m_Progress = 1f;
		}
	}
}
