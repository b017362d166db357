// Stand-in for UnityEngine.Event: the GUI event of the current frame, made from the host's Input: a key that went
// down this frame (KeyDown with its keyCode), else a mouse button that went down or up (MouseDown/MouseUp), else Repaint.
using System;

namespace UnityEngine
{
	public sealed class Event
	{
		static Event s_Current;
		static int s_Frame = -1;
		static readonly KeyCode[] s_Keys = (KeyCode[])Enum.GetValues(typeof(KeyCode));

		public EventType type = EventType.Repaint;
		public KeyCode keyCode;
		public char character;
		public Vector2 mousePosition;
		public Vector2 delta;
		public int button;
		public int clickCount;
		public EventModifiers modifiers;
		public string commandName = "";
		public float pressure;

		public Event() { }

		public Event(Event other)
		{
			if (other == null)
				return;
			type = other.type;
			keyCode = other.keyCode;
			character = other.character;
			mousePosition = other.mousePosition;
			delta = other.delta;
			button = other.button;
			clickCount = other.clickCount;
			modifiers = other.modifiers;
			commandName = other.commandName;
		}

		/// <summary>This frame's event (built from Input on first use in a frame); settable like Unity's.</summary>
		public static Event current
		{
			// Never null in this stub. Each frame it builds one event from Input on first use.
			// Unity gives null outside OnGUI and sends several events per frame (Layout, Repaint
			// and input events).
			get
			{
				if (s_Current == null || s_Frame != Time.frameCount)
				{
					s_Current = FromInput();
					s_Frame = Time.frameCount;
				}
				return s_Current;
			}
			set
			{
				s_Current = value;
				s_Frame = Time.frameCount;
			}
		}

		static Event FromInput()
		{
			Event e = new Event();
			Vector3 m = Input.mousePosition;
			e.mousePosition = new Vector2(m.x, Screen.height - m.y);
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) e.modifiers |= EventModifiers.Shift;
			if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) e.modifiers |= EventModifiers.Control;
			if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)) e.modifiers |= EventModifiers.Alt;
			foreach (KeyCode k in s_Keys)
			{
				if (k == KeyCode.None || k >= KeyCode.Mouse0)
					continue;
				if (Input.GetKeyDown(k))
				{
					e.type = EventType.KeyDown;
					e.keyCode = k;
					if ((int)k >= 32 && (int)k <= 126)
						e.character = (char)k;
					else if (k == KeyCode.Return || k == KeyCode.KeypadEnter)
						e.character = '\n';
					return e;
				}
			}
			for (int b = 0; b < 3; b++)
			{
				if (Input.GetMouseButtonDown(b))
				{
					e.type = EventType.MouseDown;
					e.button = b;
					// Always 1 here. Unity counts successive clicks, giving 2 for a double click.
					e.clickCount = 1;
					return e;
				}
				if (Input.GetMouseButtonUp(b))
				{
					e.type = EventType.MouseUp;
					e.button = b;
					return e;
				}
			}
			foreach (KeyCode k in s_Keys)
			{
				if (k == KeyCode.None || k >= KeyCode.Mouse0)
					continue;
				if (Input.GetKeyUp(k))
				{
					e.type = EventType.KeyUp;
					e.keyCode = k;
					return e;
				}
			}
			return e;
		}

		public bool shift { get { return (modifiers & EventModifiers.Shift) != 0; } }
		public bool control { get { return (modifiers & EventModifiers.Control) != 0; } }
		public bool alt { get { return (modifiers & EventModifiers.Alt) != 0; } }
		public bool command { get { return (modifiers & EventModifiers.Command) != 0; } }
		public bool numeric { get { return (modifiers & EventModifiers.Numeric) != 0; } }

		public void Use() { type = EventType.Used; }
	}
}
