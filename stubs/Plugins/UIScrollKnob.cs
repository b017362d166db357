// Stand-in for the sprite UI kit's UIScrollKnob: the knob of a UISlider, placed along the slider by its value.
using UnityEngine;

public class UIScrollKnob : UIButton
{
	internal UISlider m_slider;

	/// <summary>Puts the knob at that fraction (0..1) of its slider's width.</summary>
	public void SetPosition(float pos)
	{
		pos = Mathf.Clamp01(pos);
		float w = m_slider != null ? m_slider.width : 0f;
		Vector3 p = transform.localPosition;
		p.x = (pos - 0.5f) * w;
		transform.localPosition = p;
	}
}
