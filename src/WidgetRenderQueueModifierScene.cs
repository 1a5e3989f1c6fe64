/*
 * Pins every child renderer's material to the fixed offsetRenderqueue, with no widget involved,
 * and reapplies whenever that field differs from the last applied value.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Modifier,for widget renderqueue modifing
/// </summary>
public class WidgetRenderQueueModifierScene : MonoBehaviour
{

    /// <summary>
    /// Starts at 0, so an offset of 0 is never applied; RefRenderQueue clears it after one second
    /// to force a reapply.
    /// </summary>
    private int renderqueue;
    /// <summary>
    /// add offset
    /// </summary>
    public int offsetRenderqueue;

    protected Renderer[] allRenders;

    protected void SetRenderQueue(int renderqueue)
    {
        allRenders = transform.GetComponentsInChildren<Renderer>();

        if (allRenders.Length > 0)
        {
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
        renderqueue = 0;
    }

    void FixedUpdate()
    {
        int renderqueue = offsetRenderqueue;
        if (renderqueue != this.renderqueue)
        {
            SetRenderQueue(renderqueue);
        }
    }
}
