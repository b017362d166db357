// Stand-in for the sprite UI kit's UIRadioBtn: an on/off button; turning one on turns off the others of its group.
using UnityEngine;

public class UIRadioBtn : AutoSpriteControlBase
{
	/// <summary>Buttons under the same parent with the same group number form one group.</summary>
	public int radioGroup;
	[SerializeField] bool m_value;

	public bool Value
	{
		get { return m_value; }
		set
		{
			m_value = value;
			if (value)
				TurnOffOthers();
		}
	}

	void TurnOffOthers()
	{
		Transform parent = transform.parent;
		if (parent == null)
			return;
		for (int i = 0; i < parent.childCount; i++)
		{
			foreach (UIRadioBtn other in parent.GetChild(i).GetComponents<UIRadioBtn>())
			{
				if (other != this && other.radioGroup == radioGroup)
					other.m_value = false;
			}
		}
	}

	/// <summary>A tap turns the button on.</summary>
	protected override void HandleInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			Value = true;
	}
}
