// Stand-in for the Unity engine (UnityEngine.Application): desktop platform, paths under the run folder and the shipped data folder.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		WP8Player = 20
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		Indonesian = 20,
		Thai = 36,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;

		internal static bool sQuitRequested;

		public static bool isQuitRequested { get { return sQuitRequested; } }

		internal static string RunDir
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_RUN_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "run");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		internal static string DataFolder { get { return Path.Combine(dataPath, "Resources"); } }

		/// <summary>
		/// This is the folder holding the running program, whereas a Unity player returns its own
		/// data folder.
		/// </summary>
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\').Replace('\\', '/'); } }
		public static string streamingAssetsPath { get { return DataFolder.Replace('\\', '/') + "/StreamingAssets"; } }
		public static string persistentDataPath { get { return Sub("persistent"); } }
		static string Sub(string name)
		{
			string p = Path.Combine(RunDir, name);
			Directory.CreateDirectory(p);
			return p.Replace('\\', '/');
		}

		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string identifier { get { return "com.game.client"; } }
		/// <summary>
		/// This is settable here and starts as ChineseSimplified; in Unity it is read-only and
		/// reports the device language.
		/// </summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.ChineseSimplified;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>
		/// Quit only raises a flag and OpenURL only logs, whereas Unity closes the player and opens
		/// the address.
		/// </summary>
		public static void Quit() { sQuitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return SceneManagement.SceneManager.LoadSceneAsync(levelName); }

		internal static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log) Console.WriteLine(text);
			else Console.WriteLine("[" + type + "] " + text);
			// As in the engine, an exception thrown by a log handler does not reach the caller.
			try { logMessageReceived?.Invoke(text, stackTrace ?? "", type); } catch (Exception) { }
			try { logMessageReceivedThreaded?.Invoke(text, stackTrace ?? "", type); } catch (Exception) { }
		}

		internal static void ResetLog()
		{
			logMessageReceived = null;
			logMessageReceivedThreaded = null;
			sQuitRequested = false;
		}
	}
}
