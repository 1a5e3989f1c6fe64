// Stand-in for the Unity engine (UnityEngine.Input): nothing pressed unless a test sets it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> sKeys = new HashSet<KeyCode>();
		static readonly List<Touch> sTouches = new List<Touch>();
		static readonly bool[] sMouse = new bool[3];

		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool touchSupported { get { return false; } }
		public static bool anyKey { get { return sKeys.Count > 0; } }
		public static bool anyKeyDown { get { return sKeys.Count > 0; } }
		public static int touchCount { get { return sTouches.Count; } }
		public static Touch[] touches { get { return sTouches.ToArray(); } }
		public static Vector3 acceleration { get; set; }
		public static string inputString { get; set; } = "";
		public static IMECompositionMode imeCompositionMode { get; set; }
		public static string compositionString { get { return ""; } }
		public static Vector2 compositionCursorPos { get; set; }

		public static Touch GetTouch(int index) { return sTouches[index]; }
		public static bool GetKey(KeyCode key) { return sKeys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return sKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && sMouse[button]; }
		public static bool GetMouseButtonDown(int button) { return GetMouseButton(button); }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }

		public static void SetKey(KeyCode key, bool down) { if (down) sKeys.Add(key); else sKeys.Remove(key); }
		public static void SetMouseButton(int button, bool down) { sMouse[button] = down; }
		public static void SetTouches(params Touch[] touches) { sTouches.Clear(); sTouches.AddRange(touches); }

		internal static void Reset()
		{
			sKeys.Clear();
			sTouches.Clear();
			for (int i = 0; i < sMouse.Length; i++) sMouse[i] = false;
			mousePosition = Vector3.zero;
		}
	}

	public enum IMECompositionMode
	{
		Auto = 0,
		On = 1,
		Off = 2
	}
}
