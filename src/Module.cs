/*
 * Base of every role module (animation, fight, attribute, buff, skill, MFS controller ...). A module
 * belongs to one role, is added to the role's module list and is found again through
 * Role.GetModule(ModType). The role calls Process every frame and Render after it; Remove when the
 * role is destroyed; Reset when the role is revived.
 */
using UnityEngine;

public class Module
{
	/// <summary>
	/// 模块类型
	/// </summary>
	public MODULE_TYPE ModType;

	/// <summary>
	/// 所属角色
	/// </summary>
	protected Role m_cRole;

	public Module()
	{
	}

	public Module(Role role)
	{
		m_cRole = role;
	}

	public Role Owner
	{
		get { return m_cRole; }
	}

	public virtual bool Init()
	{
		return true;
	}

	public virtual void Process()
	{
	}

	public virtual void Render()
	{
	}

	public virtual bool Remove()
	{
		return true;
	}

	public virtual void Reset()
	{
	}
}
