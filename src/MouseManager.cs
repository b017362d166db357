/*
 * The cursor switch. Screens that want the mouse (menus, message boxes, maps) call ShowCursor(true)
 * and ShowCursor(false) when they close. The state is kept here for the cursor drawers and the
 * host; there is no drawn cursor while it is off.
 */
using UnityEngine;

public class MouseManager
{
	private static bool s_bShowCursor;

	public static void ShowCursor(bool bShow)
	{
		s_bShowCursor = bShow;
	}
}
