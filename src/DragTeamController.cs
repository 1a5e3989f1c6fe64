/*
 * Drag handler for team items that follows the touch and reports drops through two broadcasts. It
 * sends "grapple_team_drag_event" when the item lands on a "grappleEmbattle" surface, and
 * "drag_guild_land_occupy_end" whenever the dragged item itself is tagged "GuildLandOccupy". The
 * end callback runs from OnDragDropEnd, not on release.
 */
using UnityEngine;

public class DragTeamController : UIDragDropItem 
{
	private SystemDelegate.VoidDelegate startCallBack_;
	private SystemDelegate.VoidDelegate endCallBack_;
    private int dragIndex = 0;

	//不起作用放错位置bug
	protected override void OnDragDropRelease(GameObject surface)
	{
		base.OnDragDropRelease(surface);
		SetTransPos();
		if (surface != null)
		{
			if(surface.tag.Equals("grappleEmbattle"))
			{
                // The surface name must parse as an integer; int.Parse throws otherwise.
                EventNotificationCenter.GetInstance().Broadcast<int, int>("grapple_team_drag_event", dragIndex, int.Parse(surface.name));
			}
		}

        if (base.tag.Equals("GuildLandOccupy"))
        {
            // -1 marks a drop outside any "GuildLandOccupy" surface, including a drop on nothing.
            int guildLandOccupy = -1;
            if (surface != null)
            {
                if (surface.tag.Equals("GuildLandOccupy"))
                {
                    guildLandOccupy = int.Parse(surface.name);
                }
            }

            EventNotificationCenter.GetInstance().Broadcast<int, int>("drag_guild_land_occupy_end", dragIndex, guildLandOccupy);
        }
	}
	protected override void OnDragDropMove(Vector2 delta)
	{
		SetTransPos();
	}
	protected override void OnDragDropStart()
	{
		base.OnDragDropStart();
		if (startCallBack_ != null)
			startCallBack_();
		SetTransPos();
	}
	protected override void OnDragDropEnd()
	{
		base.OnDragDropEnd();
		if (endCallBack_ != null)
			endCallBack_();
	}
	public void SetStartCallBack(SystemDelegate.VoidDelegate callBack)
	{
		startCallBack_ = callBack;
	}
	public void SetEndCallBack(SystemDelegate.VoidDelegate callBack)
	{
		endCallBack_ = callBack;
	}
    public void SetDragItemId(int id)
    {
        dragIndex = id;
    }

	/// <summary>
	/// Only x and y follow the touch; z stays at the item's current depth.
	/// </summary>
	void SetTransPos()
	{
		Vector3 worldPos = UIManager.GetInstance().camera2D.ScreenToWorldPoint(new Vector3(mTouch.pos.x, mTouch.pos.y));
		
		float depth = mTrans.position.z;
		worldPos.z = depth;
		mTrans.position = worldPos;
    }
}
