// Stand-in for UnityEngine.RenderSettings: the scene's fog, ambient light and skybox settings, held only.
namespace UnityEngine
{
	public sealed class RenderSettings : Object
	{
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity = 0.01f;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static float haloStrength = 0.5f;
		public static float flareStrength = 1f;
		public static float flareFadeSpeed = 3f;

		static Material s_Skybox;
		static bool s_SkyboxSet;

		/// <summary>The scene's skybox material (a blank placeholder until one is set).</summary>
		public static Material skybox
		{
			get
			{
				if (!s_SkyboxSet)
				{
					s_Skybox = new Material(Shader.Find("RenderFX/Skybox"));
					s_SkyboxSet = true;
				}
				return s_Skybox;
			}
			set
			{
				s_Skybox = value;
				s_SkyboxSet = true;
			}
		}
	}

	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}
}
