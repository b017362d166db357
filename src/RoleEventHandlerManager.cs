/*
 * The events of a role that other code hooks into (Player.EventHandlerManager): the before-hurt
 * handlers run when a hit reaches the role, before its harm is applied (ModFight.Hurt), so that a
 * level component that holds the player (a lever, a QTE) can let go first.
 */
public class RoleEventHandlerManager
{
	private Role m_cRole;
	private event RoleHurtEventHandler m_evBeforeHurt;

	public RoleEventHandlerManager(Role role)
	{
		m_cRole = role;
	}

	public void AddBeforeHurtEvent(RoleHurtEventHandler handler)
	{
		if (handler == null)
			return;
		m_evBeforeHurt -= handler;
		m_evBeforeHurt += handler;
	}

	public void RemoveBeforeHurtEvent(RoleHurtEventHandler handler)
	{
		if (handler != null)
			m_evBeforeHurt -= handler;
	}

	/// <summary>
	/// Runs the before-hurt handlers with the hit (the role is the sender).
	/// </summary>
	public void OnBeforeHurt(FightInfo info)
	{
		RoleHurtEventHandler h = m_evBeforeHurt;
		if (h != null)
			h(m_cRole, new RoleHurtArgs(info));
	}

	public void Clear()
	{
		m_evBeforeHurt = null;
	}
}
