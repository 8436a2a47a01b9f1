// Stand-in of the engine's Debug log: lines reported through Engine.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Emit("log " + message);
		}

		public static void LogError(object message)
		{
			Engine.Emit("log ERROR: " + message);
		}
	}
}
