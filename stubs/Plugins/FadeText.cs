// Stand-in for the sprite UI kit's FadeText: an EZAnimation that changes a SpriteText's colour over time.
using UnityEngine;

public class FadeText : EZAnimation
{
	SpriteText m_text;
	Color m_start;
	Color m_end;

	/// <summary>Fades the text's colour (to, from or by the given colour) over duration seconds after delay seconds.</summary>
	public static FadeText Do(SpriteText text, ANIM_MODE mode, Color color, Interpolator interp, float duration, float delay, EZAnimCompleteDelegate startDel, EZAnimCompleteDelegate completedDel)
	{
		FadeText anim = new FadeText();
		anim.m_text = text;
		Color current = text != null ? text.Color : Color.white;
		switch (mode)
		{
			case ANIM_MODE.From:
				anim.m_start = color;
				anim.m_end = current;
				break;
			case ANIM_MODE.By:
				anim.m_start = current;
				anim.m_end = current + color;
				break;
			default:
				anim.m_start = current;
				anim.m_end = color;
				break;
		}
		if (text != null)
			text.Color = anim.m_start;
		anim.Begin(duration, delay, interp, startDel, completedDel);
		return anim;
	}

	protected override bool TargetAlive()
	{
		return m_text != null;
	}

	protected override void Apply(float time, float duration)
	{
		m_text.Color = new Color(
			Interp(time, m_start.r, m_end.r, duration),
			Interp(time, m_start.g, m_end.g, duration),
			Interp(time, m_start.b, m_end.b, duration),
			Interp(time, m_start.a, m_end.a, duration));
	}
}
