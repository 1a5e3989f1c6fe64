// Stand-in for NGUI (TweenTransform): tweens its object from one transform's place, rotation and scale to another's.
using UnityEngine;

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null) return;
		Transform trans = transform;
		if (from == null)
		{
			from = new GameObject(name + " From").transform;
			from.position = trans.position;
			from.rotation = trans.rotation;
			from.localScale = trans.localScale;
		}
		trans.position = from.position * (1f - factor) + to.position * factor;
		trans.localScale = from.localScale * (1f - factor) + to.localScale * factor;
		trans.rotation = Quaternion.Slerp(from.rotation, to.rotation, factor);
	}
}
