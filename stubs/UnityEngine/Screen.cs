// Stand-in of the engine's screen settings, set by host/.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 960, height = 640, sleepTimeout = SleepTimeout.SystemSetting;
		public static float dpi;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}
}
