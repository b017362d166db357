// Stand-in for the sprite UI kit's UISlider: holds a value from 0 to 1, shown by its knob; setting it fires the value-changed delegates.
using UnityEngine;

public class UISlider : AutoSpriteControlBase
{
	public float m_value;
	public UIScrollKnob knob;
	public Vector2 knobSize;
	public Vector2 knobColliderSizeFactor = new Vector2(1f, 1f);

	public float Value
	{
		get { return m_value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == m_value)
				return;
			m_value = v;
			PlaceKnob();
			FireValueChanged();
		}
	}

	/// <summary>Shows the slider at that value without telling the delegates.</summary>
	public void UpdateAppearance(float pos)
	{
		m_value = Mathf.Clamp01(pos);
		PlaceKnob();
	}

	internal void SetValueQuietly(float v)
	{
		UpdateAppearance(v);
	}

	void PlaceKnob()
	{
		if (knob == null)
			return;
		knob.m_slider = this;
		knob.SetPosition(m_value);
	}

	// The knob is the UIScrollKnob under the slider; as in the kit, one is made when there is none.
	void Awake()
	{
		if (knob == null)
			knob = GetComponentInChildren<UIScrollKnob>(true);
		if (knob == null)
		{
			GameObject go = new GameObject(name + " - Knob");
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			knob = go.AddComponent<UIScrollKnob>();
		}
		m_value = Mathf.Clamp01(m_value);
		PlaceKnob();
	}
}
