// Stand-in for HOTween (Holoville.HOTween.EaseType, LoopType, UpdateType): the kinds of easing, loop and update.
namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseOutQuad,
		EaseInOutQuad,
	}

	public enum LoopType
	{
		Restart,
		Yoyo,
	}

	public enum UpdateType
	{
		Update,
		TimeScaleIndependentUpdate,
	}
}
