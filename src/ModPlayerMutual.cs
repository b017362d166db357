/*
 * The player's module for the objects it can interact with (Player.ModMutual): a PlayerMutualObject
 * registers when the player enters its trigger (AddMutualObject) and leaves when the player walks
 * out (RemoveMutualObject). Only one object is checked (waits for the interact key) at a time: the
 * newest one in reach; when it leaves, the one before it is checked again.
 */
using System.Collections.Generic;

public class ModPlayerMutual : Module
{
	private List<PlayerMutualObject> m_lstObject = new List<PlayerMutualObject>();

	public ModPlayerMutual(Role role) : base(role)
	{
		ModType = MODULE_TYPE.MT_PLAYERMUTUAL;
	}

	/// <summary>
	/// The object being checked, null when none is in reach.
	/// </summary>
	public PlayerMutualObject Current
	{
		get { return m_lstObject.Count > 0 ? m_lstObject[m_lstObject.Count - 1] : null; }
	}

	public void AddMutualObject(PlayerMutualObject obj)
	{
		if (obj == null)
			return;
		PlayerMutualObject old = Current;
		if (old == obj)
			return;
		m_lstObject.Remove(obj);
		if (old != null && old.IsInChecking() && !old.IsInMutual())
			old.StopChecking();
		m_lstObject.Add(obj);
		if (!obj.IsInChecking())
			obj.StartChecking();
	}

	public void RemoveMutualObject(PlayerMutualObject obj)
	{
		if (obj == null)
			return;
		bool wasCurrent = Current == obj;
		if (!m_lstObject.Remove(obj))
			return;
		if (wasCurrent)
			CheckCurrent();
	}

	private void CheckCurrent()
	{
		PlayerMutualObject cur = Current;
		if (cur != null && !cur.IsInChecking())
			cur.StartChecking();
	}

	/// <summary>
	/// Drops the objects that were destroyed.
	/// </summary>
	public override void Process()
	{
		bool changed = false;
		for (int i = m_lstObject.Count - 1; i >= 0; i--)
		{
			if (m_lstObject[i] == null)
			{
				m_lstObject.RemoveAt(i);
				changed = true;
			}
		}
		if (changed)
			CheckCurrent();
	}

	public override bool Remove()
	{
		m_lstObject.Clear();
		return true;
	}

	public override void Reset()
	{
		m_lstObject.Clear();
	}
}
