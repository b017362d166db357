/*
 * Remembers the starting state of registered animation and particle components (whether each is
 * enabled, playing or emitting), so that a reused or newly cloned object can be put back into that
 * state: CheckStateControl restores every registered component under the given object.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ComponentStateControl
{
	private static Dictionary<Component, bool> m_dicState = new Dictionary<Component, bool>();

	public static void AddStateControl(Component comp)
	{
		if (comp == null || m_dicState.ContainsKey(comp))
			return;
		m_dicState[comp] = GetState(comp);
	}

	public static void CheckStateControl(GameObject go)
	{
		if (go == null)
			return;
		foreach (Component comp in go.GetComponentsInChildren<Component>(true))
		{
			bool state;
			if (comp != null && m_dicState.TryGetValue(comp, out state))
				SetState(comp, state);
		}
	}

	private static bool GetState(Component comp)
	{
		if (comp is Animation)
			return ((Animation)comp).enabled;
		if (comp is ParticleSystem)
			return ((ParticleSystem)comp).isPlaying || ((ParticleSystem)comp).playOnAwake;
		if (comp is ParticleEmitter)
			return ((ParticleEmitter)comp).emit;
		if (comp is Behaviour)
			return ((Behaviour)comp).enabled;
		return true;
	}

	private static void SetState(Component comp, bool state)
	{
		if (comp is Animation)
			((Animation)comp).enabled = state;
		else if (comp is ParticleSystem)
		{
			if (state)
				((ParticleSystem)comp).Play();
			else
				((ParticleSystem)comp).Stop();
		}
		else if (comp is ParticleEmitter)
			((ParticleEmitter)comp).emit = state;
		else if (comp is Behaviour)
			((Behaviour)comp).enabled = state;
	}
}
