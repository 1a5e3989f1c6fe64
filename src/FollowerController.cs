/*
 * Moves a follower toward a point just behind its target on each update, and destroys the
 * follower's parent object once the target is gone. The followTarget setter keeps a two-way link:
 * it clears the old target's follower reference, stores the new target, registers itself as that
 * target's follower and turns to face it.
 */
using UnityEngine;

public class FollowerController : PlayerLocalCtrl {

    public float followDelayTime = 0.5f;
	
	public const float FollowDistance = 2;

	private bool hasDestrory;

    public PlayerLocalCtrl _followTarget;
    public PlayerLocalCtrl followTarget
    {
        get
        {
			return _followTarget;
        }
        set
        {
			if (followTarget != null) 
			{
				followTarget.follower = null;
			}
			_followTarget = value;
			_followTarget.follower = this;

			transform.LookAt(followTarget.transform);
        }
    }

	void Start () {
	}
	
	/// <summary>
	/// 更新角色位置命令
	/// </summary>
	protected override void UpdateOperate()
	{
		if (!hasDestrory) {
			if (followTarget == null) {
					Destroy (transform.parent.gameObject);		
					return;				
			}
			// A move is issued only while the target is moving, the two parents are at least 3
			// units apart locally, and the target's InputPoint differs from this one's, so the
			// same destination is not re-sent every frame.
			if (followTarget.isMoving && Vector3.Distance(followTarget.transform.parent.localPosition, transform.parent.localPosition) >= 3 && followTarget.InputPoint != InputPoint)
			{
				MovePlayerToTargetPos (GetFollowerTargetPos (), null);
			}
		}
	
	}

	/// <summary>
	/// Offsets the target's InputPoint by FollowDistance against its parent's facing: at a y
	/// rotation of 0, sin is 0 and cos is 1, giving z minus 2; at 90 degrees it gives x minus 2.
	/// </summary>
	private Vector3 GetFollowerTargetPos() 
    {
		float tmpAngle = followTarget.transform.parent.localRotation.eulerAngles.y;
		float tmpZpos = FollowDistance * Mathf.Sin(tmpAngle * Mathf.PI / 180);
		float tmpXpos = FollowDistance * Mathf.Cos(tmpAngle * Mathf.PI / 180);
		

		return new Vector3(followTarget.InputPoint.x - tmpZpos, 0, followTarget.InputPoint.z - tmpXpos);
    }
    


}
