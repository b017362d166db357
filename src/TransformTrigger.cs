/*
 * Trigger that teleports the player. It blocks hotkeys, forces idle and fades a white movie
 * overlay in over 1 s, moves the player after 1 s, then after 2 s more fades out and re-enables
 * hotkeys.
 */
using UnityEngine;

/**
	* 直接进行位置设置的触发器
	*/
public class TransformTrigger : GameTrigger 
{
	//位置、旋转坐标设置，直接设置到主角身上
	public Vector3 Position = Vector3.zero;
	public Vector3 Rotation = Vector3.zero;

	void Awake()
	{
		boxCollider = this.GetComponent<BoxCollider>();
        boxCollider.isTrigger = true;
	}
	
	public override void DoScriptMoudle ()
	{
	    if(_count>0 || _count==-1)
		{
			if(Player.Instance!=null)
			{
				KeyManager.hotKeyEnabled = false;
				Player.Instance.modMFS.ChangeState(new ControlEventIdle(true));
				GUIControl.MovieReveal(1.0f, Color.white);
				TimeOutManager.SetTimeOut(transform, 1.0f, new Callback(SetPosition));
			}
		}
	}

	void SetPosition()
	{
		Player.Instance.GetTrans().position = Position;
		// A zero Rotation leaves the player's facing unchanged.
		if(Rotation != Vector3.zero)
			Player.Instance.GetTrans().rotation = Quaternion.Euler(Rotation);
		TimeOutManager.SetTimeOut(transform, 2.0f, new Callback(MovieHide));
	}

	void MovieHide()
	{
		GUIControl.MovieHide(1.0f, Color.white);
		KeyManager.hotKeyEnabled = true;
	}
}
