/*
 * Base for detectors built on the object's own collider: checking is switched on and off by
 * enabling that collider. The component itself is disabled on Start, so its Update stays off until
 * a subclass enables it.
 */
using UnityEngine;

/// <summary>
/// 碰撞器碰撞。
/// </summary>

public class CollisionCheckCollider : ColliderCheckObject
{
	protected override void Start()
	{
		base.Start();		
		enabled=false;
	}

	public override void OpenCheck()
	{
		base.OpenCheck();
		collider.enabled=true;
	}

	public override void CloseCheck()
	{
		base.CloseCheck();
		collider.enabled=false;
	}
	/// <summary>
	/// 获取碰撞器。
	/// </summary>
	/// <returns></returns>
	public override Collider[] GetAllCollider()
	{
		if (collider == null)
			return null;
		return new Collider[]{collider};
	}

	public override bool IsChecking()
	{
		// Reads the state from the collider, so it follows OpenCheck and CloseCheck.
		return collider.enabled;
	}
}
