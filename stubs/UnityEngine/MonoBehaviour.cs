// Stand-in for UnityEngine.MonoBehaviour: script base class; messages (Awake, Start, Update...) are called
// by name by EngineHost; coroutines and Invoke run from the frame step on game time.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			return EngineHost.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			System.Reflection.MethodInfo mi = EngineHost.FindMethod(GetType(), methodName, value);
			if (mi == null || !typeof(IEnumerator).IsAssignableFrom(mi.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = mi.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)mi.Invoke(this, args);
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				EngineHost.ReportException(e.InnerException ?? e);
				return null;
			}
			if (routine == null) return null;
			return EngineHost.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, methodName, null, null); }
		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, null, routine, null); }
		public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, null, null, routine); }
		public void StopAllCoroutines() { EngineHost.StopAllCoroutines(this); }

		// ---- invoke ----

		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return EngineHost.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
	}
}
