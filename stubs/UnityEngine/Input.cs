// Stand-in for UnityEngine.Input: keyboard and mouse state fed by the host (PressKey, HoldKey, ReleaseKey,
// SetMousePosition, SetMouseButton); edge states (Down/Up) last exactly one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Key and mouse state comes only from the host calls below, not from devices as in Unity;
	/// BeginFrame turns the queued calls into held, down and up sets, so a key passed to PressKey
	/// before frame N reads as down in frame N and up in frame N+1.
	/// </summary>
	public sealed class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		static readonly List<KeyCode> s_PendingDown = new List<KeyCode>();
		static readonly List<KeyCode> s_PendingUp = new List<KeyCode>();
		static readonly HashSet<KeyCode> s_PressedOnce = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_ReleaseNextFrame = new HashSet<KeyCode>();
		static Vector3 s_MousePosition;
		static Vector3 s_LastFrameMouse;
		static Vector3 s_MouseDelta;

		// ---- host side ----

		/// <summary>The key goes down in the next frame and up in the frame after.</summary>
		public static void PressKey(KeyCode key)
		{
			s_PendingDown.Add(key);
			s_PressedOnce.Add(key);
		}

		/// <summary>The key goes down in the next frame and stays held until ReleaseKey.</summary>
		public static void HoldKey(KeyCode key)
		{
			s_PendingDown.Add(key);
			s_PressedOnce.Remove(key);
		}

		/// <summary>The key goes up in the next frame.</summary>
		public static void ReleaseKey(KeyCode key)
		{
			s_PendingUp.Add(key);
			s_PressedOnce.Remove(key);
		}

		public static void SetMousePosition(float x, float y)
		{
			s_MousePosition = new Vector3(x, y, 0f);
		}

		/// <summary>Holds (true) or releases (false) mouse button 0, 1 or 2 from the next frame on.</summary>
		public static void SetMouseButton(int button, bool down)
		{
			KeyCode key = KeyCode.Mouse0 + button;
			if (down) HoldKey(key);
			else ReleaseKey(key);
		}

		/// <summary>
		/// Last frame's edges are cleared first and queued downs are applied before queued ups, so
		/// HoldKey then ReleaseKey before one frame makes the key report both down and up in that
		/// same frame.
		/// </summary>
		internal static void BeginFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
			foreach (KeyCode k in s_ReleaseNextFrame)
			{
				if (s_Held.Remove(k)) s_Up.Add(k);
			}
			s_ReleaseNextFrame.Clear();
			foreach (KeyCode k in s_PendingDown)
			{
				if (s_Held.Add(k))
				{
					s_Down.Add(k);
				}
				if (s_PressedOnce.Contains(k)) s_ReleaseNextFrame.Add(k);
			}
			foreach (KeyCode k in s_PendingUp)
			{
				if (s_Held.Remove(k)) s_Up.Add(k);
			}
			s_PressedOnce.Clear();
			s_PendingDown.Clear();
			s_PendingUp.Clear();
			s_MouseDelta = s_MousePosition - s_LastFrameMouse;
			s_LastFrameMouse = s_MousePosition;
		}

		internal static void Reset()
		{
			s_Held.Clear();
			s_Down.Clear();
			s_Up.Clear();
			s_PendingDown.Clear();
			s_PendingUp.Clear();
			s_PressedOnce.Clear();
			s_ReleaseNextFrame.Clear();
			s_MousePosition = Vector3.zero;
			s_LastFrameMouse = Vector3.zero;
			s_MouseDelta = Vector3.zero;
		}

		// ---- keys ----

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static bool GetKey(string name) { return s_Held.Contains(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return s_Down.Contains(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return s_Up.Contains(KeyFromName(name)); }

		public static bool anyKeyDown { get { return s_Down.Count > 0; } }

		static Dictionary<string, KeyCode> s_Names;

		static KeyCode KeyFromName(string name)
		{
			if (s_Names == null)
			{
				Dictionary<string, KeyCode> d = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase);
				for (KeyCode k = KeyCode.A; k <= KeyCode.Z; k++) d[((char)('a' + (k - KeyCode.A))).ToString()] = k;
				for (int i = 0; i < 10; i++)
				{
					d[i.ToString()] = KeyCode.Alpha0 + i;
					d["[" + i + "]"] = KeyCode.Keypad0 + i;
				}
				for (int i = 1; i <= 15; i++) d["f" + i] = KeyCode.F1 + (i - 1);
				d["[.]"] = KeyCode.KeypadPeriod; d["[/]"] = KeyCode.KeypadDivide; d["[*]"] = KeyCode.KeypadMultiply;
				d["[-]"] = KeyCode.KeypadMinus; d["[+]"] = KeyCode.KeypadPlus; d["enter"] = KeyCode.KeypadEnter; d["equals"] = KeyCode.KeypadEquals;
				d["up"] = KeyCode.UpArrow; d["down"] = KeyCode.DownArrow; d["left"] = KeyCode.LeftArrow; d["right"] = KeyCode.RightArrow;
				d["insert"] = KeyCode.Insert; d["home"] = KeyCode.Home; d["end"] = KeyCode.End; d["page up"] = KeyCode.PageUp; d["page down"] = KeyCode.PageDown;
				d["backspace"] = KeyCode.Backspace; d["tab"] = KeyCode.Tab; d["clear"] = KeyCode.Clear; d["return"] = KeyCode.Return;
				d["pause"] = KeyCode.Pause; d["escape"] = KeyCode.Escape; d["space"] = KeyCode.Space; d["delete"] = KeyCode.Delete;
				d["numlock"] = KeyCode.Numlock; d["caps lock"] = KeyCode.CapsLock; d["scroll lock"] = KeyCode.ScrollLock;
				d["right shift"] = KeyCode.RightShift; d["left shift"] = KeyCode.LeftShift; d["right ctrl"] = KeyCode.RightControl;
				d["left ctrl"] = KeyCode.LeftControl; d["right alt"] = KeyCode.RightAlt; d["left alt"] = KeyCode.LeftAlt;
				d["right cmd"] = KeyCode.RightCommand; d["left cmd"] = KeyCode.LeftCommand; d["left super"] = KeyCode.LeftWindows; d["right super"] = KeyCode.RightWindows;
				d["alt gr"] = KeyCode.AltGr; d["help"] = KeyCode.Help; d["print screen"] = KeyCode.Print; d["sys req"] = KeyCode.SysReq; d["break"] = KeyCode.Break; d["menu"] = KeyCode.Menu;
				d["`"] = KeyCode.BackQuote; d["-"] = KeyCode.Minus; d["="] = KeyCode.Equals; d["["] = KeyCode.LeftBracket; d["]"] = KeyCode.RightBracket;
				d["\\"] = KeyCode.Backslash; d[";"] = KeyCode.Semicolon; d["'"] = KeyCode.Quote; d[","] = KeyCode.Comma; d["."] = KeyCode.Period; d["/"] = KeyCode.Slash;
				for (int i = 0; i < 7; i++) d["mouse " + i] = KeyCode.Mouse0 + i;
				foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
				{
					string n = k.ToString();
					if (!d.ContainsKey(n)) d[n] = k;
				}
				s_Names = d;
			}
			KeyCode code;
			if (name != null && s_Names.TryGetValue(name.Trim(), out code)) return code;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		// ---- buttons and axes (Unity's default input settings) ----

		static KeyCode[] ButtonKeys(string buttonName)
		{
			switch (buttonName)
			{
				case "Fire1": return new KeyCode[] { KeyCode.LeftControl, KeyCode.Mouse0 };
				case "Fire2": return new KeyCode[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
				case "Fire3": return new KeyCode[] { KeyCode.LeftShift, KeyCode.Mouse2 };
				case "Jump": return new KeyCode[] { KeyCode.Space };
				case "Submit": return new KeyCode[] { KeyCode.Return, KeyCode.KeypadEnter };
				case "Cancel": return new KeyCode[] { KeyCode.Escape };
				case "Horizontal": return new KeyCode[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.A, KeyCode.D };
				case "Vertical": return new KeyCode[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.W, KeyCode.S };
				default: return new KeyCode[0];
			}
		}

		/// <summary>
		/// A button name outside the table returns false here, where Unity throws an
		/// ArgumentException.
		/// </summary>
		public static bool GetButton(string buttonName)
		{
			foreach (KeyCode k in ButtonKeys(buttonName)) if (s_Held.Contains(k)) return true;
			return false;
		}

		/// <summary>
		/// A name outside these cases and the button table gives 0 here, where Unity throws; Mouse
		/// ScrollWheel is always 0.
		/// </summary>
		public static float GetAxisRaw(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal":
					return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
				case "Vertical":
					return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
				case "Mouse X": return s_MouseDelta.x * 0.1f;
				case "Mouse Y": return s_MouseDelta.y * 0.1f;
				case "Mouse ScrollWheel": return 0f;
				default:
					KeyCode[] keys = ButtonKeys(axisName);
					foreach (KeyCode k in keys) if (s_Held.Contains(k)) return 1f;
					return 0f;
			}
		}

		/// <summary>
		/// Returns the raw value with no smoothing, unlike Unity's GetAxis, which eases keyboard
		/// input over frames.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

		// ---- mouse ----

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static bool GetMouseButton(int button) { return s_Held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return s_Down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return s_Up.Contains(KeyCode.Mouse0 + button); }

		// ---- touch, sensors (none on this host) ----

		public static Vector3 acceleration { get { return Vector3.zero; } }
	}
}
