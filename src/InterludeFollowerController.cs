/*
 * While its target is moving, the follower walks toward it until it is FollowDistance away, and
 * faces it once within that distance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InterludeFollowerController : InterludeCharacterController
{
	// 行走过程中保持的距离
	public const float FollowDistance = 100;

	public float followDelayTime = 0.5f;
	float countTime;

	public InterludeCharacterController _followTarget;

	Vector2 lastFramePos = new Vector2 (0, 500);
	Queue<Vector2> pathQueue = new Queue<Vector2> ();

	public InterludeCharacterController followTarget {
		get {
			return _followTarget;
		}
		// Clears the old target's follower link first; value must not be null, since its follower
		// field is set directly.
		set {
			if (_followTarget != null) {
				_followTarget.follower = null;
			}
			_followTarget = value;
			_followTarget.follower = this;
			transform.LookAt (_followTarget.transform);
		}
	}
	#region Override InterludeCharacterController 
	protected override void UpdateOperate ()
	{
		if (followTarget == null) {
			return;
		}

        if (followTarget.IsMoving ()) {
            Vector2 selfMapPos = mapPos;
			Vector2 directVect = followTarget.mapPos - selfMapPos;

			if (directVect.magnitude > FollowDistance) {
				// Moves only by the distance beyond FollowDistance: from (0,0) with the target at
				// (0,250), it heads for (0,150).
				MoveToMapPos (selfMapPos + directVect.normalized * (directVect.magnitude - FollowDistance));
			} else {
				LookAt (followTarget);
			}
		}
	}
	#endregion

}
