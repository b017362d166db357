// Stand-in for the sprite UI kit's UIPanelTab: a radio-style tab that shows or hides its panel.
using UnityEngine;

public class UIPanelTab : UIRadioBtn
{
	/// <summary>The panel the tab opens and closes.</summary>
	public UIPanel panel;
	public bool panelIsShowing;

	/// <summary>Brings the panel in when panelIsShowing, else dismisses it.</summary>
	public void DoPanelStuff()
	{
		if (panel == null)
			return;
		if (panelIsShowing)
			panel.BringIn();
		else
			panel.Dismiss();
	}

	/// <summary>A tap turns the tab on and opens its panel, or closes it when it is open.</summary>
	protected override void HandleInput(ref POINTER_INFO ptr)
	{
		base.HandleInput(ref ptr);
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			panelIsShowing = !panelIsShowing;
			DoPanelStuff();
		}
	}
}
