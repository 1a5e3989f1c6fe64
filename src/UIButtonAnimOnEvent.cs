/*
 * Holds back a UIEventListener's onClick handler on target while the click animation plays.
 * HandleEvent stores the handler and clears it. TriggerEventAfterAnim invokes it with target, then
 * puts it back.
 */
using UnityEngine;

public class UIButtonAnimOnEvent : UIButtonAnim
{
    private UIEventListener.VoidDelegate mClickDel;

    void Start()
    {
        base.Init();
    }

    void OnClick()
    {
        base.Click();
    }

    protected override void HandleEvent()
    {
        // Acts only when target already has a listener with a handler set.
        if (target.GetComponent<UIEventListener>() != null && target.GetComponent<UIEventListener>().onClick != null)
        {
            mClickDel = target.GetComponent<UIEventListener>().onClick;
            UIEventListener.Get(target.gameObject).onClick = null;
        }
    }

    protected override void TriggerEventAfterAnim()
    {
        if (mClickDel != null)
        {
            mClickDel(target.gameObject);
            UIEventListener.Get(target.gameObject).onClick = mClickDel;
            // Cleared so a later call does nothing until HandleEvent captures the handler again.
            mClickDel = null;
        }
    }
}
