// Stand-in for HOTween (Holoville.HOTween.Core.ABSTweenComponent): what tweens and sequences share: play, pause, kill, loops and callbacks.
namespace Holoville.HOTween.Core
{
	public abstract class ABSTweenComponent
	{
		internal float duration;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal UpdateType updateType = UpdateType.Update;
		internal TweenDelegate.TweenCallback onStart;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] onCompleteParms;
		internal bool isPaused;
		internal bool isKilled;
		internal bool isComplete;
		internal bool inSequence;

		bool mStarted;
		float mElapsed;
		int mCompletedLoops;

		public void Play()
		{
			if (isKilled) return;
			isPaused = false;
		}

		public void Kill()
		{
			isKilled = true;
			HOTween.Remove(this);
		}

		internal float fullDuration { get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; } }

		internal bool Update(float deltaTime)
		{
			if (isKilled || isComplete) return true;
			if (isPaused) return false;
			mElapsed += deltaTime;
			return Step();
		}

		internal void GotoTime(float time)
		{
			mElapsed = time;
			Step();
		}

		/// <summary>
		/// In this stub Restart is internal and resets only the clock, the loop count and the
		/// complete flag. HOTween's public Restart also rewinds the values and plays the tween
		/// again.
		/// </summary>
		internal void Restart()
		{
			mElapsed = 0f;
			mCompletedLoops = 0;
			isComplete = false;
		}

		bool Step()
		{
			float t = mElapsed - delay;
			if (t < 0f) return false;
			if (!mStarted)
			{
				mStarted = true;
				Startup();
				if (onStart != null) onStart();
			}
			float d = duration;
			bool finished = false;
			float local;
			int loop;
			if (d <= 0f)
			{
				loop = 0;
				local = 0f;
				finished = true;
			}
			else
			{
				loop = (int)(t / d);
				local = t - loop * d;
				if (loops >= 0 && loop >= loops)
				{
					finished = true;
					loop = loops - 1;
					local = d;
				}
			}
			if (loop != mCompletedLoops)
			{
				mCompletedLoops = loop;
				OnLoop();
			}
			bool backwards = loopType == LoopType.Yoyo && (loop % 2) == 1;
			ApplyTime(backwards ? d - local : local);
			if (finished)
			{
				isComplete = true;
				if (onComplete != null) onComplete();
				if (onCompleteWParms != null) onCompleteWParms(new TweenEvent(this, onCompleteParms));
			}
			return finished;
		}

		internal virtual void OnLoop() { }

		internal abstract void Startup();

		internal abstract void ApplyTime(float time);
	}
}
