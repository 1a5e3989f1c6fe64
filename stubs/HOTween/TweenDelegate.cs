// Stand-in for HOTween (Holoville.HOTween.Core.TweenDelegate, TweenEvent): the callback types of tweens and the data passed to them.
namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();

		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}

	public class TweenEvent
	{
		readonly ABSTweenComponent mTween;
		readonly object[] mParms;

		internal TweenEvent(ABSTweenComponent p_tween, object[] p_parms)
		{
			mTween = p_tween;
			mParms = p_parms;
		}
	}
}
