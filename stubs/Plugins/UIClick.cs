// Host hook for the sprite UI kit stand-in: the host's `click PATH` clicks the kit control on that object.
using UnityEngine;

public static class UIClick
{
	/// <summary>
	/// Clicks the control on the object: PRESS, TAP and RELEASE in turn, each pointing at the control and hitting
	/// its collider (or its position) (the value-changed delegates and method to invoke follow the TAP). Stops early if the
	/// control is hidden or destroyed by a handler. False when the object holds no active control.
	/// </summary>
	public static bool Click(GameObject go)
	{
		return Send(go, POINTER_INFO.INPUT_EVENT.PRESS, POINTER_INFO.INPUT_EVENT.TAP, POINTER_INFO.INPUT_EVENT.RELEASE);
	}

	/// <summary>
	/// Sends the pointer events to the control on the object (the host's `press` sends PRESS, `lift` RELEASE).
	/// </summary>
	public static bool Send(GameObject go, params POINTER_INFO.INPUT_EVENT[] events)
	{
		if (go == null || !go.activeInHierarchy)
			return false;
		IUIObject control = FindControl(go);
		if (control == null)
			return false;
		foreach (POINTER_INFO.INPUT_EVENT evt in events)
		{
			if (go == null || !go.activeInHierarchy)
				break;
			POINTER_INFO ptr = new POINTER_INFO();
			ptr.evt = evt;
			ptr.targetObj = control;
			ptr.devicePos = Input.mousePosition;
			ptr.hitInfo = HitOn(go);
			control.OnInput(ref ptr);
		}
		return true;
	}

	// A hit on the object's collider (a ray along +z through its centre, as the UI camera looks), else at its position.
	static RaycastHit HitOn(GameObject go)
	{
		RaycastHit hit;
		Collider col = go.GetComponent<Collider>();
		if (col != null)
		{
			Bounds b = col.bounds;
			float back = b.extents.magnitude + 1f;
			Ray ray = new Ray(b.center - Vector3.forward * back, Vector3.forward);
			if (col.Raycast(ray, out hit, back * 2f))
				return hit;
		}
		hit = new RaycastHit();
		hit.point = go.transform.position;
		return hit;
	}

	// The most specific control on the object: a list item, a button, a radio button or tab, a toggle, any other
	// sprite control, then a scroll list.
	static IUIObject FindControl(GameObject go)
	{
		IUIObject c = go.GetComponent<UIListItem>();
		if (c != null) return c;
		c = go.GetComponent<UIButton>();
		if (c != null) return c;
		c = go.GetComponent<UIRadioBtn>();
		if (c != null) return c;
		c = go.GetComponent<UIStateToggleBtn>();
		if (c != null) return c;
		c = go.GetComponent<AutoSpriteControlBase>();
		if (c != null) return c;
		return go.GetComponent<UIScrollList>();
	}
}
