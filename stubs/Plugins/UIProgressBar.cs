// Stand-in for the sprite UI kit's UIProgressBar: holds a fill value from 0 to 1 (Value) and a colour.
using UnityEngine;

public class UIProgressBar : AutoSpriteControlBase
{
	[SerializeField] float m_value;

	public float Value
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}
}
