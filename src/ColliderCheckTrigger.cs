/*
 * Reports hits from Unity's trigger messages on this object's collider, which Start turns into a
 * trigger. Enter, stay and exit each forward only the other collider, with no contact point or
 * normal.
 */
using UnityEngine;

/// <summary>
/// 触发器碰撞。需要刚体和碰撞器。
/// </summary>
[AddComponentMenu("碰撞检测/触发器(无法检测静止物体,需要刚体和碰撞器)")]
public class ColliderCheckTrigger : CollisionCheckCollider
{

	protected override void Start()
	{
		base.Start( );
		collider.isTrigger=true;
	}
	public override void OpenCheck()
	{
		base.OpenCheck();
	}

	public override void CloseCheck()
	{
		base.CloseCheck();
	}

	/// <summary>
	/// Unity sends trigger messages even to a disabled component, so these fire whenever the
	/// collider is enabled.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		EventCall(OnHitEnter,this,new HitEventArgs(other));
	}
	
	private void OnTriggerExit(Collider other)
	{
		EventCall(OnHitExit,this,new HitEventArgs(other));
	}
	
	private void OnTriggerStay(Collider other)
	{
		EventCall(OnHitStay,this,new HitEventArgs(other));
	}

}
