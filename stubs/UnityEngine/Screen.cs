// Engine stand-in: the screen, its modes and the quality settings; a mode change is only recorded.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		/// <summary>The modes the display offers, smallest first, as the engine lists them.</summary>
		public static Resolution[] resolutions { get; set; } =
		{
			new Resolution { width = 800, height = 600 },
			new Resolution { width = 1024, height = 768 },
			new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1600, height = 900 },
			new Resolution { width = 1920, height = 1080 },
		};

		public static int width { get; private set; } = 1280;

		public static int height { get; private set; } = 720;

		public static bool fullScreen { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}
}
