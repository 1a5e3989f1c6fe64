// Stand-in for HOTween (Holoville.HOTween.Sequence): plays appended tweens one after another; starts when played.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class Sequence : ABSTweenComponent
	{
		readonly List<ABSTweenComponent> mItems = new List<ABSTweenComponent>();
		readonly List<float> mStartTimes = new List<float>();

		public Sequence() : this(null) { }

		public Sequence(SequenceParms p_parms)
		{
			if (p_parms != null) onComplete = p_parms.onComplete;
			isPaused = true;
			HOTween.AddSequence(this);
		}

		public float Append(ABSTweenComponent p_twMember)
		{
			HOTween.Remove(p_twMember);
			p_twMember.inSequence = true;
			mStartTimes.Add(duration);
			mItems.Add(p_twMember);
			p_twMember.isPaused = false;
			duration += p_twMember.fullDuration;
			return duration;
		}

		internal override void Startup() { }

		internal override void OnLoop()
		{
			foreach (ABSTweenComponent item in mItems) item.Restart();
		}

		internal override void ApplyTime(float time)
		{
			for (int i = 0; i < mItems.Count; ++i)
			{
				ABSTweenComponent item = mItems[i];
				float local = time - mStartTimes[i];
				if (local < 0f || item.isComplete || item.isKilled) continue;
				item.GotoTime(local);
			}
		}
	}
}
