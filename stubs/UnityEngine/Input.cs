// Stand-in for the Unity engine (UnityEngine.Input): nothing pressed unless a test sets it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> sKeys = new HashSet<KeyCode>();
		static readonly List<Touch> sTouches = new List<Touch>();
		static readonly bool[] sMouse = new bool[3];

		public static Vector3 mousePosition { get; set; }
		public static int touchCount { get { return sTouches.Count; } }

		public static Touch GetTouch(int index) { return sTouches[index]; }
		public static bool GetKeyDown(KeyCode key) { return sKeys.Contains(key); }
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && sMouse[button]; }
		public static bool GetMouseButtonDown(int button) { return GetMouseButton(button); }
		public static bool GetMouseButtonUp(int button) { return false; }

		internal static void Reset()
		{
			sKeys.Clear();
			sTouches.Clear();
			for (int i = 0; i < sMouse.Length; i++) sMouse[i] = false;
			mousePosition = Vector3.zero;
		}
	}
}
