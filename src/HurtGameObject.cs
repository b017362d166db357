/*
 * Base for objects that can be hit. The defaults apply no damage, report owner id 0 and material
 * type 0, and return null colliders, so subclasses override whichever of these they need.
 */
using UnityEngine;

/// <summary>
/// 受到伤害的类
/// 判定规则做了树形的分级界定
/// </summary>
public class HurtGameObject : MonoBehaviour
{
	public float HurtScale = 1f;

	protected virtual void Start()
	{
		// The component disables itself on start; Hurt and the getters are plain methods, so they
		// stay callable while disabled.
		enabled = false;
	}
	
	/// <summary>
	/// 实际的伤害计算
	/// </summary>
	/// <param name="info"></param>
	public virtual void Hurt(FightInfo info)
	{
	}

	/// <summary>
	/// 返回游戏对象拥有者的ID，用于计算敌我
	/// </summary>
	/// <returns></returns>
	public virtual int GetOwnerID()
	{
		return 0;
	}

	/// <summary>
	/// 返回游戏对象拥有者的材质类型
	/// </summary>
	public virtual int GetBodyMaterialType()
	{
		return 0;
	}

	/// <summary>
	/// 返回可被攻击的Collider表
	/// </summary>
	/// <returns></returns>
	public virtual Collider[] GetCollider()
	{
		return null;
	}
}
