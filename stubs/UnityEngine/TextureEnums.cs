// Stand-in for UnityEngine's texture enums: TextureFormat, FilterMode, TextureWrapMode, AnisotropicFiltering.
namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12,
		RGBA4444 = 13,
		BGRA32 = 14
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public enum AnisotropicFiltering
	{
		Disable = 0,
		Enable = 1,
		ForceEnable = 2
	}
}
