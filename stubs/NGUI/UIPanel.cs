// Stand-in for NGUI (UIPanel): holds depth, alpha and its clip region; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public delegate void OnClippingMoved(UIPanel panel);

	public OnClippingMoved onClipMove;
	public bool anchorOffset = false;
	public int startingRenderQueue = 3000;

	float mAlpha = 1f;
	int mDepth = 0;
	Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	Vector2 mClipOffset = Vector2.zero;
	Vector2 mClipSoftness = new Vector2(4f, 4f);

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset.x != value.x || mClipOffset.y != value.y)
			{
				mClipOffset = value;
				if (onClipMove != null) onClipMove(this);
			}
		}
	}

	public Vector4 finalClipRegion
	{
		get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
	}

	public float width { get { return GetViewSize().x; } }
	public float height { get { return GetViewSize().y; } }

	public Vector2 GetViewSize() { return new Vector2(mClipRange.z, mClipRange.w); }

	List<UIDrawCall> mDrawCalls;

	public List<UIDrawCall> drawCalls
	{
		get
		{
			if (mDrawCalls == null)
			{
				mDrawCalls = new List<UIDrawCall>();
				UIDrawCall dc = new UIDrawCall();
				dc.renderQueue = startingRenderQueue;
				mDrawCalls.Add(dc);
			}
			return mDrawCalls;
		}
	}

	/// <summary>
	/// Empty in this stub, as is Refresh; NGUI's versions make the panel rebuild its draw calls.
	/// </summary>
	public void SetDirty() { }

	public void Refresh() { }
}
