// Stand-in for the messenger asset (Messenger<T>, Messenger<T, U>, Messenger<T, U, V>): named events with typed
// listeners; Broadcast calls every listener of the event in the order they were added.
using System;
using System.Collections.Generic;

static class MessengerEvents
{
	static readonly Dictionary<string, List<Delegate>> s_listeners = new Dictionary<string, List<Delegate>>();

	public static void Add(string eventType, Delegate handler)
	{
		// One event here can hold listeners of different delegate types, where the messenger
		// script this imitates throws when a listener's signature differs from the event's.
		if (handler == null)
			return;
		List<Delegate> list;
		if (!s_listeners.TryGetValue(eventType, out list))
		{
			list = new List<Delegate>();
			s_listeners.Add(eventType, list);
		}
		list.Add(handler);
	}

	// A listener matches when it calls the same method on the same object, whatever its delegate type.
	public static void Remove(string eventType, Delegate handler)
	{
		List<Delegate> list;
		// Removing from an unknown event, or removing a listener that was never added, is silently
		// ignored in this stub, where the messenger script this imitates throws.
		if (handler == null || !s_listeners.TryGetValue(eventType, out list))
			return;
		for (int i = list.Count - 1; i >= 0; i--)
		{
			if (list[i].Method == handler.Method && ReferenceEquals(list[i].Target, handler.Target))
			{
				list.RemoveAt(i);
				break;
			}
		}
		if (list.Count == 0)
			s_listeners.Remove(eventType);
	}

	public static void Broadcast(string eventType, params object[] args)
	{
		List<Delegate> list;
		if (!s_listeners.TryGetValue(eventType, out list))
			return;
		foreach (Delegate d in list.ToArray())
		{
			try
			{
				d.DynamicInvoke(args);
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				if (e.InnerException == null)
					throw;
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}

public static class Messenger<T>
{
	public static void AddListener(string eventType, Action<T> handler) { MessengerEvents.Add(eventType, handler); }
	public static void AddListener(string eventType, Delegate handler) { MessengerEvents.Add(eventType, handler); }
	public static void RemoveListener(string eventType, Action<T> handler) { MessengerEvents.Remove(eventType, handler); }
	public static void RemoveListener(string eventType, Delegate handler) { MessengerEvents.Remove(eventType, handler); }
	public static void Broadcast(string eventType, T arg1) { MessengerEvents.Broadcast(eventType, arg1); }
}

public static class Messenger<T, U>
{
	public static void AddListener(string eventType, Action<T, U> handler) { MessengerEvents.Add(eventType, handler); }
	public static void AddListener(string eventType, Delegate handler) { MessengerEvents.Add(eventType, handler); }
	public static void RemoveListener(string eventType, Action<T, U> handler) { MessengerEvents.Remove(eventType, handler); }
	public static void RemoveListener(string eventType, Delegate handler) { MessengerEvents.Remove(eventType, handler); }
	public static void Broadcast(string eventType, T arg1, U arg2) { MessengerEvents.Broadcast(eventType, arg1, arg2); }
}

public static class Messenger<T, U, V>
{
	public static void AddListener(string eventType, Action<T, U, V> handler) { MessengerEvents.Add(eventType, handler); }
	public static void AddListener(string eventType, Delegate handler) { MessengerEvents.Add(eventType, handler); }
	public static void RemoveListener(string eventType, Action<T, U, V> handler) { MessengerEvents.Remove(eventType, handler); }
	public static void RemoveListener(string eventType, Delegate handler) { MessengerEvents.Remove(eventType, handler); }
	public static void Broadcast(string eventType, T arg1, U arg2, V arg3) { MessengerEvents.Broadcast(eventType, arg1, arg2, arg3); }
}
