/*
 * Combines several UIAniAction children into one action. It starts every child at once and
 * finishes either after its own finishTime or once all children report finished. OnPanelStart is
 * forwarded to each child.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICombineAniAction : UIAniAction
{
    public UIAniAction[] players = new UIAniAction[0];
    public bool isUseTimeToFinish = true;

    public override void OnPanelStart()
    {
        foreach (var player in players)
        {
            player.OnPanelStart();
        }
    }

    public override IEnumerator ExecuteImpl()
    {
        foreach (var player in players)
        {
            // Children are started, not awaited, so they run in parallel.
            StartCoroutine(player.Execute());
        }

        // With this flag set, finishTime, not the children's state, decides when the combined
        // action ends.
        if (isUseTimeToFinish)
        {
            yield return new WaitForSeconds(this.finishTime);
        }
        else
        {
            while (true)
            {
                // Checks every 0.1 seconds; with no players the first check already counts as
                // finished.
                yield return new WaitForSeconds(0.1f);
                var isFinish = true;
                foreach (var p in players)
                {
                    if (!p.IsFinish())
                    {
                        isFinish = false;
                        break;
                    }
                }
                if (isFinish)
                {
                    break;
                }
            }
        }
    }
}
