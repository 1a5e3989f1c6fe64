/*
 * A character on the interlude map that plays run and stand triggers when moves start and end. It
 * can own a follower, whose object it destroys along with its own.
 */
using UnityEngine;

public class InterludeCharacterController : Interlude3DObjController
{
	public string uniqueId;

	public InterludeCharacterController follower;

	protected Animator _mAnimator;
	int _followerId;

	public void OnDestroy ()
	{
		if (follower != null) {
			Destroy (follower.gameObject);
		}
	}

	/// <summary>
	/// Does nothing when the id is unchanged. A nonzero id creates a follower only when the global
	/// switch is 1; otherwise the id is not recorded, so a later call retries. Zero destroys the
	/// current follower, which must exist.
	/// </summary>
	public void RefreshFollower (int followerId)
	{
		if (_followerId != followerId) {
			if (followerId != 0 && GlobalConfig.GetInstance ().isOpenMainSceneOtherPlayerFollower == 1) {
				InterludeManager.Instance.CreateFollower (followerId, this, 0.5f);
				_followerId = followerId;
			} else if (followerId == 0) {
				Destroy (follower.gameObject);
				_followerId = followerId;
			}
		}
	}

	/// <summary>
	/// 获取跟随者位置
	/// </summary>
	/// <returns>The follower map position.</returns>
	public Vector2 GetFollowerMapPos ()
	{
		// Places the follower 100 map units up, or 100 down when the upper point lies past the
		// clamp height. For example, mapPos (0,200) gives (0,300), or (0,100) if that is beyond
		// the clamp.
		var targetPos = mapPos + new Vector2 (0, 100f);
		// 判断y是否在边界之外，如果是则往反方向
		if (InterludeManager.Instance.bgParent.TransformPoint (targetPos).y > InterludeRayShooter.clampValue.x) {
			targetPos = mapPos - new Vector2 (0, 100f);
		}
		return targetPos;
	}

	public string GetModelName ()
	{
		return gameObject.name;
	}

	public void DoAnim (TBBattleAnimTrigger anim)
	{
		if (GetAnimator () != null) {
			GetAnimator ().SetTrigger (anim.ToString ());
		}
	}

	public Animator GetAnimator ()
	{
		if (_mAnimator == null) {
			_mAnimator = GetComponent<Animator> ();
		}
		return _mAnimator;
	}

	public virtual void ClickFunc ()
	{
	}

	#region protected

	protected override void AlwaysRunOnMoveEnd ()
	{
		DoAnim (TBBattleAnimTrigger.stand);
	}

	protected override void OnMoveStart ()
	{
		DoAnim (TBBattleAnimTrigger.run);
	}

	#endregion
}
