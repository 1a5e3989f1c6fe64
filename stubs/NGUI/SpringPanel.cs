// Stand-in for NGUI (SpringPanel): springs a panel to a target position in the player loop, moving its clip offset with it.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIPanel mPanel;

	void Start()
	{
		mPanel = GetComponent<UIPanel>();
	}

	void Update()
	{
		Transform trans = transform;
		Vector3 before = trans.localPosition;
		// Reads the scaled Time.deltaTime, whereas NGUI's SpringPanel reads RealTime.deltaTime, so
		// there the spring still moves while the time scale is zero.
		Vector3 after = SpringLerp(before, target, strength, Time.deltaTime);
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
			if (onFinished != null) onFinished();
		}
		trans.localPosition = after;
		Vector3 offset = after - before;
		if (mPanel != null)
		{
			Vector2 cr = mPanel.clipOffset;
			cr.x -= offset.x;
			cr.y -= offset.y;
			mPanel.clipOffset = cr;
		}
	}

	static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float step = 0.001f * strength;
		for (int i = 0; i < ms; ++i) from = Vector3.Lerp(from, to, step);
		return from;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
