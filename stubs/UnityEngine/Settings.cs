// Stand-in for the Unity engine (RenderSettings, QualitySettings, SystemInfo, PlayerPrefs, GUI, Gizmos, Handheld): values held, nothing drawn.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public enum FogMode
	{
		ExponentialSquared = 3
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static Color fogColor { get; set; } = Color.gray;
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
	}

	public static class QualitySettings
	{
		/// <summary>
		/// Only stores the index, while Unity applies that quality level's settings.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
		static int level;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Both values are fixed here, while Unity reports the running device's model and memory.
		/// </summary>
		public static string deviceModel { get { return "Desktop"; } }
		public static int systemMemorySize { get { return 4096; } }
	}

	/// <summary>
	/// Keeps values in a JSON file in the run folder, not in the per-platform store Unity uses.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> sValues;
		static string sFile;

		static Dictionary<string, object> Values
		{
			get
			{
				string file = Path.Combine(Application.RunDir, "playerprefs.json");
				if (sValues == null || sFile != file)
				{
					sFile = file;
					sValues = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) ?? new Dictionary<string, object>() : new Dictionary<string, object>();
				}
				return sValues;
			}
		}

		public static void SetString(string key, string value) { Values[key] = value; }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void Save() { File.WriteAllText(sFile ?? Path.Combine(Application.RunDir, "playerprefs.json"), JsonConvert.SerializeObject(Values)); }
	}

	public enum FullScreenMovieControlMode
	{
		CancelOnInput = 2,
		Hidden = 3
	}

	public static class Handheld
	{
		/// <summary>
		/// Plays nothing and always returns false, unlike Unity, which plays the movie on handheld
		/// devices.
		/// </summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return false; }
	}

	public class GUILayer : Behaviour { }

	public class FlareLayer : Behaviour { }

	public class GUIContent
	{
		public GUIContent() { }
	}

	public class GUIStyle
	{
	}

	public class GUILayoutOption { }

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawTexture(Rect position, Texture image) { }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }
	}

	public enum ScaleMode
	{
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { throw new NotSupportedException("AndroidJavaObject is not available on this platform."); }
		public T Call<T>(string methodName, params object[] args) { throw new NotSupportedException("AndroidJavaObject is not available on this platform."); }
		public T GetStatic<T>(string fieldName) { throw new NotSupportedException("AndroidJavaObject is not available on this platform."); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.Rendering
{
	public enum RenderQueue
	{
		Transparent = 3000
	}
}

namespace UnityEngine.AI
{
	public enum ObstacleAvoidanceType
	{
		LowQualityObstacleAvoidance = 1,
		HighQualityObstacleAvoidance = 4
	}

	public class NavMeshAgent : Behaviour
	{
		public Vector3 destination { get; set; }
		public float speed { get; set; } = 3.5f;
		public float radius { get; set; } = 0.5f;
		public bool autoTraverseOffMeshLink { get; set; } = true;
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		/// <summary>
		/// A straight-line distance to the destination, while Unity measures along the computed
		/// path; setting destination moves nothing here.
		/// </summary>
		public float remainingDistance { get { return Vector3.Distance(transform.position, destination); } }
	}

	public class NavMeshObstacle : Behaviour
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
	}
}
