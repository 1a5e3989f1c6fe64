/*
 * Like WidgetRenderQueueModifier, this follows a widget's draw-call queue plus an offset, but it
 * shifts child materials instead of overwriting them, and only while initRQ is true. By default a
 * single delta, taken from the first renderer, moves all materials together so their relative
 * order is kept. With the divide flag, each material is set to the target exactly.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// Modifier,for widget renderqueue modifing
/// </summary>
public class WidgetRenderQueueModifierChange : MonoBehaviour
{
    public bool initRQ = true;

    public int renderqueue;
    /// <summary>
    /// add offset
    /// </summary>
    public int offsetPanelDepth;

    protected Renderer[] allRenders;

    //relative to widget 
    public UIWidget widget;
    private bool mIsDivide = false;

    public static WidgetRenderQueueModifierChange AddIfNull(GameObject go, UIWidget widget, int offset = 0, bool isDivide = false)
    {
        WidgetRenderQueueModifierChange ret = null;
        // Returns null when either argument is null; an existing component is reused and its
        // settings overwritten.
        if (go != null && widget != null)
        {
            ret = go.GetComponent<WidgetRenderQueueModifierChange>();
            if (ret == null)
            {
                ret = go.AddComponent<WidgetRenderQueueModifierChange>();
            }
            ret.widget = widget;
            ret.offsetPanelDepth = offset;
            ret.mIsDivide = isDivide;
        }
        return ret;
    }


    protected void SetRenderQueue(int renderqueue)
    {
        if (initRQ)
        {
            int delta = 0;
            int i = 0;
            bool isDivide = true;
            allRenders = transform.GetComponentsInChildren<Renderer>();

            if (allRenders.Length > 0)
            {
                this.renderqueue = renderqueue;
            }

            foreach (Renderer r in allRenders)
            {
                if (isDivide == true)
                {
                    // Example: with a target of 3010 and renderers at 3000 and 3003, without
                    // divide the delta of 10 gives 3010 and 3013; with divide, both end at 3010.
                    delta = renderqueue - r.material.renderQueue;
                    if (!mIsDivide)
                    {
                        isDivide = false;
                    }
                }
                r.material.renderQueue += delta;
                i++;
            }
        }
    }

    public void RefRenderQueue()
    {
        StartCoroutine("UpdateRenderQueue");
    }

    IEnumerator UpdateRenderQueue()
    {
        yield return new WaitForSeconds(1.0f);
        // Clearing the cache makes the next FixedUpdate recompute the delta and reapply it.
        renderqueue = 0;
    }

    void FixedUpdate()
    {
        if (widget != null)
        {
            if (widget.drawCall != null)
            {
                int renderqueue = widget.drawCall.renderQueue + offsetPanelDepth;

                if (renderqueue != this.renderqueue)
                {
                    SetRenderQueue(renderqueue);
                }
            }
        }
    }
}
