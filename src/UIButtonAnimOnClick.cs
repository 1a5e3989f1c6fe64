using UnityEngine;
using System.Collections.Generic;

public class UIButtonAnimOnClick : UIButtonAnim
{
    private List<EventDelegate> mClickDels = new List<EventDelegate>();

    void Start()
    {
        base.Init();
    }

    void OnClick()
    {
        base.Click();
    }

    /// <summary>
    /// Moves the UIButton onClick delegates into mClickDels and empties the button's list so NGUI
    /// does not run them right away.
    /// </summary>
    protected override void HandleEvent()
    {
        // Assumes target has a UIButton; without one this throws.
        if (target.GetComponent<UIButton>().onClick.Count > 0)
        {
            foreach (var del in target.GetComponent<UIButton>().onClick)
            {
                mClickDels.Add(del);
            }
            target.GetComponent<UIButton>().onClick.Clear();
        }
    }

    /// <summary>
    /// Runs the saved delegates, then puts them back on the button so the next click follows the
    /// same path.
    /// </summary>
    protected override void TriggerEventAfterAnim()
    {
        if (mClickDels.Count > 0)
        {
            EventDelegate.Execute(mClickDels);
            foreach (var del in mClickDels)
            {
                target.GetComponent<UIButton>().onClick.Add(del);
            }
            mClickDels.Clear();
        }
    }
}
