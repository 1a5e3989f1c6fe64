/*
 * Each time the object is enabled, it plays an opening animation and then runs onEnableCallBacks.
 * Disabling runs onDisableCallBacks at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UITabItemController : MonoBehaviour
{

    public UIAniAction openAction;
    public bool hasOpenAnim = true;

    // 注：只有 OnEnable 之后， 才处理回调方法
    public List<EventDelegate> onEnableCallBacks = new List<EventDelegate>();
    public List<EventDelegate> onDisableCallBacks = new List<EventDelegate>();

    void OnEnable()
    {
        // 无自定义动画， 则使用 fade 动画
        if (hasOpenAnim && openAction == null)
        {
            // The added fade is kept in openAction, so later enables reuse it.
            openAction = UIPanelFadeAniAction.Add(gameObject, false);
        }

        // hasOpenAnim stays true only when an action actually exists.
        hasOpenAnim = openAction != null;

        if (hasOpenAnim)
        {
            openAction.OnPanelStart();
        }
        StartCoroutine(OpenImpl());
    }

    IEnumerator OpenImpl()
    {
        if (hasOpenAnim)
        {
            // The callbacks wait until the opening animation's coroutine ends.
            yield return StartCoroutine(openAction.Execute());
        }

        // 动画完成， 做后期工作， 如： SynTask
        EventDelegate.Execute(onEnableCallBacks);
    }

    void OnDisable()
    {
        EventDelegate.Execute(onDisableCallBacks);
    }
}
