// Stand-in for NGUI (UIWidget): holds colour, alpha, depth, size and pivot; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	/// <summary>
	/// NGUI has nine pivots, adding Top, Bottom, BottomLeft and BottomRight; only five exist here.
	/// </summary>
	public enum Pivot
	{
		TopLeft,
		TopRight,
		Left,
		Center,
		Right,
	}

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;

	public virtual Color color { get { return mColor; } set { mColor = value; } }
	public virtual float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
	public virtual Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = value < 2 ? 2 : value; } }
	public virtual int height { get { return mHeight; } set { mHeight = value < 2 ? 2 : value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	internal Vector2 pivotOffset { get { return GetPivotOffset(mPivot); } }

	internal static Vector2 GetPivotOffset(Pivot pv)
	{
		switch (pv)
		{
			case Pivot.TopLeft: return new Vector2(0f, 1f);
			case Pivot.TopRight: return new Vector2(1f, 1f);
			case Pivot.Left: return new Vector2(0f, 0.5f);
			case Pivot.Right: return new Vector2(1f, 0.5f);
			default: return new Vector2(0.5f, 0.5f);
		}
	}

	internal Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth;
			float y0 = -po.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	public UIDrawCall drawCall
	{
		get
		{
			UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
			return panel != null ? panel.drawCalls[0] : null;
		}
	}

	public Vector3 worldCenter
	{
		get
		{
			Vector3[] c = localCorners;
			return transform.TransformPoint((c[0] + c[2]) * 0.5f);
		}
	}

	/// <summary>
	/// Both do nothing here, whereas in NGUI they mark the widget for a redraw and snap it to whole
	/// pixels.
	/// </summary>
	public virtual void MarkAsChanged() { }

	public virtual void MakePixelPerfect() { }
}
