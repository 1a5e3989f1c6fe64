/*
 * Moves an Interlude3DObjController's map position in a straight line at constant speed. DoMove
 * computes the duration and the per-second step, and Update then advances until the time runs out
 * or StopMove is called, firing the end callbacks.
 */
using UnityEngine;

public class InterludeMoveController : MonoBehaviour
{

    public float moveSpeed = 500f;

    public MoveEndFunc onMoveEnd;
    public MoveEndFunc onMoveEndOther;
    public MoveStartFunc onMoveStart;
    private float _time;
    private float _totalTime;
    private Vector2 _realMoveStep;
    private Interlude3DObjController _mCtrl;
    private bool forceMoveEnd;

    public delegate void MoveEndFunc();
    public delegate void MoveStartFunc();

    public bool isMoving;

    void Update()
    {
        // When finished, the component disables itself so Update stops running. onMoveEndOther
        // persists across moves, while onMoveEnd fires once and is cleared.
        if (_time >= _totalTime || forceMoveEnd)
        {
            isMoving = false;
            enabled = false;
            forceMoveEnd = false;

            if (onMoveEndOther != null)
            {
                onMoveEndOther();
            }

            if (onMoveEnd != null)
            {
                onMoveEnd();
                onMoveEnd = null;
            }
            return;
        }

        GetMyCtrl().mapPos += _realMoveStep * Time.deltaTime;
        _time += Time.deltaTime;
    }

    public void DoMove(Vector3 worldPos, MoveEndFunc moveFunc = null)
    {
        Vector3 targetPos = InterludeManager.Instance.ExchangeWorldPosToCharacterPos(worldPos);
        float dis = Vector3.Distance(targetPos, transform.localPosition);

        // Targets less than 50 units away on the ground plane are ignored, leaving any current
        // move and its callback untouched.
        if (dis < 50f)
        {
            return;
        }

        this.GetMyCtrl().transform.LookAt(targetPos);
        // Duration comes from ground-plane distance, and the step is scaled so the map-space
        // distance is covered in that time. For example, 1000 units at 500 per second takes 2
        // seconds.
        _totalTime = dis / moveSpeed;

        Vector2 target = (Vector2)InterludeManager.Instance.bgParent.InverseTransformPoint(worldPos);
        Vector2 dir = (target - this.GetMyCtrl().mapPos).normalized;
        float fSpeed = Vector3.Distance(target, this.GetMyCtrl().mapPos) / _totalTime;

        _realMoveStep = dir * fSpeed;
        onMoveEnd = moveFunc;
        _time = 0;
        forceMoveEnd = false;

        if (!isMoving && onMoveStart != null)
        {
            onMoveStart();
        }

        isMoving = true;
        enabled = true;
    }

    public void StopMove()
    {
        forceMoveEnd = true;
    }

    private Interlude3DObjController GetMyCtrl()
    {
        if (_mCtrl == null)
        {
            _mCtrl = GetComponent<Interlude3DObjController>();
        }
        return _mCtrl;
    }
}
