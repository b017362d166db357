// Stand-in for UnityEngine.Light: a light's type, color, intensity and ranges, held only.
namespace UnityEngine
{
	/// <summary>
	/// The light's type, color, ranges and shadow settings are only stored; no lighting is computed
	/// from them.
	/// </summary>
	public sealed class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = new Color(1f, 1f, 1f, 1f);
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
		public int cullingMask = -1;
		public LightShadows shadows;
		public float shadowStrength = 1f;
		public float shadowBias = 0.05f;
		public Texture cookie;
		public Flare flare;
		public LightRenderMode renderMode;
		public Vector2 areaSize = Vector2.one;

		public Light() { }
	}

	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2,
		Area = 3
	}

	public enum LightShadows
	{
		None = 0,
		Hard = 1,
		Soft = 2
	}

	public enum LightRenderMode
	{
		Auto = 0,
		ForcePixel = 1,
		ForceVertex = 2
	}
}
