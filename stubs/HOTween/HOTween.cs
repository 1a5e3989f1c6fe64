// Stand-in for HOTween (Holoville.HOTween.HOTween): creates tweens and drives them from a hidden object in the player loop.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		public static EaseType defEaseType = EaseType.EaseOutQuad;
		public static LoopType defLoopType = LoopType.Restart;
		public static UpdateType defUpdateType = UpdateType.Update;

		static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
		static GameObject tweenGOInstance;
		static bool isPermanent;

		public static void Init(bool p_permanentInstance)
		{
			isPermanent = p_permanentInstance;
			NewTweenInstance();
		}

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
		{
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
		}

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			if (p_target == null) return null;
			Tweener tw = new Tweener(p_target, p_duration, p_parms, false);
			AddTween(tw);
			return tw;
		}

		public static Tweener From(object p_target, float p_duration, TweenParms p_parms)
		{
			if (p_target == null) return null;
			Tweener tw = new Tweener(p_target, p_duration, p_parms, true);
			AddTween(tw);
			return tw;
		}

		public static int Kill()
		{
			int count = tweens.Count;
			foreach (ABSTweenComponent tw in tweens.ToArray()) tw.isKilled = true;
			tweens.Clear();
			return count;
		}

		public static int Kill(object p_target)
		{
			int count = 0;
			foreach (ABSTweenComponent tw in tweens.ToArray())
			{
				Tweener t = tw as Tweener;
				if (t == null || t.target != p_target) continue;
				t.Kill();
				count++;
			}
			return count;
		}

		static void AddTween(ABSTweenComponent tw)
		{
			NewTweenInstance();
			tweens.Add(tw);
		}

		internal static void AddSequence(Sequence s) { AddTween(s); }

		internal static void Remove(ABSTweenComponent tw) { tweens.Remove(tw); }

		static void NewTweenInstance()
		{
			if (tweenGOInstance != null) return;
			tweenGOInstance = new GameObject("HOTween");
			tweenGOInstance.AddComponent<HOTweenComponent>();
			if (isPermanent) Object.DontDestroyOnLoad(tweenGOInstance);
		}

		internal static void DoUpdate(float deltaTime, float unscaledDeltaTime)
		{
			foreach (ABSTweenComponent tw in tweens.ToArray())
			{
				if (tw.isKilled || tw.inSequence) continue;
				bool done = tw.Update(tw.updateType == UpdateType.TimeScaleIndependentUpdate ? unscaledDeltaTime : deltaTime);
				if (done) tweens.Remove(tw);
			}
		}
	}
}
