// Stand-in for the sprite UI kit's POINTER_INFO: what one pointer event tells a control's input delegates.
using UnityEngine;

public struct POINTER_INFO
{
	/// <summary>The kinds of pointer event a control reports.</summary>
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		DOUBLE_PRESS,
		RELEASE,
		TAP,
		MOVE,
		MOVE_OFF,
		RELEASE_OFF,
		RELEASE_OUTSIDE,
		RELEASE_ALL_OFF,
		DRAG,
		RIGHT_TAP
	}

	public INPUT_EVENT evt;
	/// <summary>The control the pointer is on.</summary>
	public IUIObject targetObj;
	/// <summary>Where the pointer hit the control.</summary>
	public RaycastHit hitInfo;
	public Vector3 devicePos;
	public Ray ray;
}
