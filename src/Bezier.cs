/*
 * Cubic Bézier curve over four control points.
 */
using UnityEngine;

public class Bezier
{
	private Vector3 p0;
	private Vector3 p1;
	private Vector3 p2;
	private Vector3 p3;

	public Bezier(Vector3 start, Vector3 ctrlOne, Vector3 ctrlTwo, Vector3 end)
	{
		p0 = start;
		p1 = ctrlOne;
		p2 = ctrlTwo;
		p3 = end;
	}

	public Vector3 GetPointAtTime(float t, bool clamp)
	{
		if (clamp)
		{
			t = Mathf.Clamp01(t);
		}
		float u = 1f - t;
		// At t = 0.5 the weights are 1/8, 3/8, 3/8, 1/8; unclamped t beyond 0..1 extrapolates.
		return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
	}
}
