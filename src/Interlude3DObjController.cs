/*
 * Base for objects placed on the interlude map by a 2D map position. Update first lets subclasses
 * act through UpdateOperate. It then converts mapPos to a local position on the first frame, while
 * the camera or object moves, or once after customActive is set. MoveTo finds or adds an
 * InterludeMoveController and hands the move to it. Subclasses hook in through the move start and
 * end callbacks and DoNotOperateCheck.
 */
using UnityEngine;

public class Interlude3DObjController : MonoBehaviour
{
	public Vector2 mapPos;
	public float moveCtrlSpeed = 500;
	public bool customActive = false;

	bool first = true;

	protected InterludeMoveController _moveCtrl;

	public void Update ()
	{
		UpdateOperate ();
		// && binds tighter than ||, so the manager null check guards only isCameraMoving;
		// customActive is cleared after one reposition.
		if (first || InterludeManager.Instance != null && InterludeManager.Instance.isCameraMoving || IsMoving () || customActive) {
			transform.localPosition = InterludeManager.Instance.ExchangeMapPosToCharacterPos (mapPos);
			first = false;
			customActive = false;
		}
	}

	/// <summary>
	/// 移动到地图坐标
	/// </summary>
	/// <param name="mapPos">Map position.</param>
	/// <param name="moveEnd">Move end.</param>
	public void MoveToMapPos (Vector2 mapPos, InterludeMoveController.MoveEndFunc moveEnd = null)
	{
		MoveTo (InterludeManager.Instance.bgParent.TransformPoint (mapPos), moveEnd);
	}

	/// <summary>
	/// 移动到世界坐标
	/// </summary>
	/// <param name="worldPos">World position.</param>
	/// <param name="moveEnd">Move end.</param>
	public void MoveTo (Vector3 worldPos, InterludeMoveController.MoveEndFunc moveEnd = null)
	{
		if (DoNotOperateCheck ()) {
			return;
		}
		// Speed and the two default callbacks are wired only when this method adds the controller.
		// A controller already on the object keeps its own settings, and later changes to
		// moveCtrlSpeed are not applied.
		if (_moveCtrl == null) {
			_moveCtrl = GetComponent<InterludeMoveController> ();
			if (_moveCtrl == null) {
				_moveCtrl = gameObject.AddComponent<InterludeMoveController> ();
				_moveCtrl.moveSpeed = moveCtrlSpeed;
				// 为防止外部回调丢失，添加默认回调函数
				_moveCtrl.onMoveEndOther = AlwaysRunOnMoveEnd;
				_moveCtrl.onMoveStart = OnMoveStart;
			}
		}

		_moveCtrl.DoMove (worldPos, moveEnd);
	}

	public void StopMove ()
	{
		if (_moveCtrl != null) {
			_moveCtrl.StopMove ();
		}
	}

	public bool HasMoveEndFunc ()
	{
		if (_moveCtrl == null) {
			return false;
		}
		return _moveCtrl.onMoveEnd != null;
	}

	/// <summary>
	/// Needs an earlier MoveTo to have created the controller, since _moveCtrl is used without a
	/// null check.
	/// </summary>
	public void ClearMoveEndFunc ()
	{
		_moveCtrl.onMoveEnd = null;
	}

	public bool IsMoving ()
	{
		return _moveCtrl != null && _moveCtrl.isMoving;
	}

	public void LookAt (Interlude3DObjController target)
	{
		transform.LookAt (InterludeManager.Instance.ExchangeMapPosToCharacterPos (target.mapPos));
	}

	#region protected

	protected virtual void UpdateOperate ()
	{
	}

	protected virtual void AlwaysRunOnMoveEnd ()
	{
	}

	protected virtual void OnMoveStart ()
	{
	}

	/// <summary>
	/// Returning true makes MoveTo drop the request before any controller is looked up or created.
	/// </summary>
	protected virtual bool DoNotOperateCheck ()
	{
		return false;
	}

	#endregion
}
