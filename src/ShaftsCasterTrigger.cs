/*
 * Trigger that, when its script module runs and a player exists, moves the sun shafts effect's sun
 * transform to Position.
 */
using UnityEngine;

/**
	* 广播光线位置设置的触发器
	*/
public class ShaftsCasterTrigger : GameTrigger 
{
	//广播光线位置设置
	public Vector3 Position = Vector3.zero;

	void Awake()
	{
		boxCollider = this.GetComponent<BoxCollider>();
        boxCollider.isTrigger = true;
	}
	
	public override void DoScriptMoudle ()
	{
	    if(_count>0 || _count==-1)
		{
			if(Player.Instance!=null && CameraEffectManager.sunShafts.sunTransform)
			{
				CameraEffectManager.sunShafts.sunTransform.position = Position;
			}
		}
	}
}
