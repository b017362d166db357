/*
 * Sets the system cursor on every GUI pass while the static _bShow is true, using the pressed
 * texture while any mouse button is held.
 */
using UnityEngine;

public class MouseImage : GUIBase {
	
	private Texture2D _mouseNor;  
    private Texture2D _mouseDown;
    public static bool _bShow = false;

	void Start () {
		_mouseNor = (Texture2D)ResourceLoader.Load("EZGUI/Main/Mouse1", typeof(Texture2D));
		_mouseDown = (Texture2D)ResourceLoader.Load("EZGUI/Main/Mouse2", typeof(Texture2D));		
	}
	
	void OnGUI () 
	{
        if (_bShow == false)
        {
            return;
        }
        // The hotspot is the texture's top-left corner.
        if (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2))
            Cursor.SetCursor(_mouseDown, Vector3.zero, CursorMode.Auto);
        else
            Cursor.SetCursor(_mouseNor, Vector3.zero, CursorMode.Auto);
	}
}
