// Stand-in for the Unity engine (UnityEngine.Debug): writes to the console and feeds Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		public static void Log(object message) { Application.Write(LogType.Log, message, null); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Application.Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Application.Write(LogType.Error, message, null); }
		public static void LogException(Exception exception) { Application.Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
		/// <summary>
		/// Draws nothing here, unlike Unity, which shows the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void Break() { }
	}
}
