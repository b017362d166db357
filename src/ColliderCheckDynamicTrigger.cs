/*
 * Trigger check whose Update nudges the object up and back by a tiny offset each frame. The
 * component is enabled only between OpenCheck and CloseCheck, so the nudging runs only while
 * checking.
 */
using UnityEngine;

/// <summary>
/// 动态触发器，静态触发器无法触发。
/// </summary>
[AddComponentMenu("碰撞检测/触发器(可检测静止物体,需要刚体和碰撞器)")]
public class ColliderCheckDynamicTrigger : ColliderCheckTrigger
{
	private Vector3 positionChange=new Vector3(0,0.000001f,0);

	public override void OpenCheck()
	{
		base.OpenCheck();
		enabled = true;
	}

	public override void CloseCheck()
	{
		base.CloseCheck();
		enabled=false;
	}

	private void Update()
	{
		transform.position+=positionChange;
		// Flipping the sign returns the object to its original height every second frame.
		positionChange=-positionChange;
	}
}
