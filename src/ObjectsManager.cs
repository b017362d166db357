/*
 * Distance-culls registered scene objects around the player on a throttled timer. Process is meant
 * to run every frame. It always counts down the lifetime of items in the Culling state, but it
 * re-evaluates item states only once every PROCESS_TIME seconds, and only after a player has been
 * found. An item that leaves CULL_DISTANCE first enters Culling with a CULL_LIFETIME grace period
 * and is disabled only when that runs out. Coming back into range re-enables it at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


 

public class ObjectsManager
{


	static float CULL_DISTANCE = 70;

	public static float CULL_LIFETIME = 5;

	public static float PROCESS_TIME = 1.5f; // 处理时间

	public float NextProcessTime;

	List<CullableItem> CullableItemList = new List<CullableItem> ();

	Player player;

	Camera MainCamera;

	public void Init(){
		player = SceneManager.RoleMan.GetPlayer ();
		if (player == null) {
			Logger.LogWarning ("Can't Find Player!");
		}
		MainCamera = Camera.mainCamera;
		if (MainCamera == null) {
			Logger.LogWarning ("Can't Find Camera!");
		}
	}

	public void Clear(){
		CullableItemList.Clear ();
	}



	/// <summary>
	/// Uses world-space distance between the two positions. An item exactly 70 units away still
	/// counts as in range. Returns false while no player is known.
	/// </summary>
	public bool InRange(CullableItem item){
		if (player == null || item == null) {
			return false;
		}
		float dist = Vector3.Distance (player.GetPos (),item.GetPos ());
		if (dist <= CULL_DISTANCE) {
			return true;
		}
		return false;
	}


	/// <summary>
	/// Duplicate registrations are ignored, so each item is handled at most once per pass.
	/// </summary>
	public void AddItem(CullableItem item){
		if (!CullableItemList.Contains(item)) {
			CullableItemList.Add(item);
		}
	}

	public void DelItem(CullableItem item){
		if (CullableItemList.Contains(item)) {
			CullableItemList.Remove(item);
		}
	}

	public void UpdateItemLifeTime(){
		for (int i = 0; i < CullableItemList.Count; i++) {
			if (CullableItemList[i] !=null && CullableItemList [i].State == CullState.Culling && CullableItemList [i].lifeTime > 0) {
				CullableItemList[i].lifeTime -= GameTime.deltaTime;		
			}
		}
	}


	public void Process(){
		UpdateItemLifeTime ();
		if (NextProcessTime > 0) {
			NextProcessTime -= GameTime.deltaTime;
		} else {
			if (player == null) {
				player = SceneManager.RoleMan.GetPlayer ();
			} else {
				UpdateItemState();
				NextProcessTime = PROCESS_TIME;
			}
		}
	}

	/// <summary>
	/// Null or destroyed entries are removed after the loop, because removing inside the foreach
	/// would invalidate the enumerator. Near items are skipped. For example, an item leaves range
	/// with lifeTime 0, becomes Culling with lifeTime 5, and is disabled on the first pass after
	/// about 5 seconds of decrement.
	/// </summary>
	public void UpdateItemState(){
		List<CullableItem> DelList = new List<CullableItem> ();
				foreach (CullableItem item in CullableItemList) {
						if (item == null || item.gameObject == null) {
								DelList.Add (item);
						} else {
			if(item.cullType == Cullable_Type.Near)
							continue;
								if (InRange (item)) {
										if (item.State != CullState.NotCull) {
												item.LogicEnable ();
												item.State = CullState.NotCull;
												item.lifeTime = 0;
										}
								} else {
										if (item.State == CullState.NotCull && item.lifeTime == 0) {
												item.State = CullState.Culling;
												item.lifeTime = CULL_LIFETIME;
										}
										if (item.State == CullState.Culling && item.lifeTime <= 0) {
												item.LogicDiable ();
												item.State = CullState.Culled;
												item.lifeTime = 0;
										}
								}
						}
				}
				foreach (CullableItem item in DelList) {
						CullableItemList.Remove (item);
				}

	}
}
