/*
 * Sweeps a capsule along the path the object moved since the previous frame. The capsule runs from
 * a cap half a Height behind the old position to one half a Height ahead of the new one. Spheres
 * are cast both ways along it, and every hit is passed to TouchAGameObject between StartHandle and
 * LastHandle.
 */
using UnityEngine;

/// <summary>
/// 该类检测胶囊型物体。
/// </summary>
[AddComponentMenu("碰撞检测/移动圆形")]
public class ColliderCheckMoveColumnRay : ColliderCheckRay
{
	/// <summary>
	/// 上一位置的信息。
	/// </summary>
	private Vector3 lastPos;

	/// <summary>
	/// 圆柱形的半径。
	/// </summary>
	public float Radius = 0.5f;
	/// <summary>
	/// 圆柱体的高度。
	/// </summary>
	public float Height = 1f;

	/// <summary>
	/// 开启时记录位置。
	/// </summary>
	public override void OpenCheck()
	{
		base.OpenCheck();
		// Recording the position on open makes the first sweep start where the object was opened,
		// not where it last checked.
		lastPos=transform.position;

	}
	
	/// <summary>
	/// 检测胶囊体外形。
	/// </summary>
	protected override void Update()
	{
		StartHandle();

		Vector3 pos=transform.position;
		Vector3 direction=(pos-lastPos).normalized;
		if (direction == Vector3.zero)
			direction = transform.up;
			
		// 半球中心。
		Vector3 top = pos+ direction * 0.5f * Height;
		// 半球中心。
		Vector3 bottom = lastPos- direction * 0.5f * Height;
          
		// The length is the move plus Height: moving 2 units with Height 1 gives 3. With no
		// movement, direction falls back to the object's up axis and the length is Height.
		float distance=(top-bottom).magnitude;
		RaycastHit[] hits = Physics.SphereCastAll(top, Radius,-direction,distance, (int)EffectiveLayer);
		if (hits != null)
		{
			foreach (RaycastHit hit in hits)
			{
				TouchAGameObject(hit.collider,hit.point,hit.normal);
			}
		}
		RaycastHit[] hits2 = Physics.SphereCastAll(bottom, Radius,direction,distance, (int)EffectiveLayer);
		if (hits2 != null)
		{
			foreach (RaycastHit hit in hits2)
			{
				TouchAGameObject(hit.collider,hit.point,hit.normal);
			}
		}
		LastHandle();
		// Stored after the casts so the next frame sweeps from here.
		lastPos=transform.position;
	}

	/// <summary>
	/// 绘制,用于测试。
	/// </summary>
	private void OnDrawGizmos()
	{
		if (!enabled)
			return;
		Gizmos.color = Color.cyan;	
		// A zero lastPos is treated as never set, so the gizmo is drawn around the current
		// position.
		if(lastPos==Vector3.zero)
		{
			lastPos=transform.position;
		}
		Vector3 pos=transform.position;

		Vector3 direction=(pos-lastPos).normalized;
		
		// 半球中心。
		Vector3 top = pos+ direction * 0.5f * Height;
		// 半球中心。
		Vector3 bottom = lastPos- direction * 0.5f * Height;
		
		float distance=(top-bottom).magnitude;
		GizmosDrawFunction.DrawColumnLine(bottom,direction,distance,Radius);

    }

}
