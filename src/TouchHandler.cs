/*
 * Turns a press and release on one 3D physics object into a click callback. Each frame it reads
 * touches on iOS and Android, or the left mouse button elsewhere. A press raycasts from a camera
 * and starts tracking only if it hits an object. A release with the same id finishes it. The
 * callback fires only if no guide is running, the press lasted under one second, and the release
 * point hits the same object. Only one press is tracked at a time.
 */
using UnityEngine;

/**
 * @brief Capture touch event in Sense.
 *
 * @discription 范围：设备屏幕到Sense窗体。
 */
public class TouchHandler : MonoBehaviour
{
    private SystemDelegate.GoDelegate mClickCallBack;

    //捕获当前点击的物体
    private GameObject selectObject_;

    //捕获点击位置
    private Vector2 position_;

    /// <summary>
    /// Null when no press is tracked. While set, other presses are ignored, and a release is
    /// accepted only if its touchID matches this one.
    /// </summary>
    private TouchPosition touch_ = null;

    /// <summary>
    /// Time.time when the tracked press began, used to reject presses held for one second or
    /// longer.
    /// </summary>
    private float mStartTime;

    /// <summary>
    /// If left unassigned, SelectObject falls back to a Camera on this same GameObject on first
    /// use.
    /// </summary>
    public Camera targeCamera;

    /// <summary>
    /// Returns null between presses, since every matched release clears the selection.
    /// </summary>
    public GameObject GetSelectBall()
    {
        return selectObject_;
    }

    /**
    * @brief Setter to set callback
    */
    public void SetClickCallBack(SystemDelegate.GoDelegate callBack)
    {
        mClickCallBack = callBack;
    }

    // Update is called once per frame
    private void Update()
    {
        // Judge whether the system is mobile or PC.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
			for (int i = 0, imax = Input.touchCount; i < imax; i++) {

				Touch touch = Input.GetTouch (i);
				switch (touch.phase) {
				case TouchPhase.Began:
					OnTouchSelfBegan (new TouchPosition (touch.fingerId, touch.position));
					break;
				case TouchPhase.Ended:
					OnTouchSelfEnded (new TouchPosition (touch.fingerId, touch.position));
					break;
				// A cancelled touch goes through the release path, so tracking is cleared instead
				// of blocking all later presses.
				case TouchPhase.Canceled:
					OnTouchSelfEnded (new TouchPosition (touch.fingerId, touch.position));
					break;
				default:
					break;
				}
			}
        }
        else
        {
			// Every mouse press uses id 0, so a mouse release always matches the tracked mouse
			// press.
			if (Input.GetMouseButtonDown (0)) {
				position_.x = Input.mousePosition.x;
				position_.y = Input.mousePosition.y;
				OnTouchSelfBegan(new TouchPosition(0, position_));
			} else if (Input.GetMouseButtonUp (0)) {
				position_.x = Input.mousePosition.x;
				position_.y = Input.mousePosition.y;
				OnTouchSelfEnded(new TouchPosition(0, position_));
			} else if (Input.GetMouseButton (0)) {
				// Holding the button only updates position_; no event is raised.
				position_.x = Input.mousePosition.x;
				position_.y = Input.mousePosition.y;
			}
        }
    }

    //射线照射，捕获目标
    private GameObject SelectObject(Vector3 pos)
    {
        if (targeCamera == null)
        {
            targeCamera = this.gameObject.GetComponent<Camera>();
        }
        
        Ray ray = targeCamera.ScreenPointToRay(pos);
        RaycastHit objectHit;
        // The ray has infinite length and returns the first collider hit; null means empty space.
        if (Physics.Raycast(ray, out objectHit, Mathf.Infinity))
        {
            return objectHit.transform.gameObject;
        }
        return null;
    }

    //点击处理
    void OnTouchSelfBegan(TouchPosition touch)
    {
        if(touch_ != null) return;
        selectObject_ = SelectObject(touch.pos);
        // A press on empty space is not tracked, so its release does nothing.
        if(selectObject_ != null)
        {
            touch_ = touch;
            mStartTime = Time.time;
        }
    }
    //释放处理
    void OnTouchSelfEnded(TouchPosition touch)
    {
        if(touch_ != null && touch_.touchID == touch.touchID)
        {
            // Example: pressed at Time.time 3.2 and released at 4.1 gives 0.9, which is a click;
            // released at 4.2 gives 1.0, which is not less than 1 and is dropped.
            if(GuideManager.Instance.IsGuiding() == false && mClickCallBack != null && (Time.time - mStartTime) < 1.0f)
            {
            	GameObject object_ = SelectObject(touch.pos);
            
            	// The release point is raycast again, so dragging off the object before lifting
            	// cancels the click.
            	if(object_ == selectObject_)
            	{
            		mClickCallBack(selectObject_);
            	}
            }

            // Tracking is cleared whether or not the callback ran.
            touch_ = null;
            selectObject_ = null;
        }
    }
}
