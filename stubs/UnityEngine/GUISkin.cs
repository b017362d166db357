// Stand-in for UnityEngine.GUISkin: the named styles of the GUI controls; GetStyle answers any name.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUISkin : Object
	{
		public Font font;
		public GUIStyle box = Named("box");
		public GUIStyle button = Named("button");
		public GUIStyle toggle = Named("toggle");
		public GUIStyle label = Named("label");
		public GUIStyle textField = Named("textfield");
		public GUIStyle textArea = Named("textarea");
		public GUIStyle window = Named("window");
		public GUIStyle horizontalSlider = Named("horizontalslider");
		public GUIStyle horizontalSliderThumb = Named("horizontalsliderthumb");
		public GUIStyle verticalSlider = Named("verticalslider");
		public GUIStyle verticalSliderThumb = Named("verticalsliderthumb");
		public GUIStyle horizontalScrollbar = Named("horizontalscrollbar");
		public GUIStyle verticalScrollbar = Named("verticalscrollbar");
		public GUIStyle scrollView = Named("scrollview");
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUISettings settings = new GUISettings();
		readonly Dictionary<string, GUIStyle> m_Extra = new Dictionary<string, GUIStyle>();

		public GUISkin() { }

		static GUIStyle Named(string name)
		{
			GUIStyle s = new GUIStyle();
			s.name = name;
			return s;
		}

		public GUIStyle FindStyle(string styleName)
		{
			if (styleName == null)
				return null;
			string key = styleName.ToLowerInvariant();
			foreach (GUIStyle s in new GUIStyle[] { box, button, toggle, label, textField, textArea, window, horizontalSlider,
				horizontalSliderThumb, verticalSlider, verticalSliderThumb, horizontalScrollbar, verticalScrollbar, scrollView })
				if (s != null && s.name.ToLowerInvariant() == key)
					return s;
			if (customStyles != null)
				foreach (GUIStyle s in customStyles)
					if (s != null && s.name.ToLowerInvariant() == key)
						return s;
			GUIStyle extra;
			return m_Extra.TryGetValue(key, out extra) ? extra : null;
		}

		/// <summary>The style of that name; an unknown name gets a plain style of its own.</summary>
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s != null)
				return s;
			// An unknown name gets a new style with no warning, cached in m_Extra under its
			// lower-cased name so later lookups return the same one; Unity instead logs a warning
			// and returns its error style.
			s = Named(styleName ?? "");
			m_Extra[(styleName ?? "").ToLowerInvariant()] = s;
			return s;
		}
	}

	public sealed class GUISettings
	{
		public bool doubleClickSelectsWord = true;
		public bool tripleClickSelectsLine = true;
		public Color cursorColor = Color.white;
		public float cursorFlashSpeed = -1f;
		public Color selectionColor = new Color(0.5f, 0.5f, 1f, 1f);
	}
}
