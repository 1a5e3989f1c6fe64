// Stand-in for FingerGestures (GestureRecognizer, DragRecognizer, TapRecognizer, PinchRecognizer, TwistRecognizer): hold their settings; plain, no input.
using UnityEngine;

public abstract class GestureRecognizer : MonoBehaviour
{
	public int MaxSimultaneousGestures = 1;
}

public class DragRecognizer : GestureRecognizer
{
	public float MoveTolerance = 0.25f;
}

public class TapRecognizer : GestureRecognizer
{
	public float MoveTolerance = 0.5f;
	public float MaxDuration = 0f;
}

public class PinchRecognizer : GestureRecognizer
{
	public float MinDOT = -0.7f;
	public float MinDistance = 0.25f;
}

public class TwistRecognizer : GestureRecognizer
{
	public float MinDOT = -0.7f;
	public float MinRotation = 1f;
}
