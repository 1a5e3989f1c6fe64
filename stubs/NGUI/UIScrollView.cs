// Stand-in for NGUI (UIScrollView): moves its panel's content; no drag input.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits = false;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public OnDragNotification onDragFinished;

	UIPanel mPanel;
	bool mPressed = false;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public bool isDragging { get { return mPressed; } }

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			panel.clipOffset = co;
		}
	}

	public void ResetPosition()
	{
		DisableSpring();
		MoveRelative(-transform.localPosition);
		UpdateScrollbars(true);
	}

	public void UpdatePosition()
	{
		UpdateScrollbars(true);
	}

	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (panel == null) return;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, transform, false, true);
		Vector2 viewSize = panel.GetViewSize();
		if (horizontalScrollBar != null)
		{
			float contentSize = b.size.x;
			horizontalScrollBar.value = contentSize > viewSize.x ? Mathf.Clamp01(panel.clipOffset.x / (contentSize - viewSize.x)) : 0f;
		}
		if (verticalScrollBar != null)
		{
			float contentSize = b.size.y;
			verticalScrollBar.value = contentSize > viewSize.y ? Mathf.Clamp01(-panel.clipOffset.y / (contentSize - viewSize.y)) : 0f;
		}
	}

	public void Scroll(float delta)
	{
		if (!enabled || delta == 0f) return;
		DisableSpring();
		// Moves 50 units per unit of delta at once; NGUI instead adds to a scroll momentum applied
		// over later frames.
		Vector3 move = movement == Movement.Horizontal ? new Vector3(delta * 50f, 0f, 0f) : new Vector3(0f, -delta * 50f, 0f);
		MoveRelative(move);
	}

	/// <summary>
	/// Empty here; NGUI's Drag moves the content with the touch, so drags passed on to this stub
	/// move nothing.
	/// </summary>
	public void Drag() { }

	public void Press(bool pressed)
	{
		if (!enabled) return;
		mPressed = pressed;
		if (!pressed && onDragFinished != null) onDragFinished();
	}
}
