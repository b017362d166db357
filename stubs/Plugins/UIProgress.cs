// Stand-in for the sprite UI kit's progress bar as the game names it (UIProgress): holds a fill value from 0 to 1.
using UnityEngine;

public class UIProgress : AutoSpriteControlBase
{
	[SerializeField] float m_value;

	public float Value
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}
}
