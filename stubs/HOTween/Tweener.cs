// Stand-in for HOTween (Holoville.HOTween.Tweener): moves the named fields or properties of its target to their end values.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	public class Tweener : ABSTweenComponent
	{
		readonly object mTarget;
		readonly bool mIsFrom;
		readonly bool mSpeedBased;
		readonly EaseType mEaseType;
		readonly List<ABSTweenPlugin> mPlugins = new List<ABSTweenPlugin>();

		internal object target { get { return mTarget; } }

		internal Tweener(object p_target, float p_duration, TweenParms p_parms, bool p_isFrom)
		{
			mTarget = p_target;
			mIsFrom = p_isFrom;
			duration = p_duration;
			delay = p_parms.delay;
			loops = p_parms.loops;
			loopType = p_parms.loopType;
			updateType = p_parms.updateType;
			onStart = p_parms.onStart;
			onComplete = p_parms.onComplete;
			onCompleteWParms = p_parms.onCompleteWParms;
			onCompleteParms = p_parms.onCompleteParms;
			mSpeedBased = p_parms.speedBased;
			mEaseType = p_parms.easeType;
			Type type = p_target.GetType();
			foreach (TweenParms.PropData data in p_parms.props)
			{
				PropertyInfo property = type.GetProperty(data.propName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				FieldInfo field = property == null ? type.GetField(data.propName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) : null;
				if (property == null && field == null) throw new ArgumentException("HOTween: " + type.Name + " has no property or field named " + data.propName);
				// A plugin object given to Prop is passed on here as a plain end value, so its
				// cast fails in the plug's Startup. HOTween uses such an object as the plug
				// itself.
				ABSTweenPlugin plug = ABSTweenPlugin.Create(property != null ? property.PropertyType : field.FieldType, data.endValOrPlugin, data.isRelative);
				if (plug == null) throw new ArgumentException("HOTween: the type of " + type.Name + "." + data.propName + " can't be tweened");
				plug.propName = data.propName;
				plug.Bind(p_target, property, field);
				mPlugins.Add(plug);
			}
			if (mIsFrom) Startup();
		}

		bool mStartupDone;

		internal override void Startup()
		{
			if (mStartupDone) return;
			mStartupDone = true;
			foreach (ABSTweenPlugin plug in mPlugins) plug.Startup(mIsFrom);
			if (mSpeedBased)
			{
				float speed = duration;
				float d = 0f;
				foreach (ABSTweenPlugin plug in mPlugins)
				{
					float pd = speed > 0f ? plug.GetSpeedBasedDuration(speed) : 0f;
					if (pd > d) d = pd;
				}
				duration = d;
			}
		}

		internal override void ApplyTime(float time)
		{
			if (IsTargetDestroyed())
			{
				Kill();
				return;
			}
			float factor;
			if (duration <= 0f) factor = 1f;
			else
			{
				switch (mEaseType)
				{
					case EaseType.Linear: factor = Holoville.HOTween.Core.Easing.Linear.EaseNone(time, 0f, 1f, duration); break;
					case EaseType.EaseInOutQuad: factor = Holoville.HOTween.Core.Easing.Quad.EaseInOut(time, 0f, 1f, duration); break;
					default: factor = Holoville.HOTween.Core.Easing.Quad.EaseOut(time, 0f, 1f, duration); break;
				}
			}
			foreach (ABSTweenPlugin plug in mPlugins) plug.DoUpdate(factor);
		}

		bool IsTargetDestroyed()
		{
			UnityEngine.Object obj = mTarget as UnityEngine.Object;
			return !ReferenceEquals(obj, null) && obj == null;
		}
	}
}
