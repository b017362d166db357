// Stand-in for the sprite UI kit's UIStateToggleBtn: a button with several named states; each tap moves to the next one.
using UnityEngine;

public class UIStateToggleBtn : AutoSpriteControlBase
{
	/// <summary>The names of the states, in order.</summary>
	public string[] States = new string[] { "On", "Off" };
	public int curStateIndex;
	public bool ignoreClipping;
	public AudioSource soundToPlay;

	/// <summary>The current state's number.</summary>
	public int StateNum
	{
		get { return curStateIndex; }
	}

	/// <summary>Moves to that state without telling the delegates.</summary>
	public void SetToggleState(int s)
	{
		int count = States != null ? States.Length : 0;
		curStateIndex = count > 0 ? Mathf.Clamp(s, 0, count - 1) : 0;
	}

	/// <summary>A tap moves to the next state (after the last, the first).</summary>
	protected override void HandleInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		int count = States != null ? States.Length : 0;
		curStateIndex = count > 0 ? (curStateIndex + 1) % count : 0;
		if (soundToPlay != null)
			soundToPlay.Play();
	}
}
