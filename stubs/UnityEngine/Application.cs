// Stand-in of the engine's Application: platform, level loading, links and quit, reported through Engine.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		WindowsEditor,
		Android
	}

	public static class Application
	{
		/// <summary>
		/// Android until set; Unity's is read-only and reports the real platform.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;

		public static bool isEditor
		{
			get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; }
		}

		public static void LoadLevel(string name)
		{
			Engine.Load(name, false);
		}

		public static void LoadLevelAdditive(string name)
		{
			Engine.Load(name, true);
		}

		public static void OpenURL(string url)
		{
			Engine.Emit("url " + url);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
			Engine.Emit("quit");
		}
	}
}
