// Stand-in for NGUI (NGUIMath): widget bounds from the widgets' sizes and pivots.
using UnityEngine;

public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive, bool considerChildren)
	{
		if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
		UIWidget[] widgets = considerChildren ? content.GetComponentsInChildren<UIWidget>(considerInactive) : content.GetComponents<UIWidget>();
		bool isSet = false;
		Vector3 vMin = Vector3.zero;
		Vector3 vMax = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			if (!considerInactive && !w.enabled) continue;
			foreach (Vector3 corner in w.localCorners)
			{
				Vector3 v = relativeTo.InverseTransformPoint(w.transform.TransformPoint(corner));
				if (!isSet) { vMin = v; vMax = v; isSet = true; }
				else { vMin = Vector3.Min(vMin, v); vMax = Vector3.Max(vMax, v); }
			}
		}
		if (!isSet) return new Bounds(Vector3.zero, Vector3.zero);
		Bounds b = new Bounds(vMin, Vector3.zero);
		b.Encapsulate(vMax);
		return b;
	}
}
