/*
 * Combines every ColliderCheckObject under this object into one hit source. On Start it takes over
 * each part's enter and exit callbacks and layer mask, then counts, per touched GameObject, how
 * many part contacts are still open. Enter is raised only for the first contact and exit only when
 * the last one leaves, while stay is raised every frame for each GameObject still counted. Opening
 * and closing are passed down to every part.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 混合碰撞。将多部分的碰撞结合在一起。
/// </summary>
[AddComponentMenu("碰撞检测/混合碰撞")]
public class ColliderCheckCombine : ColliderCheckObject
{
	/// <summary>
	/// 子物体所有检测
	/// </summary>
	private ColliderCheckObject[] checks;
	/// <summary>
	/// 子物体中的所有碰撞
	/// </summary>
	private Collider[] colliders;
	/// <summary>
	/// 已经碰上的物体的碰撞计数。
	/// </summary>
	private Dictionary<int,int> touchedCollidersCount=new Dictionary<int, int>();
	/// <summary>
	/// 已经碰上的物体的参数。
	/// </summary>
	private Dictionary<int,HitEventArgs> touchedCollidersEventArgs=new Dictionary<int, HitEventArgs>();

	protected override void Start()
	{
		base.Start();
		FindPart();
		//将子物体中的碰撞检测的回调换掉，改为组合回调。
		if (checks == null)
			return;
		// GetComponentsInChildren also returns this component itself, so it is skipped and never
		// hooked to its own handlers.
		foreach (ColliderCheckObject check in checks)
		{
			if (check!=this)
			{
				check.OnHitEnter=OnHitEnterAGameObject;
				check.OnHitExit=OnHitExitAGameObject;
				check.EffectiveLayer=EffectiveLayer;
			}
		}
	}

	/// <summary>
	/// 找到分部的所有部件。
	/// </summary>
	private void FindPart()
	{
		// Both arrays are filled once and cached, so parts added later are not picked up.
		// OpenCheck, CloseCheck and GetAllCollider call this too, so the arrays exist even when
		// those run before Start.
		if (checks==null)
		{
			checks=GetComponentsInChildren<ColliderCheckObject>();
		}
		if (colliders==null)
		{
			colliders=GetComponentsInChildren<Collider>();
			if (colliders!=null)
			{
				//这里是为了防止部件之间互相碰撞。
				for (int i=0;i<colliders.Length-1;i++)
				{
					for (int j=i+1;j<colliders.Length;j++)
					{
						colliders[i].enabled=true;
						colliders[j].enabled=true;
						// Every pair of entries is paired: with colliders A, B, C, the pairs A–B,
						// A–C and B–C ignore each other. With zero or one collider the loop does not run.
						Physics.IgnoreCollision(colliders[i],colliders[j],true);
					}
				}
			}
		}
	}

  
	private void Update()
	{
		if (OnHitStay==null)
			return;
		foreach (HitEventArgs hitevent in touchedCollidersEventArgs.Values)
		{
			// The arguments stored at the first enter are reused, so the hit point and normal are
			// those of first contact.
			if (hitevent!=null && hitevent.collider!=null)
				EventCall(OnHitStay, this, hitevent);
		}
	}
   
	


	public override void CloseCheck()
	{
		// Unity's overloaded equality is true once the component is destroyed, so closing a
		// destroyed combiner does nothing.
		if (this==null)
			return;
		base.CloseCheck();
		enabled=false;
		// Counts are dropped here without raising OnHitExit for GameObjects still being touched.
		touchedCollidersCount.Clear();
		touchedCollidersEventArgs.Clear();
		FindPart();
		if (checks==null)
			return;
		foreach (ColliderCheckObject check in checks) 
		{
			if (check!=this)
			{
				check.CloseCheck();
			}
		}
	}

	/// <summary>
	/// 开启检测。
	/// </summary>
	public override void OpenCheck()
	{
		base.OpenCheck();
		FindPart();
		enabled=true;
		if (checks==null)
			return;
		foreach (ColliderCheckObject check in checks) 
		{
			if (check!=this)
			{
				check.OpenCheck();
			}
		}
	}

	/// <summary>
	/// 当子物体碰到一个物体的时候。
	/// </summary>
	/// <param name="e">碰撞信息</param>
	private void OnHitEnterAGameObject(object sender, HitEventArgs e)
	{
		if (e.collider == null)
			return;
		if (IsMyCollider(e.collider))
			return;
		// Counting is per GameObject. For example, two parts entering the same enemy give 1 then
		// 2; the first exit lowers it to 1, and only the second raises OnHitExit. Exits for ids
		// never counted are ignored.
		int id=e.collider.gameObject.GetInstanceID();
		if (!touchedCollidersCount.ContainsKey(id))
		{
			touchedCollidersCount.Add(id,1);
			EventCall(OnHitEnter, this, e);
			touchedCollidersEventArgs.Add(id,e);
		}
		else
		{
			touchedCollidersCount[id]++;
		}
	}

	/// <summary>
	/// 当离开一个物体的时候。
	/// </summary>
	/// <param name="e">碰撞信息。</param>
	private void OnHitExitAGameObject(object sender, HitEventArgs e)
	{
		if (e.collider == null)
			return;
		int id=e.collider.gameObject.GetInstanceID();
		if (touchedCollidersCount.ContainsKey(id))
		{
			if (touchedCollidersCount[id]==1)
			{
				EventCall(OnHitExit, this, e);
				touchedCollidersCount.Remove(id);
				touchedCollidersEventArgs.Remove(id);
			}
			else
			{
				touchedCollidersCount[id]--;
			}
		}		
	}

	/// <summary>
	/// 获取本体中所有碰撞。
	/// </summary>
	/// <returns>本部分所有碰撞器。</returns>
	public override Collider[] GetAllCollider()
	{
		FindPart();
		return colliders;
	}

	/// <summary>
	/// 碰撞器是否本实体的碰撞器。
	/// </summary>
	/// <param name="collider">碰撞器</param>
	/// <returns>是否是自己的。</returns>
	private bool IsMyCollider(Collider collider)
	{
		if (colliders == null)
			return false;
		foreach (Collider c in colliders)
		{
			if (c == collider)
				return true;
		}
		return false;
	}
}
