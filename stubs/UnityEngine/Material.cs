// Stand-in for UnityEngine.Material: a shader and named properties (colors, floats, textures with offset and
// scale), held only; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Properties sit in one dictionary per kind and are only stored, not passed to a shader; a
	/// color never set reads white (_TintColor reads grey at half alpha), a float never set reads
	/// 0, and a texture never set reads null.
	/// </summary>
	public class Material : Object
	{
		Shader m_Shader;
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
		int m_RenderQueue = -1;

		/// <summary>A blank placeholder (Resources.Load of missing art): the Diffuse shader, white.</summary>
		public Material() : this(Shader.Find("Diffuse")) { }

		public Material(Shader shader)
		{
			m_Shader = shader;
			if (shader != null)
				name = shader.name;
		}

		public Material(Material source)
		{
			if (source == null)
				return;
			name = source.name;
			m_Shader = source.m_Shader;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
			m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
			m_RenderQueue = source.m_RenderQueue;
		}

		/// <summary>Unity 4 built a material from shader source text; here the text is kept as the shader's name.</summary>
		public Material(string contents) : this(Shader.Find(contents)) { }

		public Shader shader
		{
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public int renderQueue
		{
			get { return m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
			set { m_RenderQueue = value; }
		}

		/// <summary>True for a property set on this material and for the usual properties of its shader
		/// (_Color and _MainTex; _TintColor for particle shaders).</summary>
		public bool HasProperty(string propertyName)
		{
			if (propertyName == null)
				return false;
			if (m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName)
				|| m_Textures.ContainsKey(propertyName))
				return true;
			string shaderName = m_Shader != null ? m_Shader.name : "";
			if (shaderName.StartsWith("Particles"))
				return propertyName == "_TintColor" || propertyName == "_MainTex";
			return propertyName == "_Color" || propertyName == "_MainTex";
		}

		public bool HasProperty(int nameID) { return HasProperty(Shader.IdToName(nameID)); }

		public Color GetColor(string propertyName)
		{
			Color c;
			if (m_Colors.TryGetValue(propertyName, out c))
				return c;
			if (propertyName == "_TintColor")
				return new Color(0.5f, 0.5f, 0.5f, 0.5f);
			return Color.white;
		}

		public Color GetColor(int nameID) { return GetColor(Shader.IdToName(nameID)); }
		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
		public void SetColor(int nameID, Color color) { SetColor(Shader.IdToName(nameID), color); }

		public float GetFloat(string propertyName)
		{
			float f;
			return m_Floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public float GetFloat(int nameID) { return GetFloat(Shader.IdToName(nameID)); }
		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
		public void SetFloat(int nameID, float value) { SetFloat(Shader.IdToName(nameID), value); }

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return m_Textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public Texture GetTexture(int nameID) { return GetTexture(Shader.IdToName(nameID)); }
		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
		public void SetTexture(int nameID, Texture texture) { SetTexture(Shader.IdToName(nameID), texture); }

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return m_Offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }

		public Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			return m_Scales.TryGetValue(propertyName, out v) ? v : Vector2.one;
		}

		public void SetTextureScale(string propertyName, Vector2 scale) { m_Scales[propertyName] = scale; }
	}
}
