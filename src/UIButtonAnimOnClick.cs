/*
 * Holds back the NGUI button's onClick delegates while the click animation plays. HandleEvent
 * moves them from the button into mClickDels and empties the button's list. TriggerEventAfterAnim
 * executes them, adds them back to the button and empties mClickDels.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIButtonAnimOnClick : UIButtonAnim
{
    /// <summary>
    /// Non-empty only between HandleEvent and TriggerEventAfterAnim.
    /// </summary>
    private List<EventDelegate> mClickDels = new List<EventDelegate>();

    /// <summary>
    /// Prefers the UIButton on target and falls back to the one on this object.
    /// </summary>
    private UIButton GetButton()
    {
        UIButton btn = target.GetComponent<UIButton>();
        return btn != null ? btn : GetComponent<UIButton>();
    }

    /// <summary>
    /// Unity calls this class's own Start and OnClick, so both forward to the base logic.
    /// </summary>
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
        // Uses the UIButton on target, or the one on this object when target has none.
        UIButton button = GetButton();
        // Moving the delegates out and clearing the list keeps the button from running them until
        // the animation is over.
        if (button.onClick.Count > 0)
        {
            foreach (var del in button.onClick)
            {
                mClickDels.Add(del);
            }
            button.onClick.Clear();
        }
    }

    protected override void TriggerEventAfterAnim()
    {
        if (mClickDels.Count > 0)
        {
            EventDelegate.Execute(mClickDels);
            UIButton button = GetButton();
            foreach (var del in mClickDels)
            {
                // The delegates are re-added in their original order, so the next click works the
                // same way.
                button.onClick.Add(del);
            }
            mClickDels.Clear();
        }
    }
}
