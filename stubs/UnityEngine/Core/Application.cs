// Stand-in for UnityEngine.Application (paths set by the host, platform, level info, log event) and its enums.
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, PS3 = 9, XBOX360 = 10,
		LinuxPlayer = 13, PSP2 = 18, PS4 = 19, PSM = 20, XboxOne = 21
	}

	public enum SystemLanguage { English }

	public enum ApplicationInstallMode { Unknown }

	public delegate void LogCallback(string condition, string stackTrace, LogType type);

	public static class Application
	{
		internal static string data = Path.Combine(Directory.GetCurrentDirectory(), "Assets").Replace('\\', '/');
		internal static string persistent = data + "/PersistentData";
		public static string dataPath { get { return data; } }
		public static string streamingAssetsPath { get { return data + "/StreamingAssets"; } }
		public static string persistentDataPath { get { return persistent; } }
		/// <summary>
		/// Always LinuxPlayer in this stub, unlike Unity, which reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isConsolePlatform { get { return false; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static ApplicationInstallMode installMode { get { return ApplicationInstallMode.Unknown; } }
		public static event LogCallback logMessageReceived;
		/// <summary>
		/// This stub only sets a flag, which EngineHost.Step turns into OnApplicationQuit; Unity
		/// shuts the player down.
		/// </summary>
		public static void Quit() { EngineHost.QuitRequested = true; }

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			var h = logMessageReceived;
			if (h != null) h(condition, stackTrace, type);
		}
	}
}
