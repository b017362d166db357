// Stand-in for UnityEngine.Screen: a fixed-size virtual screen (1280x720 unless set).
namespace UnityEngine
{
	public sealed class Screen
	{
		static int s_Width = 1280;
		static int s_Height = 720;
		static bool s_FullScreen;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static bool fullScreen { get { return s_FullScreen; } set { s_FullScreen = value; } }
		public static bool showCursor { get; set; } = true;
		public static bool lockCursor { get; set; }

		public static Resolution currentResolution
		{
			get
			{
				Resolution r = new Resolution();
				r.width = s_Width;
				r.height = s_Height;
				r.refreshRate = 60;
				return r;
			}
		}

		public static Resolution[] resolutions
		{
			get
			{
				// This is a fixed list, unlike Unity, which lists the modes the display supports.
				int[,] sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };
				Resolution[] list = new Resolution[sizes.GetLength(0)];
				for (int i = 0; i < list.Length; i++)
				{
					list[i].width = sizes[i, 0];
					list[i].height = sizes[i, 1];
					list[i].refreshRate = 60;
				}
				return list;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
			s_FullScreen = fullscreen;
		}

		/// <summary>
		/// The refresh rate is ignored; currentResolution still reports 60Hz.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			SetResolution(width, height, fullscreen);
		}

		internal static void Reset()
		{
			s_Width = 1280;
			s_Height = 720;
			s_FullScreen = false;
			showCursor = true;
			lockCursor = false;
		}
	}
}
