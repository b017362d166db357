/*
 * Detects hits along a rigid straight weapon between StartTrans and EndTrans, working in
 * LateUpdate. Each frame the blade is sampled into sphere centres for the current and previous
 * pose, and matching centres are swept against each other both ways. When the blade turned more
 * than 25 degrees, interpolated poses are inserted so a fast swing leaves no gap. Then the current
 * blade is swept end to end and its pose is stored for the next frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 硬长直(剑,棍棒，警棍)
/// </summary>
[AddComponentMenu("碰撞检测/硬长直(剑)")]
public class ColliderCheckSword : ColliderCheckRay
{
    /// <summary>
    /// 武器半径，箭头粗细。
    /// </summary>
	public float WeaponRadius = 0.05f;
    /// <summary>
    /// 武器起始Trans
    /// </summary>
	public Transform StartTrans;
    /// <summary>
    /// 武器结尾Trans
    /// </summary>
	public Transform EndTrans;

	/// <summary>
	/// 上一次检测时开始点的位置,用于将本次与上次的位置前后相连.
	/// </summary>
	private Vector3 lastStartPosition;
	/// <summary>
	/// 上一次检测时结束点的位置,用于将本次与上次的位置前后相连
	/// </summary>
	private Vector3 lastEndPosition;
	/// <summary>
	/// 用于第一次从碰撞位置开始 进行射线检测
	/// </summary>
	private bool firstCheck;


	/// <summary>
	/// 当出现更大角度进行补点,以防漏检
	/// </summary>
	private float angle = 25;
   
    /// <summary>
    /// (武器长度>=3*武器半径)于是球数量就>=3
    /// </summary>
	private int sphereAmount ;
   
	/// <summary>
	/// 武器长度一分为n段同理
	/// </summary>
	private float sphereDistance;

	private float weaponLength;//武器长度
	protected override void Start()
	{
		base.Start();
		lastStartPosition = StartTrans.position;
		lastEndPosition = EndTrans.position;
		
		CalcutaleAmountAndDistance();
		
	}

    private void CalcutaleAmountAndDistance()
    {
        // Blade length comes from the distance between the transforms when this runs, and
        // GetLinePoints always puts the last centre at this length. For example, length 2 and
        // WeaponRadius 0.25 give 6 inner spheres spaced 1.5/7 ≈ 0.21 apart, with centres from 0.25
        // to 1.75.
        weaponLength = (StartTrans.position - EndTrans.position).magnitude;
        float length = weaponLength - 3 * WeaponRadius;
        sphereAmount = (int)(length / WeaponRadius) + 1;
        sphereDistance = (weaponLength - 2 * WeaponRadius) / (sphereAmount + 1);
    }
	/// <summary>
	/// 获取区间内按照百分比计算区域位置
	/// </summary>
	/// <returns>点的向量数组</returns>
	private Vector3[] GetLinePoints(Vector3 startPoint,Vector3 endPoint,float amount,float dis)
	{
		List<Vector3> results=new List<Vector3> ();
		Vector3 direction=(endPoint-startPoint).normalized;
		//将向量距离开始的地方增加半径距离
		results.Add(startPoint+direction*WeaponRadius);
		for (int i=1;i<=amount;i++)
		{
			results.Add(startPoint+direction*(WeaponRadius+i*dis));
		}
		results.Add(startPoint+direction*(weaponLength-WeaponRadius));
		return results.ToArray();
	}
	
	public override void OpenCheck()
	{
		firstCheck=false;
		// Clearing firstCheck and running LateUpdate at once resets the previous pose to the
		// current one, so the first sweep does not stretch from where the blade was when last
		// closed. If the component is still disabled, the reset waits for the next LateUpdate.
		LateUpdate();
		base.OpenCheck();
	}
	
	public override void CloseCheck()
	{
		base.CloseCheck();
	}
	
	
	/// <summary>
	/// Runs after animation has posed the frame, so StartTrans and EndTrans give this frame's
	/// blade.
	/// </summary>
	protected  void LateUpdate()
	{
		if (!enabled)
		{
			return;
		}
		if(StartTrans==null || EndTrans==null)
		{
			return;
		}
		if (!firstCheck)
		{
			lastStartPosition=StartTrans.position;
			lastEndPosition=EndTrans.position;
			firstCheck=true;
		}	
		StartHandle();
		Vector3[] points=GetLinePoints(StartTrans.position,EndTrans.position,sphereAmount,sphereDistance);
		if (points==null)
			return;
		Vector3[] lastPoints=GetLinePoints(lastStartPosition,lastEndPosition,sphereAmount,sphereDistance);
        if (Application.isEditor)
        {
            Debug.DrawLine(points[0], points[points.Length - 1]);
            Debug.DrawLine(lastPoints [0], lastPoints [lastPoints.Length - 1]);
        }
		//角度偏量
		float frameangle=Vector3.Angle(EndTrans.position-StartTrans.position,lastEndPosition-lastStartPosition);
		if (frameangle>angle)
		{
			Vector3[] fromPoints=points;
			
			// For example, a 60 degree turn gives RoundToInt(2.4) = 2 and one middle pose at
			// progress 0.5, checked current → middle → previous. A turn below 37.5 degrees rounds
			// to 1 and takes the direct check.
			int totalAmount=Mathf.RoundToInt(frameangle/angle);
			//如果角度差>=2倍angle
			if(totalAmount>=2)
			{
				float innerProgress=1.0f/totalAmount;
				//则多增加(totalAmount-1)组点集(-1为因为final部分重复)
				for (int i=1;i<totalAmount;i++)
				{
					// progress runs from the current pose (0) toward the previous one (1).
					Vector3[]middlePoints =GetMiddleArray(StartTrans.position,EndTrans.position,lastStartPosition,lastEndPosition,sphereAmount,innerProgress*i);
	                if (Application.isEditor)
	                {
	                    Debug.DrawLine(middlePoints[0], middlePoints[middlePoints.Length - 1]);
	                }
					CheckBetweenArrayPoints(fromPoints,middlePoints,WeaponRadius);
					fromPoints=middlePoints;
				}
				// Closes the chain by sweeping from the last middle pose to the previous frame's
				// pose.
				CheckBetweenArrayPoints(fromPoints,lastPoints,WeaponRadius);
			}
			else 
			{
				CheckBetweenArrayPoints(points,lastPoints,WeaponRadius);
			}
			
		}
		else
		{
			CheckBetweenArrayPoints(points,lastPoints,WeaponRadius);
            if (Application.isEditor)
            {
                Debug.DrawLine(lastPoints[0], lastPoints[lastPoints.Length - 1]);
                Debug.DrawLine(points[0], points[points.Length - 1]);
            }
		}
        Vector3 direction = EndTrans.position - StartTrans.position;
        float distance = direction.magnitude;
		//开始的射线
		RaycastHit[] hits=Physics.SphereCastAll(StartTrans.position,WeaponRadius,direction,distance, (int)EffectiveLayer);
		if (hits != null)
		{
			foreach (RaycastHit hit in hits)
			{
				TouchAGameObject(hit.collider,hit.point,hit.normal);
			}
		}
       	//结束的射线
        RaycastHit[] hits2 = Physics.SphereCastAll(EndTrans.position, WeaponRadius,-direction, distance, (int)EffectiveLayer);
		if (hits2 != null)
		{
			foreach (RaycastHit hit in hits2)
			{
				TouchAGameObject(hit.collider,hit.point,hit.normal);
			}
		}
		LastHandle();
		//记录位置
		lastStartPosition=StartTrans.position;
		lastEndPosition=EndTrans.position;
	}
    
    /// <summary>
    /// (两组点一一对应进行SphereCastAll)
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="radius"></param>
	protected void CheckBetweenArrayPoints(Vector3[] from,Vector3[] to,float radius)
	{
		if (from == null || to ==null)
			return;
		// Arrays of different length are skipped silently. Every array built in this class comes
		// from GetLinePoints with the same amount, so each holds amount + 2 points.
		if (from.Length != to.Length)
			return;
		for (int i=0;i<from.Length;i++)
		{
	        if (Application.isEditor)
	        {
	            Debug.DrawLine(from[i], to[i]); 
	        }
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
    /// 根据中间progress获取中间数组
    /// </summary>
    /// <param name="fromStart"></param>
    /// <param name="fromEnd"></param>
    /// <param name="toStart"></param>
    /// <param name="toEnd"></param>
    /// <param name="amount"></param>
    /// <param name="progress"></param>
    /// <returns></returns>
	protected Vector3[] GetMiddleArray(Vector3 fromStart,Vector3 fromEnd,Vector3 toStart,Vector3 toEnd,int amount,float progress)
	{
		Vector3 middleStart=GetBetweenPoint(fromStart,toStart,progress);
		Vector3 middleEnd=GetBetweenPoint(fromEnd,toEnd,progress);
		// The middle blade keeps the current blade's length and points from the interpolated start
		// toward the interpolated end. At progress 0.5, its start is halfway between the current
		// and previous start positions.
		Vector3 direction=(middleEnd-middleStart).normalized*(fromStart-fromEnd).magnitude;
		return GetLinePoints(middleStart,direction+middleStart,amount,sphereDistance);
	}
	
    /// <summary>
    /// 获取中间点
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="progress"></param>
    /// <returns></returns>
	protected Vector3 GetBetweenPoint(Vector3 from,Vector3 to,float progress)
	{
		// Linear interpolation: progress 0 returns from and 1 returns to.
		Vector3 direction=(to-from)*progress;
		return direction+from;
	}
	
	private void OnDrawGizmos()
	{
		if (!enabled)
			return;
		if(StartTrans==null || EndTrans==null)
		{
			return;
		}
        // Recomputed so edits to the transforms or radius show in the gizmos; this also overwrites
        // the values LateUpdate uses.
        CalcutaleAmountAndDistance();
		Vector3[] pointsOne=GetLinePoints(StartTrans.position,EndTrans.position, sphereAmount, sphereDistance);
        Vector3[] pointsTwo=GetLinePoints(lastStartPosition, lastEndPosition, sphereAmount, sphereDistance);
		Gizmos.color=Color.cyan;
		for(int i=0;i<pointsOne.Length;i++)
		{
			Gizmos.DrawWireSphere(pointsOne[i],WeaponRadius);
			Gizmos.DrawWireSphere(pointsTwo[i],WeaponRadius);
		}
	}
}
