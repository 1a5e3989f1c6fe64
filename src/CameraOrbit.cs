/*
 * Orbits the camera around the position of the parent's CameraMove, turning touch gestures into a
 * target yaw, pitch and distance that LateUpdate eases toward each frame. Awake reads the starting
 * angles, finds CameraMove on the parent, and loads tuning values from GlobalConfig into this
 * component and into the four gesture recognizers on the same object. A twist changes the target
 * yaw. A pinch steps the target distance, derives the target pitch from it and updates fog. Both
 * gestures suspend drag panning while active. Both gesture handlers and LateUpdate do nothing
 * unless CameraMove reports its normal state, and RefreshCameraParam resyncs all targets from
 * wherever the camera currently sits.
 */
using UnityEngine;

public class CameraOrbit : MonoBehaviour {
	public Vector3 pivotOffset = Vector3.zero;

	/// <summary>
	/// Maps camera distance to target pitch in degrees for OnMoveY; with these defaults distance 30
	/// gives 35 and distance 150 gives 55, before the yMinLimit..yMaxLimit clamp.
	/// </summary>
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(30f, 35f, 0f, 1f), new Keyframe(150f, 55f, 1f, 0f));
	/// <summary>
	/// Both fog curves are keyed on the current distance and read by DistanceHandleFog; by default
	/// distance 30 gives fog from 0 to 432, and distance 150 gives fog from -110 to 833.
	/// </summary>
	public AnimationCurve startFogCurve = new AnimationCurve(new Keyframe(30f, 0f, 0f, 1.0f), new Keyframe(150f, -110f, 1f, 0));
	public AnimationCurve endFogCurve = new AnimationCurve(new Keyframe(30f, 432f, 0f, 1.0f), new Keyframe(150f, 833.0f, 1f, 0));

	public float distance = 10f;
	public float minDistance = 2f;
	public float maxDistance = 15f;
	public float zoomSpeed = 1f;
	public float pinchZoomSensitivity = 1f;

	public float xSpeed = 250.0f;
	public float ySpeed = 120.0f;

	public bool allowYTilt = true;
	public float yMinLimit = 30f;
	public float yMaxLimit = 80f;

	/// <summary>
	/// Yaw (x) and pitch (y) in degrees actually applied by LateUpdate; they trail targetX and
	/// targetY through smoothing.
	/// </summary>
	public float x = 0.0f;
	public float y = 0.0f;
	/// <summary>
	/// Vertical offset of the camera in its own rotated frame; it stays zero until
	/// RefreshCameraParam measures it, and LateUpdate adds it back as the local y.
	/// </summary>
	float mStartDisOffsetY = 0.0f;
    
	public float dampSmoothTimeForRotation = 0.1f;
	public float dampSmoothTimeForZoom = 0.1f;

	private CameraMove mCameraMove;
	/// <summary>
	/// Velocity state that SmoothDampAngle and SmoothDamp read and update by reference; it must
	/// persist across frames for the easing to stay continuous.
	/// </summary>
	private float mXVelocity = 1f;
	private float mYVelocity = 1f;
	private float mZoomVelocity = 1f;

	void Awake()
	{
		Vector3 angles = transform.eulerAngles;
		targetX = x = angles.y;
		// Euler y is stored in x and Euler x in y here, matching RefreshCameraParam and
		// LateUpdate, which use x as yaw and y as pitch.
		targetY = y = ClampAngle(angles.x, yMinLimit, yMaxLimit);
		mTargetDistance = distance;

		if (mCameraMove == null)
		{
			// Requires the camera to have a parent carrying CameraMove; InitParam and the handlers
			// use this reference directly.
			mCameraMove = transform.parent.gameObject.GetComponent<CameraMove>();
		}

		InitParam();
	}

	private void InitParam()
	{
		// All four recognizers must sit on this object, because each is configured below right
		// away and GetComponent yields null for a missing one.
		twist = GetComponent<TwistRecognizer>();
		pinch = GetComponent<PinchRecognizer>();
		drag = GetComponent<DragRecognizer>();
		tap = GetComponent<TapRecognizer>();

		// Values from GlobalConfig overwrite the Inspector values of the fields assigned below.
		CameraMoveParam param = GlobalConfig.GetInstance().GetCameraMoveParam();

		minDistance = param.minDistance;
		maxDistance = param.maxDistance;
		yMinLimit = param.yMinLimit;
		yMaxLimit = param.yMaxLimit;
		zoomSpeed = param.zoomSpeed;
		pinchZoomSensitivity = param.pinchZoomSensitivity;
		xSpeed = param.xSpeed;

		dampSmoothTimeForRotation = param.dampSmoothTimeForRotation;
		dampSmoothTimeForZoom = param.dampSmoothTimeForZoom;

		mCameraMove.speed = param.dragSpeed;

		twist.MinDOT = param.twistMinDot;
		twist.MinRotation = param.twistMinRotation;
		pinch.MinDOT = param.pinchMinDot;			
		pinch.MinDistance = param.pinchMinDistance;		
		drag.MoveTolerance = param.dragMoveTolerance;
		drag.MaxSimultaneousGestures = param.dragMaxSimultaneous;
		tap.MoveTolerance = param.tapMoveTolerance;
		tap.MaxDuration = param.tapMaxDuration;
		tap.MaxSimultaneousGestures = param.tapMaxSimultaneous;
	}

	private void DistanceHandleFog()
	{
		RenderSettings.fogStartDistance = startFogCurve.Evaluate(distance);
		RenderSettings.fogEndDistance = endFogCurve.Evaluate(distance);
	}

	public void RefreshCameraParam()
	{
		Vector3 angles = transform.eulerAngles;
		// Targets are set equal to the current values so that LateUpdate does not ease away from
		// the measured pose.
		targetX = x = angles.y;
		targetY = y = angles.x;

		// Rotating the pivot-to-camera offset by the inverse rotation expresses it in the camera's
		// own frame, where LateUpdate places the camera at (0, offsetY, -distance). Example: with
		// zero yaw and pitch and the camera at pivot + (0, 5, -10), distance becomes 10 and
		// mStartDisOffsetY becomes 5, so LateUpdate rebuilds the same spot plus pivotOffset.
		Vector3 offSetV3 = Quaternion.Inverse(Quaternion.Euler(y, x, 0)) * (transform.position - mCameraMove.transform.position);
		distance = mTargetDistance = -offSetV3.z;
		mStartDisOffsetY = offSetV3.y;

		DistanceHandleFog();    
	}

	public void StopEnterAnim()
	{
		// Expects an Animation component on this object; the component is disabled, not removed.
		Animation ani = gameObject.GetComponent<Animation>();
		ani.enabled = false;
	}

	/// <summary>
	/// Written by the gesture handlers and RefreshCameraParam; LateUpdate eases x, y and distance
	/// toward these targets.
	/// </summary>
	public float targetX;
	public float targetY;
	private float mTargetDistance;
	private TwistRecognizer twist;
	private PinchRecognizer pinch;
	private DragRecognizer drag;
	private TapRecognizer tap;

	void OnTwist1(TwistGesture gesture)
	{
		if (!mCameraMove.IsNormalState())
		{
			return;
		}

		// A camera gesture first clears the current unit selection whenever a UnitViewManager
		// exists.
		if(UnitViewManager.GetInstance() != null)
		{
			UnitViewManager.GetInstance().UnitNotSelected();
		}

		// DeltaRotation is scaled by xSpeed and 0.02: with xSpeed 250, a 2 degree twist adds 10
		// degrees of target yaw.
		targetX += gesture.DeltaRotation * xSpeed * 0.02f;

        DisDrag(gesture);
	}

    void DisDrag(ContinuousGesture gesture)
    {
        // Drag panning stays off while a twist or pinch is starting or updating and comes back
        // only on Ended; other phases leave it as it is.
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            mCameraMove.DisableDragMove();
        }
        else if (gesture.Phase == ContinuousGesturePhase.Updated)
        {
            mCameraMove.DisableDragMove();
        }
        else if (gesture.Phase == ContinuousGesturePhase.Ended)
        {
            mCameraMove.EnableDragMove();
        }
    }

	void OnPinch1(PinchGesture gesture)
	{
		if (!mCameraMove.IsNormalState())
		{
			return;
		}

        if (UnitViewManager.GetInstance() != null)
        {
            UnitViewManager.GetInstance().UnitNotSelected();
        }
		// Only the sign of the pinch delta matters: each event moves the target by one zoomSpeed
		// step, whatever the finger travel, and a zero delta changes nothing.
		float pinchDistance = gesture.Delta.Centimeters() * pinchZoomSensitivity;
		if (pinchDistance > 0) // zoom in
		{
			mTargetDistance -= zoomSpeed;
		}
		else if (pinchDistance < 0) // zoom out
		{
			mTargetDistance += zoomSpeed;
        }

		// Example: target 14, zoomSpeed 1 and maxDistance 15; two zoom-out events give 15, then 16
		// clamped back to 15.
		mTargetDistance = Mathf.Clamp(mTargetDistance, minDistance, maxDistance);
		// Pitch follows zoom: the clamped target distance picks the target tilt from
		// animationCurve.
		OnMoveY(mTargetDistance);

        DisDrag(gesture);

		// Fog uses the smoothed distance field, not the new target, so it reflects the zoom
		// reached so far.
		DistanceHandleFog();    
	}

	void OnMoveY(float distance)
	{
		// The parameter hides the distance field; the curve value is pinned to
		// yMinLimit..yMaxLimit.
		targetY = animationCurve.Evaluate(distance);
		if (targetY >= yMaxLimit)
		{
			targetY = yMaxLimit;
		}
		else if(targetY <= yMinLimit)
		{
			targetY = yMinLimit;
		}
	}

	void LateUpdate()
	{
		if (!mCameraMove.IsNormalState())
		{
			return;
		}

		// SmoothDampAngle eases along the shortest arc, so moving from 350 toward 10 passes
		// through 360, not back through 180.
		x = Mathf.SmoothDampAngle(x, targetX, ref mXVelocity, dampSmoothTimeForRotation);

		if (allowYTilt)
		{
			y = Mathf.SmoothDampAngle(y, targetY, ref mYVelocity, dampSmoothTimeForRotation);
		}
		else
		{
			y = targetY;
		}

		Quaternion rotation = Quaternion.Euler(y, x, 0);
		distance = Mathf.SmoothDamp(distance, mTargetDistance, ref mZoomVelocity, dampSmoothTimeForZoom);

		// The camera sits distance units behind the pivot along its own forward axis, raised by
		// mStartDisOffsetY in its rotated frame, then shifted by pivotOffset in world space; with
		// zero angles, distance 10, zero offsets and the pivot at the origin, it lands at (0, 0,
		// -10).
		Vector3 position = rotation * new Vector3(0f, mStartDisOffsetY, -distance) + mCameraMove.transform.transform.position + pivotOffset;

		transform.position = position;
		transform.rotation = rotation;
	}

	private bool CanFingerHandle()
	{
		// True only when the pointer is off NGUI, at most one UI is counted open, and
		// UnitViewManager allows 3D drag.
		return !UICamera.isOverUI && UIManager.GetInstance().GetUICount() <= 1 && UnitViewManager.GetInstance().IsScene3DDrag();
	}

	private float ClampAngle(float angle, float min, float max)
	{
		// Wraps once by 360 only beyond ±360, then clamps: 400 with limits 30..80 becomes 40,
		// while 350 is not wrapped and ends at 80.
		if (angle < -360f)
			angle += 360f;
		if (angle > 360f)
			angle -= 360f;
		return Mathf.Clamp(angle, min, max);
	}
}
