// Stand-in for UnityEngine.RenderTexture: a render target's size and format; nothing is rendered into it.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public int depth;
		public bool isPowerOfTwo;
		public bool useMipMap;
		bool m_Created;

		public static RenderTexture active;

		public RenderTexture() : this(256, 256, 24) { }

		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
		}

		public bool Create() { m_Created = true; return true; }
		public void Release() { m_Created = false; }
		public bool IsCreated() { return m_Created; }

		/// <summary>
		/// This always makes a new texture; Unity may instead return a pooled temporary texture
		/// that was released earlier.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
	}
}
