/*
 * Runs the players one after another, and each step's coroutine finishes before the next one
 * starts.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 有顺序的动画执行体
/// 因为有事件， 所以必须依次执行， 不能简单的对高度
/// </summary>
public class UISequenceAniAction : UIAniAction
{
    public UIAniAction[] players = new UIAniAction[]{};

    public override void OnPanelStart()
    {
        // Only the first step gets OnPanelStart, so the array needs at least one entry.
        players[0].OnPanelStart();
    }

    public override IEnumerator ExecuteImpl()
    {
        foreach (UIAniAction player in players)
        {
            yield return base.StartCoroutine(player.Execute());
        }
    }
}
