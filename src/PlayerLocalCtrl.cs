/*
 * Each frame runs the subclass's UpdateOperate, then steps the parent Transform toward InputPoint
 * at moveSpeed units per second, then records the parent's position. MovePlayerToTargetPos sets
 * the target and a one-shot callback; arriving within 0.01 units stops the movement and fires it.
 */
using UnityEngine;

/// <summary>
/// 主城角色基类：点击位置、寻路移动、头顶信息与跟随者
/// </summary>
public abstract class PlayerLocalCtrl : MonoBehaviour
{
	public float moveSpeed = 5f;

	//目标点
	public Vector3 InputPoint;

	//点中的npc
	public GameObject Npc;

	public bool isMoving;

	public PlayerLocalCtrl follower;

	protected GameObject headTip_;

	//角色实际位置
	protected Vector3 myRealPos;

	protected SystemDelegate.VoidDelegate mMoveEndDel;

	private int _followerId;

	void Update()
	{
		UpdateOperate();
		UpdateMove();
		// Read after moving, so it holds this frame's final position; the component needs a parent
		// Transform.
		myRealPos = transform.parent.position;
	}

	protected abstract void UpdateOperate();

	/// <summary>
	/// 朝目标点移动，到达后回调
	/// </summary>
	void UpdateMove()
	{
		if (!isMoving)
		{
			return;
		}
		Transform body = transform.parent;
		// The target keeps the body's current height, so only x and z change.
		Vector3 target = new Vector3(InputPoint.x, body.position.y, InputPoint.z);
		body.position = Vector3.MoveTowards(body.position, target, moveSpeed * Time.deltaTime);
		if (Vector3.Distance(body.position, target) < 0.01f)
		{
			isMoving = false;
			// The callback is cleared before it runs, so a callback that starts a new move keeps
			// its own new callback.
			SystemDelegate.VoidDelegate moveEnd = mMoveEndDel;
			mMoveEndDel = null;
			if (moveEnd != null)
			{
				moveEnd();
			}
		}
	}

	protected void PlayerNavigation()
	{
		isMoving = true;
	}

	public void MovePlayerToTargetPos(Vector3 pos, SystemDelegate.VoidDelegate moveEnd)
	{
		InputPoint = pos;
		// A new call replaces any pending callback, which then never runs.
		mMoveEndDel = moveEnd;
		PlayerNavigation();
	}

	protected void SetHeadTip(GameObject tip)
	{
		headTip_ = tip;
	}

	/// <summary>
	/// 跟随者id为0时移除跟随者
	/// </summary>
	protected void RefreshFollower(int followerId)
	{
		if (_followerId == followerId)
		{
			return;
		}
		// A new nonzero id only updates _followerId; no follower is created here.
		if (followerId == 0 && follower != null)
		{
			Destroy(follower.transform.parent.gameObject);
			follower = null;
		}
		_followerId = followerId;
	}
}
