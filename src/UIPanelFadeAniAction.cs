/*
 * Fades a UIPanel or, failing that, a UIWidget between alpha 0 and 1 over finishTime with HOTween.
 * OnPanelStart sets the starting alpha early, so the content does not show before the fade.
 * ExecuteImpl sets the start alpha again, starts the tween, then waits out the full duration.
 * FindPanelOrWidget resolves the target from the inspector fields or from this object's
 * components.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// 打开时淡入，关闭时淡出，所附属的 panel 必须是已经打开过的
/// </summary>
public class UIPanelFadeAniAction : UIAniAction
{

    public UIPanel panel;
    public UIWidget widget;

    /// <summary>
    /// 是否反转，打开是淡入，关闭是淡出 ， 为真时， 打开是淡出，关闭是淡入
    /// </summary>
    public bool isRevert = false;

    public static UIPanelFadeAniAction Add(GameObject holder, bool isRevert)
    {
        UIPanelFadeAniAction comp = holder.AddComponent<UIPanelFadeAniAction>();
        comp.isRevert = isRevert;
        // finishTime is both the tween length and the wait at the end of ExecuteImpl.
        comp.finishTime = 0.31f;

        return comp;
    }

    public override void OnPanelStart()
    {
        FindPanelOrWidget();

        // With isRevert false the alpha goes from 0 to 1, and with true it goes from 1 to 0.
        int startAlpha = isRevert ? 1 : 0;
        if (panel != null)
        {
            panel.alpha = startAlpha;
        }
        else if (widget != null)
        {
            widget.alpha = startAlpha;
        }
    }

    public override IEnumerator ExecuteImpl()
    {
        FindPanelOrWidget();

        int startAlpha = isRevert ? 1 : 0;
        int finalAlpha = isRevert ? 0 : 1;

        if (panel != null)
        {
            panel.alpha = startAlpha;
            HOTween.To(panel, finishTime, new TweenParms().Prop("alpha", finalAlpha)).Play();
        }
        else if (widget != null)
        {
            // 一般是 MaskCollider, 如果不加上，它会一直阻档后面的面板
            widget.alpha = startAlpha;
            HOTween.To(widget, finishTime, new TweenParms().Prop("alpha", finalAlpha)).Play();
        }

        // 防止在次之前关闭面板
        yield return new WaitForSeconds(finishTime);
    }

    private void FindPanelOrWidget()
    {
        // The lookup runs only when both fields are unset, and a panel is preferred over a widget.
        if (panel == null && widget == null)
        {
            panel = GetComponent<UIPanel>();
            if (panel == null)
            {
                widget = GetComponent<UIWidget>();
            }

            if (panel == null && widget == null)
            {
                // A widget is added as a fallback, so there is always something to fade.
                widget = gameObject.AddComponent<UIWidget>();
            }
        }
    }
}
