/*
 * Keeps the materials of every renderer under this object at a render queue tied to an NGUI
 * widget's draw call plus an offset, so these renderers sort relative to that widget. FixedUpdate
 * recomputes the target each step and reapplies it only when it differs from the last applied
 * value.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Modifier,for widget renderqueue modifing
/// </summary>
public class WidgetRenderQueueModifier : MonoBehaviour
{
    public bool initRQ = false;

    public int renderqueue;
    /// <summary>
    /// add offset
    /// </summary>
    public int offsetPanelDepth;

    protected Renderer[] allRenders;

    //relative to widget 
    public UIWidget widget;

    public static WidgetRenderQueueModifier AddIfNull(GameObject go, UIWidget widget, int offset)
    {
        WidgetRenderQueueModifier ret = go.GetComponent<WidgetRenderQueueModifier>();
        if (ret == null)
        {
            ret = go.AddComponent<WidgetRenderQueueModifier>();
        }
        ret.widget = widget;
        ret.offsetPanelDepth = offset;
        return ret;
    }

    protected void SetRenderQueue(int renderqueue)
    {
        allRenders = transform.GetComponentsInChildren<Renderer>();

        if (allRenders.Length > 0)
        {
            // The cached value updates only when renderers exist, so with none the children are
            // re-scanned every fixed step. Example: a draw call queue of 3000 with offset 2 gives
            // 3002.
            this.renderqueue = renderqueue;
        }

        foreach (Renderer r in allRenders)
        {
            r.material.renderQueue = renderqueue;
        }
    }

    public void RefRenderQueue()
    {
        StartCoroutine("UpdateRenderQueue");
    }

    IEnumerator UpdateRenderQueue()
    {
        yield return new WaitForSeconds(1.0f);
        // Resetting the cache one second later forces the next FixedUpdate to reapply the queue to
        // the current children, unless the target is 0.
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
