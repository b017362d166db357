// Stand-in for UnityEngine.Texture2D: an image kept as a Color32 array (a 64x64 blank placeholder for missing art).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color32[] m_Pixels;
		TextureFormat m_Format = TextureFormat.ARGB32;

		/// <summary>A blank placeholder (Resources.Load of missing art).</summary>
		public Texture2D() : this(64, 64) { }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = Mathf.Max(1, width);
			m_Height = Mathf.Max(1, height);
			m_Format = format;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

		public TextureFormat format { get { return m_Format; } }

		Color32[] Pixels
		{
			get
			{
				if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
					m_Pixels = new Color32[m_Width * m_Height];
				return m_Pixels;
			}
		}

		public Color32[] GetPixels32() { return GetPixels32(0); }

		public Color32[] GetPixels32(int miplevel)
		{
			return (Color32[])Pixels.Clone();
		}

		public void SetPixels32(Color32[] colors) { SetPixels32(colors, 0); }

		public void SetPixels32(Color32[] colors, int miplevel)
		{
			Color32[] px = Pixels;
			if (colors == null)
				return;
			System.Array.Copy(colors, px, Mathf.Min(colors.Length, px.Length));
		}

		public Color[] GetPixels() { return GetPixels(0); }

		public Color[] GetPixels(int miplevel)
		{
			Color32[] px = Pixels;
			Color[] result = new Color[px.Length];
			for (int i = 0; i < px.Length; i++)
				result[i] = px[i];
			return result;
		}

		public void SetPixels(Color[] colors) { SetPixels(colors, 0); }

		public void SetPixels(Color[] colors, int miplevel)
		{
			Color32[] px = Pixels;
			if (colors == null)
				return;
			for (int i = 0; i < px.Length && i < colors.Length; i++)
				px[i] = colors[i];
		}

		public Color GetPixel(int x, int y)
		{
			// Out-of-range coordinates are always clamped here; Unity clamps or repeats them by
			// wrapMode.
			x = Mathf.Clamp(x, 0, m_Width - 1);
			y = Mathf.Clamp(y, 0, m_Height - 1);
			return Pixels[y * m_Width + x];
		}

		public bool Resize(int width, int height)
		{
			m_Width = Mathf.Max(1, width);
			m_Height = Mathf.Max(1, height);
			m_Pixels = null;
			return true;
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			m_Format = format;
			return Resize(width, height);
		}

		/// <summary>
		/// These do nothing here; Unity uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		/// <summary>
		/// Pixels stay unchanged here; Unity copies them from the active render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
	}
}
