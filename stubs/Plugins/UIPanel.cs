// Stand-in for the sprite UI kit's UIPanel: a group of controls brought in (children shown) and dismissed (children hidden) at once.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	/// <summary>Shows the panel and its children.</summary>
	public void BringIn()
	{
		gameObject.SetActive(true);
		SetChildrenActive(transform, true);
	}

	/// <summary>Hides the panel's children; the panel's own object stays.</summary>
	public void Dismiss()
	{
		SetChildrenActive(transform, false);
	}

	internal static void SetChildrenActive(Transform t, bool on)
	{
		for (int i = 0; i < t.childCount; i++)
			t.GetChild(i).gameObject.SetActive(on);
	}
}
