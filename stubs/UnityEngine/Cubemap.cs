// Stand-in for UnityEngine.Cubemap: a six-faced texture's size, held only.
namespace UnityEngine
{
	public sealed class Cubemap : Texture
	{
		public Cubemap() { }

		public Cubemap(int size, TextureFormat format, bool mipmap)
		{
			m_Width = size;
			m_Height = size;
		}

		public void Apply() { }
	}
}
