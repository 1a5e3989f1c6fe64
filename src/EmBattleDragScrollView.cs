/*
 * Splits press and drag input on one item between its scroll view and item selection. A press
 * starts a long-press timer and takes dragging away from the scroll view; if the timer fires or
 * the first drag qualifies, the subscribers are told true, otherwise the scroll view gets the drag
 * back. Release cancels the timer, tells subscribers false if the item was selected, and
 * re-enables the scroll view.
 */
using UnityEngine;
using SystemDelegate;
public class EmBattleDragScrollView:MonoBehaviour
{
    public UIDragScrollView realScrollveiw;
    public float selectTime = 0.6f;
    public float distance = 8f;    
    protected bool canDrag = true;
    public void SetCanDrag(bool flag)
    {
        canDrag = flag;
    }

    protected bool dragLock;
    protected bool isSelect;
    protected bool isPressed;
    /// <summary>
    /// 用来兼容背包上下拖动,角色碎片，怪兽碎片横向拖动
    /// </summary>
    public float factor;
    /// <summary>
    /// 背包需要直接选中
    /// </summary>
    public bool ignoreFirstDrag;
    protected BoolDelegate onSelectDel;
    
    public void AddCallback(BoolDelegate callback)
    {
        onSelectDel += callback;
    }

    public void RemoveCallback(BoolDelegate callback)
    {
        onSelectDel -= callback;
    }

    void OnPress(bool pressed)
    {
        if (realScrollveiw!= null && canDrag)
        {
            if (!pressed && !isPressed)
            {
                Debug.Break();
                return;
            }
            if (pressed)
            {
                isPressed = true;
                Invoke("OnLongPressSelect", selectTime);
            }
            else
            {
                isPressed = false;
                if (IsInvoking("OnLongPressSelect"))
                {
                    CancelInvoke("OnLongPressSelect");
                }
                if (isSelect)
                {
                    OnSelectItem(false);
                }
            }
            // Pressing clears isSelect and sets dragLock, which disables the scroll view's drag
            // component until OnFirstDrag or the release hands it back.
            isSelect = !pressed;
            dragLock = pressed;
            realScrollveiw.scrollView.Press(pressed);
            realScrollveiw.enabled = !dragLock;
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (!canDrag || !dragLock)
        {
            return;
        }
        if (!isSelect)
        {
            OnFirstDrag(delta);
        }
    }

    void OnLongPressSelect()
    {        
        if (!isSelect && dragLock)
        {            
            isSelect = true;
            OnSelectItem(true);
        }
    }

    void Drag()
    {
        if (realScrollveiw.scrollView)
        {
            realScrollveiw.scrollView.Drag();
        }
    }

    void OnFirstDrag(Vector2 delta)
    {
        // The first drag selects when ignoreFirstDrag is set, or when its squared length exceeds
        // distance and its vertical part beats the horizontal part times factor; with factor 1 and
        // distance 8, a delta of (1,3) has square 10 and 3 > 1, so it selects.
        if (ignoreFirstDrag||(Vector2.SqrMagnitude(delta) > distance && Mathf.Abs(delta.y) > Mathf.Abs(delta.x * factor)))
        {
            isSelect = true;
            OnSelectItem(true);
        }
        else
        {
            dragLock = false;
            realScrollveiw.enabled = true;
            Drag();
        }
    }

    void OnSelectItem(bool flag)
    {
        if (onSelectDel!=null)
        {
            onSelectDel(flag);
        }
    }
}
