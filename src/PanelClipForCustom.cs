/*
 * Every fixed step, writes the panel's clip rectangle into the materials of all child renderers as
 * _PanelSizeX, _PanelSizeY and _PanelOffsetAndSharpness. Custom shaders can then clip to the
 * panel. Sizes and offsets are fractions of the virtual screen, which is the screen size scaled by
 * UIRoot's pixel adjustment.
 */
using UnityEngine;

public class PanelClipForCustom : MonoBehaviour {

	public UIPanel	clipPanel;
	public float yoffsetCustom = 0f;
	public float xoffsetCustom = 0f;
	public bool isOpen = false;
	
	private int mPanelSizeXProperty;
	private int mPanelSizeYProperty;
	private int mPanelOffsetAndSharpnessProperty;
	private float mVirtualScreenWidth;
	private float mVirtualScreenHeight;

	void FixedUpdate () {
		if(clipPanel == null) return;
		isOpen = false;

		
		mVirtualScreenWidth = UIRoot.GetPixelSizeAdjustment(gameObject) * Screen.width;
		mVirtualScreenHeight = UIRoot.GetPixelSizeAdjustment(gameObject) * Screen.height;
		mPanelSizeXProperty = Shader.PropertyToID("_PanelSizeX");
		mPanelSizeYProperty = Shader.PropertyToID("_PanelSizeY");
		mPanelOffsetAndSharpnessProperty = Shader.PropertyToID("_PanelOffsetAndSharpness");

		Vector2 panelSoftness = clipPanel.clipSoftness;
		// With no softness on an axis, the sharpness is 1000. Otherwise it is the region size over
		// the softness, so a width of 400 with softness 20 gives 20.
		Vector2 softness = new Vector2(1000f, 1000f);
		
		if(panelSoftness.x > 0f) {
			softness.x = clipPanel.baseClipRegion.z/panelSoftness.x;
		}
		if(panelSoftness.y > 0f) {
			softness.y = clipPanel.baseClipRegion.w/panelSoftness.y;
		}

		Vector4 panelOffsetAndSharpness;
		// The left edge as a fraction of the virtual width, plus the custom shift. For width 1000,
		// region x 100 and region width 400, this is (500+100−200)/1000 = 0.4.
		panelOffsetAndSharpness.x = xoffsetCustom + (mVirtualScreenWidth*0.5f + clipPanel.baseClipRegion.x - clipPanel.baseClipRegion.z * 0.5f)/mVirtualScreenWidth;
		panelOffsetAndSharpness.y = yoffsetCustom + (mVirtualScreenHeight*0.5f + clipPanel.baseClipRegion.y - clipPanel.baseClipRegion.w * 0.5f)/mVirtualScreenHeight;
		panelOffsetAndSharpness.z = softness.x;
		panelOffsetAndSharpness.w = softness.y;
		
		Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renderers)
		{
			// Reading r.material gives each renderer its own material instance, so these values
			// stay off shared materials.
			r.material.SetFloat(mPanelSizeXProperty, clipPanel.baseClipRegion.z/mVirtualScreenWidth);
			r.material.SetFloat(mPanelSizeYProperty, clipPanel.baseClipRegion.w/mVirtualScreenHeight);
			r.material.SetVector(mPanelOffsetAndSharpnessProperty, panelOffsetAndSharpness);
		}
	}
}
