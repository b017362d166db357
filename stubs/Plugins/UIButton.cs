// Stand-in for the sprite UI kit's UIButton: a clickable sprite with a label, a look state and click sounds.
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	/// <summary>The look of the button. The CS_ names are the same states under their other names.</summary>
	public enum CONTROL_STATE
	{
		NORMAL,
		OVER,
		ACTIVE,
		DISABLED
	}

	public AudioSource soundOnOver;
	public AudioSource soundOnClick;
	[SerializeField] CONTROL_STATE m_ctrlState = CONTROL_STATE.NORMAL;

	public CONTROL_STATE controlState
	{
		get { return m_ctrlState; }
	}

	/// <summary>Changes the look; a disabled control keeps the state it has.</summary>
	public void SetControlState(CONTROL_STATE s)
	{
		if (!controlIsEnabled)
			return;
		m_ctrlState = s;
	}

	/// <summary>
	/// The control reacts and its delegates run, then its look follows the pointer as the kit's does: pressed or
	/// dragged it is ACTIVE until the pointer is let go (through the click's TAP), over it OVER, let go or moved off
	/// NORMAL. A DISABLED look stays.
	/// </summary>
	public override void OnInput(ref POINTER_INFO ptr)
	{
		base.OnInput(ref ptr);
		if (m_ctrlState == CONTROL_STATE.DISABLED)
			return;
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
			case POINTER_INFO.INPUT_EVENT.DRAG:
				SetControlState(CONTROL_STATE.ACTIVE);
				break;
			case POINTER_INFO.INPUT_EVENT.MOVE:
				SetControlState(CONTROL_STATE.OVER);
				break;
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			case POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE:
				SetControlState(CONTROL_STATE.NORMAL);
				break;
		}
	}

	protected override void HandleInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE && soundOnOver != null)
			soundOnOver.Play();
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && soundOnClick != null)
			soundOnClick.Play();
	}
}
