// Stand-in for UnityEngine.EventType: the kind of a GUI Event (the lower-case names are Unity's old spellings).
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseMove = 2,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		ScrollWheel = 6,
		Repaint = 7,
		Layout = 8,
		DragUpdated = 9,
		DragPerform = 10,
		DragExited = 15,
		Ignore = 11,
		Used = 12,
		ValidateCommand = 13,
		ExecuteCommand = 14,
		ContextClick = 16,
		mouseDown = 0,
		mouseUp = 1,
		mouseDrag = 3,
		keyDown = 4,
		keyUp = 5,
		scrollWheel = 6,
		repaint = 7,
		layout = 8,
		dragUpdated = 9,
		dragPerform = 10,
		ignore = 11,
		used = 12
	}

	[System.Flags]
	public enum EventModifiers
	{
		None = 0,
		Shift = 1,
		Control = 2,
		Alt = 4,
		Command = 8,
		Numeric = 16,
		CapsLock = 32,
		FunctionKey = 64
	}
}
