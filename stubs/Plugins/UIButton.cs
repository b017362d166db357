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
		DISABLED,
		CS_NORMAL = NORMAL,
		CS_OVER = OVER,
		CS_PUSHED = ACTIVE,
		CS_DISABLED = DISABLED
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

	protected override void HandleInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE && soundOnOver != null)
			soundOnOver.Play();
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && soundOnClick != null)
			soundOnClick.Play();
	}
}
