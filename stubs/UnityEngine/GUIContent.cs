// Stand-in for UnityEngine.GUIContent: the text, image and tooltip of a GUI control.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";

		public static GUIContent none = new GUIContent("");

		public GUIContent() { }
		public GUIContent(string text) { this.text = text ?? ""; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text ?? ""; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text ?? ""; this.tooltip = tooltip ?? ""; }
		public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip ?? ""; }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text ?? ""; this.image = image; this.tooltip = tooltip ?? ""; }

		public GUIContent(GUIContent src)
		{
			if (src == null)
				return;
			text = src.text;
			image = src.image;
			tooltip = src.tooltip;
		}

		/// <summary>The name a host uses for the control: its text, else its tooltip, else its image's name.</summary>
		internal string Label
		{
			get
			{
				if (!string.IsNullOrEmpty(text))
					return text;
				if (!string.IsNullOrEmpty(tooltip))
					return tooltip;
				return image != null ? image.name : "";
			}
		}
	}
}
