/*
 * Sets the render queue of each child renderer's material, either to a fixed value or to the first
 * draw call of a UIPanel plus an offset. The static helpers attach the component from code. When
 * initRQ is false, Start waits one frame and then follows the panel, once or every frame if
 * updateSync is set.
 */
using UnityEngine;
using System.Collections;

public class RenderQueueModifier : MonoBehaviour
{	
	public bool  initRQ = false;
	public int renderqueue;
	public int offsetPanelDepth = 0;
	
	protected Renderer[] allRenders;
	public UIPanel panel;
	public bool updateSync;
	
	public static RenderQueueModifier AddIfNull(GameObject go,int renderqueue) 
	{
		RenderQueueModifier mod = go.GetComponent<RenderQueueModifier>();
		if(mod == null) {
			mod = go.AddComponent<RenderQueueModifier>();
		}
		mod.SetRenderQueue(renderqueue);
		
		return mod;
	}
	
	/// <summary>
	/// Returns null if the object already has a modifier, and in that case the panel is not
	/// assigned.
	/// </summary>
	public static RenderQueueModifier AddIfNullByPanel(GameObject go,UIPanel panel) 
	{
		RenderQueueModifier mod = null;
		if(go.GetComponent<RenderQueueModifier>() == null) {
			mod = go.AddComponent<RenderQueueModifier>();
			mod.panel = panel;
		}
		
		return mod;
	}
	
	protected void SetRenderQueue(int renderqueue)
	{
		this.renderqueue = renderqueue;
		allRenders = transform.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in allRenders){
			r.material.renderQueue = renderqueue;
		}
	}
	
	/// <summary>
	/// Adds the amount to each material's current queue instead of replacing it.
	/// </summary>
	protected void ChangeRenderQueue(int renderqueue)
	{
		allRenders = transform.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in allRenders){
			r.material.renderQueue += renderqueue;
		}
	}
	
	void Start () {			
		if (initRQ)
		{
			SetRenderQueue(renderqueue);
		}
		else
		{
			StartCoroutine(NextFrame());
		}
	}
	
	IEnumerator NextFrame()
	{
		yield return null;
		var curRq = 0;
		// With no panel, the coroutine changes nothing. Otherwise it waits frame by frame until
		// the panel has a draw call.
		if(panel != null) while(true){	
			if(panel.drawCalls.Count > 0)
			{
				// For a queue of 3000 and an offset of 2, this gives 3002, which is applied only
				// when it differs from the last value.
				var rq = panel.drawCalls[0].renderQueue + offsetPanelDepth;
				if(rq != curRq)
				{
					SetRenderQueue(rq);
					curRq = rq;
					renderqueue = curRq;
				}
				if(!updateSync)
					break;
			}
			yield return null;
		}
		yield return null;
	}
}
