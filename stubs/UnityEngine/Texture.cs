// Stand-in for UnityEngine.Texture: size and sampling settings of an image; nothing is drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_Width = 64;
		internal int m_Height = 64;
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public int anisoLevel = 1;
		public float mipMapBias;

		public static int masterTextureLimit;
		public static AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.Enable;

		public Texture() { }

		public virtual int width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		public virtual int height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}
	}
}
