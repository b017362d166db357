/*
 * Sweeps a cylinder-shaped region each frame along the object's up axis. A sphere of Radius is
 * cast from the top cap down and from the bottom cap up, and every collider hit is passed to
 * TouchAGameObject between StartHandle and LastHandle.
 */
using UnityEngine;

/// <summary>
/// 该类检测胶囊型物体。
/// </summary>
[AddComponentMenu("碰撞检测/圆柱射线区域")]
public class ColliderCheckColumnRay : ColliderCheckRay
{
	/// <summary>
	/// 检测区域的中心相对物体的偏移值。
	/// </summary>
	public Vector3 Offset;
	/// <summary>
	/// 圆柱形的半径。
	/// </summary>
	public float Radius = 0.5f;
	/// <summary>
	/// 圆柱体的高度。
	/// </summary>
	public float Height = 1f;


	/// <summary>
	/// 检测胶囊体外形。
	/// </summary>
	protected override void Update()
	{
		StartHandle();	
		//中心位置。
		Vector3 pos = transform.TransformPoint(Offset);
		// 半球中心。
		Vector3 top = pos + transform.up * 0.5f * Height;
		// 半球中心。
		Vector3 bottom = top - transform.up * Height;
		
		// With Height 1 and Offset zero, the caps sit 0.5 above and below the centre, and each
		// sweep travels the full 1 unit to the opposite cap. A collider hit from both ends is
		// reported twice.
		RaycastHit[] hits = Physics.SphereCastAll(top, Radius,-transform.up,Height, (int)EffectiveLayer);
		if (hits != null)
		{
			foreach (RaycastHit hit in hits)
			{
				TouchAGameObject(hit.collider,hit.point,hit.normal);
			}
		}
		RaycastHit[] hits2 = Physics.SphereCastAll(bottom, Radius,transform.up,Height, (int)EffectiveLayer);
		if (hits2 != null)
		{
			foreach (RaycastHit hit in hits2)
			{
				TouchAGameObject(hit.collider,hit.point,hit.normal);
			}
		}
		LastHandle();
	}
	

	private void OnDrawGizmos()
	{
		if (!enabled)
			return;
		Gizmos.color = Color.cyan;	
		Vector3 pos = transform.TransformPoint(Offset);
		// The gizmo starts at the bottom cap, the same point the upward sweep starts from.
		GizmosDrawFunction.DrawColumnLine(pos-transform.up*0.5f*Height,transform.up,Height,Radius);
	}
	




}
