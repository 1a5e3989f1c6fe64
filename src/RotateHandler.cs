/*
 * Rotates a 3D object about its vertical axis as a finger or the mouse drags across it. Update
 * turns touches on Android and iOS, or left-mouse events elsewhere, into TouchPosition values and
 * routes them to the Began, Moved and Ended handlers. Began raycasts from the 3D camera and, on a
 * hit, stores that touch and the hit object. Moved rotates the object by the horizontal drag since
 * the last event, and Ended releases it. touch_ is the shared lock: one finger drives rotation at
 * a time, and other finger ids are ignored until it ends.
 */
using UnityEngine;

/// <summary>
/// 手指轨迹旋转
/// </summary>
public class RotateHandler : MonoBehaviour
{
    //旋转目标物体
    public GameObject target_;
    [HideInInspector]
    protected Vector2 position_;

    /// <summary>
    /// The touch currently driving rotation, replaced on each move so each delta covers one event;
    /// null when idle.
    /// </summary>
    protected TouchPosition touch_;
    //物体被选中的
    protected GameObject selectObject_;
    //是否允许主场景旋转
    public bool IsMainScenRotate;
    //旋转速度
    public float rotateSpeed = 1f;

    public void OnTouchSelfBegan(TouchPosition touch)
    {
        // A second finger is ignored while one is already rotating.
        if (touch_ != null)
        {
            return;
        }
        // In main-scene mode, nothing starts while the 3D camera is missing or disabled, more than
        // one UI is open, or the base panel is not showing.
        if (IsMainScenRotate && IsCannotClick())
        {
            return;
        }
        GameObject selectObj = SelectObject(touch.pos);
        // A touch that hits nothing is not captured, so its later moves are ignored.
        if (selectObj != null)
        {
            touch_ = touch;
            selectObject_ = selectObj;
        }
    }


    public void OnTouchSelfEnded(TouchPosition touch)
    {
        if (touch_ != null && touch_.touchID == touch.touchID)
        {
            touch_ = null;
        }
    }

    public void OnTouchSelfMoved(TouchPosition touch)
    {
        if (touch_ == null)
        {
            return;
        }
        if (touch_.touchID != touch.touchID)
        {
            return;
        }
        // Only the x change matters: a 20-pixel drag right at rotateSpeed 1 turns -10 degrees
        // about Y. Pre-multiplying applies the turn about the parent's up axis.
        Vector3 deltaPos = touch.pos - touch_.pos;
        selectObject_.transform.localRotation = Quaternion.Euler(0.0f, -0.5f * deltaPos.x * rotateSpeed, 0.0f) * selectObject_.transform.localRotation;
        // Storing the latest touch makes the next delta relative to this position rather than to
        // the start.
        touch_ = touch;
    }

    bool IsCannotClick()
    {
        return UIManager.GetInstance().camera3D == null
            || !UIManager.GetInstance().camera3D.enabled
            || UIManager.GetInstance().GetUICount() > 1
            || !UIManager.GetInstance().IsBasePanel();
    }

    protected GameObject SelectObject(Vector3 pos)
    {
        Ray ray = UIManager.GetInstance().camera3D.ScreenPointToRay(pos);
        RaycastHit hit;
        // Casts with no distance limit and returns the object whose transform the hit reports, or
        // null.
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity))
        {
            return hit.transform.gameObject;
        }
        return null;
    }

    public void Update()
    {
        // On mobile each touch is dispatched by phase; Canceled is treated like Ended so a lost
        // finger frees the lock, and Stationary is ignored.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                Touch touch = Input.GetTouch(i);
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        OnTouchSelfBegan(new TouchPosition(touch.fingerId, touch.position));
                        break;
                    case TouchPhase.Moved:
                        OnTouchSelfMoved(new TouchPosition(touch.fingerId, touch.position));
                        break;
                    case TouchPhase.Ended:
                        OnTouchSelfEnded(new TouchPosition(touch.fingerId, touch.position));
                        break;
                    case TouchPhase.Canceled:
                        OnTouchSelfEnded(new TouchPosition(touch.fingerId, touch.position));
                        break;
                    default:
                        break;
                }
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            position_.x = Input.mousePosition.x;
            position_.y = Input.mousePosition.y;

            OnTouchSelfBegan(new TouchPosition(0, position_));
        }
        else if (Input.GetMouseButton(0))
        {
            position_.x = Input.mousePosition.x;
            position_.y = Input.mousePosition.y;
            OnTouchSelfMoved(new TouchPosition(0, position_));
        }
        else if (Input.GetMouseButtonUp(0))
        {
            position_.x = Input.mousePosition.x;
            position_.y = Input.mousePosition.y;
            OnTouchSelfEnded(new TouchPosition(0, position_));
        }
    }
}

/// <summary>
/// Pairs a finger id with its screen position; mouse input always uses id 0.
/// </summary>
public class TouchPosition
{
    public TouchPosition(int id, Vector3 position)
    {
        touchID = id;
        pos = position;
    }
    public int touchID;
    public Vector3 pos;
}
