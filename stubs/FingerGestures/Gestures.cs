// Stand-in for FingerGestures (Gesture, ContinuousGesture, DragGesture, TapGesture, PinchGesture, TwistGesture, FingerDownEvent): gesture data; plain, no input.
using UnityEngine;

public enum ContinuousGesturePhase
{
	Started,
	Updated,
	Ended,
}

public struct ScreenRaycastData
{
}

public abstract class Gesture
{
	public Vector2 Position;
	public GameObject Selection;
	public ScreenRaycastData Raycast;
}

public abstract class ContinuousGesture : Gesture
{
	public ContinuousGesturePhase Phase;
}

public class DragGesture : ContinuousGesture
{
	public Vector2 DeltaMove;
}

public class TapGesture : Gesture
{
}

public class PinchGesture : ContinuousGesture
{
	public float Delta;
}

public class TwistGesture : ContinuousGesture
{
	public float DeltaRotation;
}

public class FingerDownEvent
{
	public GameObject Selection;
}

public static class FingerGesturesExtensions
{
	public static float Centimeters(this float screenPixels)
	{
		float dpi = Screen.dpi > 0f ? Screen.dpi : 72f;
		return screenPixels / (dpi / 2.54f);
	}
}
