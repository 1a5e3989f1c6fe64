using UnityEngine;

/// <summary>
/// Attaching this script to a camera lets you take control over its dimensions via the specified source camera.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Source camera whose viewport rectangle will be used.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Corners of the area the camera's viewport is fitted to.
	/// </summary>

	public Transform topLeft;
	public Transform bottomRight;

	/// <summary>
	/// When the object is active and enabled this value will control how large the camera's viewport size is
	/// when it's taking up the full screen.
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Screen y grows upward, so the rect starts at the bottom-right y. Example: on a
			// 1000x500 screen, tl (100,400) and br (500,100) give (0.1, 0.2, 0.4, 0.6).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			// Orthographic size shrinks with the viewport height so content keeps its on-screen
			// scale.
			float scale = fullSize * rect.height;
			
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != scale) mCam.orthographicSize = scale;
		}
	}
}
