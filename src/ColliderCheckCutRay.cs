/*
 * Simulates a heavy swung weapon by turning the object about world up at angleSpeed each frame and
 * sweeping spheres between the previous frame's weapon line and the current one. Each line from
 * the pivot along forward is sampled into evenly spaced sphere centres. When the turn exceeds the
 * 25 degree step, intermediate lines are rotated in between so no wide wedge goes unchecked.
 * Matching points are swept pairwise in both directions, and the current line is also swept end to
 * end. All hits go to TouchAGameObject between StartHandle and LastHandle.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityUtility;

/// <summary>
/// 该类检测重物体。例如关刀。
/// </summary>
[AddComponentMenu("碰撞检测/圆形挥舞区域")]
public class ColliderCheckCutRay : ColliderCheckRay
{
	/// <summary>
	/// 武器半径，箭头粗细。
	/// </summary>
	public float WeaponRadius = 0.1f;

	/// <summary>
	/// 武器长度。
	/// </summary>
	public float weaponLength = 2f;

    /// <summary>
    /// 旋转角度。
    /// </summary>
	public float angleSpeed = 180f;

	/// <summary>
	/// 切割间隔夹角。
	/// </summary>
	private float angle = 25f;

	/// <summary>
	/// 武器起始角度。
	/// </summary>
	public float startAngle=0f;

	/// <summary>
	/// Number of inner sphere centres per line; replaced in Start from WeaponRadius and
	/// weaponLength.
	/// </summary>
	private int amount = 8;
   	/// <summary>
   	/// Spacing between neighbouring sphere centres, set together with amount.
   	/// </summary>
   	private float distance;

	/// <summary>
	/// Tip position from the previous frame; the current swing is swept back to the line through
	/// it.
	/// </summary>
	private Vector3 lastEndPos;
	private bool firstCheck;

	protected override void Start()
	{
		base.Start();
		CalcutaleAmountAndDistance();
		// Applied once, so the swing starts startAngle degrees about world up from the placed
		// rotation.
		transform.Rotate(Vector3.up,startAngle,Space.World);
	}

	public override void OpenCheck()
	{
		// Makes the next Update take the tip before that frame's rotation as the previous line, so
		// the first sweep covers only one frame of turning.
		firstCheck=false;
		base.OpenCheck();
	}

	public override void CloseCheck()
	{
		base.CloseCheck();
	}
  
	protected override void Update()
	{
		if (!firstCheck)
		{
			lastEndPos=transform.position+transform.forward*weaponLength;
			firstCheck=true;
		}
		//通过每帧旋转武器来模拟挥舞。
		//旋转角度是根据速度计算的，即角速度乘以帧间隔时间。
		float rotateAngle=angleSpeed*GameTime.deltaTime;
		// With angleSpeed 180 and a 0.02 second frame, the weapon turns 3.6 degrees.
		transform.Rotate(Vector3.up,rotateAngle,Space.World);

		//旋转武器
		//转动后Transform的数据。
		Vector3 startPos=transform.position;
		Vector3 endPos=startPos+transform.forward*weaponLength;

		StartHandle();
		//转动后的直线向量。
		Vector3 currentLine=endPos-startPos;
		//上一次的直线向量。
		Vector3 lastTime=lastEndPos-startPos;

		//从起始位置和结束位置创建Vector3[] points，表示中间经过的点。主要用于进行区域判断。
		Vector3[] pointFromStart=GetLinePoints(startPos,endPos,amount,distance);
		Vector3[] pointFromLast=GetLinePoints(startPos,lastEndPos,amount,distance);

		//计算夹角度数
		float localAngle=Vector3.Angle(lastTime,currentLine);
		//当夹角大于切割间隔夹角，将当前点和上一个点之间的数组在增加新的点。
		if (localAngle>angle)
		{
			// For example, a 60 degree turn gives RoundToInt(2.4) − 1 = 1 extra line at 30
			// degrees. A turn between 25 and 37.5 degrees rounds to 1, gives 0, and takes the
			// direct check below.
			int newPointAmount=Mathf.RoundToInt(localAngle/angle)-1;
			if (newPointAmount >= 1)
			{
				float betweenAngle=localAngle/(newPointAmount+1);
				//确保旋转时旋转方向不会发生变化。
				betweenAngle= angleSpeed > 0 ? -betweenAngle : betweenAngle;
				Vector3[] from=pointFromLast;
				if (Application.isEditor)
					Debug.DrawLine(from[0],from[from.Length-1],Color.red);
				
				for (int i=1;i<=newPointAmount;i++)
				{
					// Each intermediate line is the previous direction rotated by i steps about
					// world up and rebuilt at full weaponLength, so from and to always hold
					// the same number of points.
					Vector3[] to=GetRotateVector(betweenAngle*i,lastTime,Vector3.up);
					CheckBetweenArrayPoints(from,to,WeaponRadius);
					from=to;
					if (Application.isEditor)
						Debug.DrawLine(to[0],to[to.Length-1]);
				}
				//最终的排除上最后一次。
				CheckBetweenArrayPoints(from,pointFromStart,WeaponRadius);

			}
			else 
			{
				//角度超过但是不符合添加的条件。
				CheckBetweenArrayPoints(pointFromStart,pointFromLast,WeaponRadius);
			}
		}
		else
		{
			//角度小，直接判断。
			CheckBetweenArrayPoints(pointFromStart,pointFromLast,WeaponRadius);
		}
		// The current line itself is swept as well, so a target lying along the weapon is found
		// even after a tiny turn.
		CheckStartEnd(startPos,endPos);
                                                                                   lastEndPos=endPos;
		LastHandle();
	}

	/// <summary>
	/// 获取角度转动后的向量。
	/// </summary>
	/// <param name="angle">角度。</param>
	/// <param name="starVector">基础向量。</param>
	/// <param name="axe">旋转轴。</param>
	private Vector3[] GetRotateVector(float angle,Vector3 starVector,Vector3 axe)
	{ 
		Vector3 rotate=CMath.RotateVectorByAxe(angle,axe,starVector);
		return GetLinePoints(transform.position,rotate.normalized*weaponLength+transform.position,amount,distance);
	}

	/// <summary>
	/// 检测射线开始点和结束点。
	/// </summary>
	/// <param name="startPos">当前武器转动后开始点。</param>
	/// <param name="endPos">当前武器转动后结束点。</param>
	private void CheckStartEnd(Vector3 startPos, Vector3 endPos)
	{
		Vector3 direction=endPos-startPos;
		//开始的射线
		RaycastHit[] hits=Physics.SphereCastAll(startPos,WeaponRadius,direction,weaponLength,(int)EffectiveLayer);
		if (hits != null)
		{
			foreach (RaycastHit hit in hits)
			{
				TouchAGameObject(hit.collider,hit.point,hit.normal);
			}
		}
       	//结束的射线
		RaycastHit[] hits2=Physics.SphereCastAll(endPos,WeaponRadius,-direction,weaponLength,(int)EffectiveLayer);
		if (hits2!=null)
		{
			foreach (RaycastHit hit in hits2)
			{
				TouchAGameObject(hit.collider,hit.point,hit.normal);
			}
		}
	}

	/// <summary>
	/// 两个数组之间检测碰撞。两个数组的长度必须一致。
	/// </summary>
	/// <param name="from">前面点的数组。</param>
	/// <param name="to">后面点的数组。</param>
	/// <param name="radius">球半径。</param>
	protected void CheckBetweenArrayPoints(Vector3[] from,Vector3[] to,float radius)
	{
		if (from == null || to ==null)
			return;

		// Arrays of different length are skipped silently.
		if (from.Length != to.Length)
			return;

		for (int i=0;i<from.Length;i++)
		{
			//箭头方向。
			Vector3 direction=from[i]-to[i];
			float distance=direction.magnitude;
			// Both casts cover the same segment from opposite ends; a collider found by both is
			// reported twice.
			RaycastHit[] hits2=Physics.SphereCastAll(to[i],radius,direction,distance,EffectiveLayer.value);
			RaycastHit[] hits=Physics.SphereCastAll(from[i],radius,-direction,distance,EffectiveLayer.value);
			if (hits2!=null)
			{
				for (int j=0;j<hits2.Length;j++)
				{
					TouchAGameObject(hits2[j].collider,hits2[j].point,hits2[j].normal);
				}
			}
			if (hits != null)
			{
				for (int j=0;j<hits.Length;j++)
				{
					TouchAGameObject(hits[j].collider,hits[j].point,hits[j].normal);
				}
			}
		}
	}


	/// <summary>
	/// 计算球的数量及间距。
	/// </summary>
	private void CalcutaleAmountAndDistance()
	{
		// For example, WeaponRadius 0.5 and weaponLength 4 give length 2.5, amount 2.5/0.5 + 1 = 6
		// and distance 3/7 ≈ 0.43. GetLinePoints then yields 8 centres evenly spaced from 0.5 to
		// 3.5, closer together than one sphere diameter.
		float length=weaponLength-3*WeaponRadius;
		amount=(int)(length/WeaponRadius)+1;
		distance=(weaponLength-2*WeaponRadius)/(amount+1);

	}

	/// <summary>
	/// 获取区间内按照百分比计算区域位置。
	/// </summary>
	/// <param name="startPoint">开始点。</param>
	/// <param name="endPoint">结束点。</param>
	/// <param name="num">球数量。</param>
	/// <param name="dis">球间距。</param>
	/// <returns>点的向量数组。</returns>
	private Vector3[] GetLinePoints(Vector3 startPoint,Vector3 endPoint,float num,float dis)
	{
		List<Vector3> results=new List<Vector3> ();
		Vector3 direction=(endPoint-startPoint).normalized;
		//将向量距离开始的地方增加半径距离。
		results.Add(startPoint+direction*WeaponRadius);
		for (int i=1;i<=num;i++)
		{
			results.Add(startPoint+direction*(WeaponRadius+i*dis));
		}
		results.Add(startPoint+direction*(weaponLength-WeaponRadius));
		return results.ToArray();
	}

	

	private void OnDrawGizmos()
	{
		if (!enabled)
			return;
		Gizmos.color=Color.cyan;
		Vector3 startPos=transform.position;
		Vector3 endPos=startPos+transform.forward*weaponLength;
		
		//计算球的数量和球之间的距离。
		float length=weaponLength-3*WeaponRadius;
		// Recomputed from the current inspector values, so the gizmo reflects edits made before
		// Start runs.
		float count=(int)(length/WeaponRadius)+1;
		float distance=(weaponLength-2*WeaponRadius)/(count+1);//(count+2)为开始球加末尾球加中间平均分布的数量
		
		Vector3[] testPoints=GetLinePoints(startPos,endPos,count,distance);
		if (testPoints!=null && testPoints.Length>0)
		{
			foreach (Vector3 point in testPoints)
			{
				Gizmos.DrawSphere(point,WeaponRadius);
			}
		}			
		Gizmos.color=Color.red;
		Gizmos.DrawLine(startPos,endPos);
		
	}
}
