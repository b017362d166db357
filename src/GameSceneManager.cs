/*
 * At Awake, hands any legacy animation or particle components on this object to
 * ComponentStateControl. ObjectState pairs a GameObject with a flag, and ClearDate resets them to
 * null and true.
 */
using UnityEngine;

//记录所有游戏状态和脚本状态， 在需要的时候重新初始化状态
public class ComponentStateRegister : MonoBehaviour
{
	void Awake()
	{
		if ( animation != null )
			ComponentStateControl.AddStateControl( animation );

		if ( particleSystem != null )
			ComponentStateControl.AddStateControl( particleSystem );

		if ( particleEmitter != null )
			ComponentStateControl.AddStateControl( particleEmitter );

		if ( GetComponent<ParticleAnimator>() != null )
			ComponentStateControl.AddStateControl( GetComponent<ParticleAnimator>() );
	}
}

public class ObjectState
{
	public GameObject Obj;
	public bool ObjState;
	public ObjectState() { }

	public void ClearDate()
	{
		Obj = null;
		ObjState = true;
	}
}
