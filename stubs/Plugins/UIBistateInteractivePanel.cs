// Stand-in for the sprite UI kit's UIBistateInteractivePanel: a panel that is either revealed (children shown) or hidden.
using UnityEngine;

public class UIBistateInteractivePanel : MonoBehaviour
{
	/// <summary>Shows the panel and its children.</summary>
	public void Reveal()
	{
		gameObject.SetActive(true);
		UIPanel.SetChildrenActive(transform, true);
	}

	/// <summary>Hides the panel's children; the panel's own object stays.</summary>
	public void Hide()
	{
		UIPanel.SetChildrenActive(transform, false);
	}
}
