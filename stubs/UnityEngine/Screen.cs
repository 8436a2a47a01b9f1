// Stand-in of the engine's screen settings, set by host/.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 960, height = 640;
		public static float dpi;
		static int sleep = SleepTimeout.SystemSetting;

		// A new setting is reported: the screen stays lit or dims as the device is told.
		public static int sleepTimeout
		{
			get { return sleep; }
			set
			{
				if (value != sleep)
				{
					sleep = value;
					Engine.Emit("screen sleepTimeout " + value);
				}
			}
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}
}
