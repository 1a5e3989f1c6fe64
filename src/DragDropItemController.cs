/*
 * Drag handler for an NGUI item that keeps the dragged object under the touch point. When it is
 * dropped, it broadcasts "grapple_embattle_refresh" with the item id, the target slot and the drag
 * index. Owners set the id, the index and the optional callbacks before a drag starts. Start runs
 * the start and index callbacks, and release runs the end callback before the broadcast.
 */
using UnityEngine;
public class DragDropItemController : UIDragDropItem 
{
	private SystemDelegate.VoidDelegate startCallBack_;
    private SystemDelegate.VoidDelegate dragIndexCallBack;
	private SystemDelegate.VoidDelegate endCallBack_;
    /// <summary>
    /// Both stay -1 until set and are sent as they are in the broadcast.
    /// </summary>
    private int DragId = -1;
    private int dragIndex = -1;

	//不起作用放错位置bug
	protected override void OnDragDropRelease(GameObject surface)
	{
		base.OnDragDropRelease(surface);
		SetTransPos();
		
		if (endCallBack_ != null)
			endCallBack_();
		if (surface != null)
		{
            // 如果是阵型的话，不做处理
            if (surface.tag.Equals("grappleEmbattle"))
                return;

            // A drop on "list_container", or on an object whose name is not an integer, sends slot
            // -1; a surface named "3" sends 3.
            int embattleIndex = -1;
            if (!surface.name.Equals("list_container"))
            {
                if (!int.TryParse(surface.name, out embattleIndex)) embattleIndex = -1;
            }
            EventNotificationCenter.GetInstance().Broadcast<int, int, int>("grapple_embattle_refresh", DragId, embattleIndex,dragIndex);
		}
	}
	protected override void OnDragDropStart()
	{
		base.OnDragDropStart();
		if (startCallBack_ != null)
			startCallBack_();
        if (dragIndexCallBack != null)
            dragIndexCallBack();
		SetTransPos();
	}
	protected override void OnDragDropMove(Vector2 delta)
	{
		SetTransPos();
	}
	public void SetStartCallBack(SystemDelegate.VoidDelegate callBack)
	{
		startCallBack_ = callBack;
	}
    public void SetDragIndexCallBack(SystemDelegate.VoidDelegate callBack)
    {
        dragIndexCallBack = callBack;
    }
	public void SetEndCallBack(SystemDelegate.VoidDelegate callBack)
	{
		endCallBack_ = callBack;
	}
    public void SetDragItemId(int id)
    {
        DragId = id;
    }

	/// <summary>
	/// The touch position is converted through the 2D UI camera, but z is kept, so only x and y
	/// follow the finger.
	/// </summary>
	void SetTransPos()
	{
		Vector3 worldPos = UIManager.GetInstance().camera2D.ScreenToWorldPoint(new Vector3(mTouch.pos.x, mTouch.pos.y));

		float depth = mTrans.position.z;
		worldPos.z = depth;
		mTrans.position = worldPos;
	}

    public void SetDragIndex(int index)
    {
        dragIndex = index;
    }
}
