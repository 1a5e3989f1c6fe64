/*
 * Calls a callback when a press lands outside its holder object. CreateTouchOut adds the component
 * to a holder and stores the callback. Each frame it raycasts each new touch, or each left mouse
 * press, from the UI manager's camera2D. It fires when nothing is hit, or when the hit object is
 * neither the holder nor named with "LoadingMaskLayer". Releases are not tracked, and presses are
 * ignored while a guide is running.
 */
using UnityEngine;

/**
 * @brief Capture touch event in Sense.
 * @brief 专门用来做：点击窗体外回调
 * 
 * @discription 范围：设备屏幕到Sense窗体。
 */
public class TouchOutHandler: MonoBehaviour
{
    private SystemDelegate.VoidDelegate mClickCallBack;
    
    //捕获点击位置
    private Vector2 mPosition;
    
    /// <summary>
    /// Fetched lazily from UIManager on the first raycast, then reused.
    /// </summary>
    private Camera mTargeCamera;
    
    /// <summary>
    /// Each call adds another component, so calling it twice on one holder gives two independent
    /// handlers. A null callback is allowed; Callback() then does nothing.
    /// </summary>
    public static TouchOutHandler CreateTouchOut(GameObject holder, SystemDelegate.VoidDelegate clickOutCallback)
    {
        TouchOutHandler handler = holder.AddComponent<TouchOutHandler>();
        
        handler.mClickCallBack = clickOutCallback;
        
        return handler;
    }
    
    // Update is called once per frame
    private void Update()
    {
        // Judge whether the system is mobile or PC.
        if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // Each touch that begins in a frame is checked separately, so two fingers landing
            // together can fire the callback twice.
            for (int i = 0, imax = Input.touchCount; i < imax; i++) 
            {
                Touch touch = Input.GetTouch (i);
                switch (touch.phase) 
                {
                    case TouchPhase.Began:
                        OnTouchSelfBegan (new TouchPosition (touch.fingerId, touch.position));
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown (0)) 
            {
                mPosition.x = Input.mousePosition.x;
                mPosition.y = Input.mousePosition.y;
                OnTouchSelfBegan(new TouchPosition(0, mPosition));
            }
        }
    }
    
    //点击处理
    void OnTouchSelfBegan(TouchPosition touch)
    {
        //正在引导中
        if(GuideManager.Instance.IsGuiding())
        {
            return;
        }
        
        GameObject clickObject_ = SelectObject(touch.pos);
        
        // Hitting nothing counts as outside.
        if(clickObject_ == null)
        {
            Callback();
            return;
        }
        
        if(GuideManager.Instance.IsGuiding())
        {
            return;
        }
        
        // Hits on objects whose name contains this text are never treated as outside.
        if(clickObject_.name.Contains("LoadingMaskLayer"))
        {
            return;
        }
        
        // Only an exact match with the holder is excluded, so a hit on any other object, including
        // a child with its own collider, fires the callback.
        if(clickObject_ == this.gameObject)
        {
            return;
        }

        //点击NGUI回调
        Callback();
    }
    
    private void Callback()
    {
        if(mClickCallBack != null)
        {
            mClickCallBack();
        }
    }
    
    //射线照射，捕获目标
    private GameObject SelectObject(Vector3 pos)
    {
        if(mTargeCamera == null)
        {
            mTargeCamera = UIManager.GetInstance().camera2D;
        }
        
        Ray ray = mTargeCamera.ScreenPointToRay(pos);
        RaycastHit objectHit;
        if (Physics.Raycast(ray, out objectHit, Mathf.Infinity)) 
        {
            return objectHit.transform.gameObject;
        }
        return null;
    }
}
