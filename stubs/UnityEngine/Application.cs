// Stand-in for the Unity engine (UnityEngine.Application): desktop platform, paths under the run folder and the shipped data folder.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WP8Player = 20
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42,
		Hungarian = 18
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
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
		public static string version { get { return "1.0"; } }
		public static string identifier { get { return "com.game.client"; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.ChineseSimplified;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void Quit() { sQuitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return SceneManagement.SceneManager.LoadSceneAsync(levelName); }
		public static AsyncOperation LoadLevelAsync(int index) { return SceneManagement.SceneManager.LoadSceneAsync(index); }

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
