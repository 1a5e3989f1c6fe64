// Stand-in for NGUI (UIDragDropItem): an item that can be dragged and dropped; the drag steps are virtual.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	protected Transform mTrans;
	protected bool mDragging = false;
	protected UICamera.MouseOrTouch mTouch = new UICamera.MouseOrTouch();

	protected virtual void Start()
	{
		mTrans = transform;
	}

	void OnDragStart()
	{
		if (!enabled) return;
		mDragging = true;
		OnDragDropStart();
	}

	void OnDrag(Vector2 delta)
	{
		if (!mDragging || !enabled) return;
		OnDragDropMove(delta);
	}

	void OnDragEnd()
	{
		if (!mDragging) return;
		mDragging = false;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	/// <summary>
	/// Empty here; NGUI's version readies the item for dragging.
	/// </summary>
	protected virtual void OnDragDropStart() { }

	protected virtual void OnDragDropMove(Vector2 delta)
	{
		if (mTrans == null) mTrans = transform;
		mTrans.localPosition += (Vector3)delta;
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		OnDragDropEnd();
	}

	protected virtual void OnDragDropEnd() { }
}
