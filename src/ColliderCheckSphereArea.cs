/*
 * Each frame reports every collider on EffectiveLayer that overlaps a sphere of Radius at the
 * object's position. An overlap test gives no contact, so the point and normal are passed as
 * Vector3.zero.
 */
using UnityEngine;

[AddComponentMenu("碰撞检测/圆形区域检测")]
public class ColliderCheckSphereArea : ColliderCheckRay
{
	/// <summary>
	/// 检测球半径。
	/// </summary>
	public float Radius = 0.5f;



	private void Update()
	{
		StartHandle();
		//球检测
		Collider[] targetColliders = Physics.OverlapSphere(transform.position, Radius,(int)EffectiveLayer);//所有碰撞

		if (targetColliders == null)
			return;
		foreach (Collider collider in targetColliders)
		{
			//触发检测到碰撞
			TouchAGameObject(collider , Vector3.zero,Vector3.zero);
		}
		LastHandle();
	}

	/// <summary>
	/// 在场景视图观察碰撞状况
	/// </summary>
	private void OnDrawGizmos()
	{
		if (!enabled)
			return;
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(transform.position, Radius);
	}
}
