// Stand-in for HOTween (Holoville.HOTween.Plugins): the value plugs for float, int, Vector2, Vector3, Color and Quaternion fields.
using System;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	public class PlugFloat : ABSTweenPlugin
	{
		float mStart;
		float mEnd;

		public PlugFloat(object p_endVal, bool p_isRelative) : base(p_endVal, p_isRelative) { }

		internal override void Startup(bool isFrom)
		{
			float current = (float)GetValue();
			float given = Convert.ToSingle(endVal);
			if (isFrom) { mEnd = current; mStart = isRelative ? current + given : given; SetValue(mStart); }
			else { mStart = current; mEnd = isRelative ? current + given : given; }
		}

		internal override float GetSpeedBasedDuration(float speed) { return Mathf.Abs(mEnd - mStart) / speed; }

		internal override void DoUpdate(float factor) { SetValue(mStart + (mEnd - mStart) * factor); }
	}

	public class PlugInt : ABSTweenPlugin
	{
		float mStart;
		float mEnd;

		public PlugInt(object p_endVal, bool p_isRelative) : base(p_endVal, p_isRelative) { }

		internal override void Startup(bool isFrom)
		{
			float current = (int)GetValue();
			float given = Convert.ToSingle(endVal);
			if (isFrom) { mEnd = current; mStart = isRelative ? current + given : given; SetValue((int)Math.Round(mStart)); }
			else { mStart = current; mEnd = isRelative ? current + given : given; }
		}

		internal override float GetSpeedBasedDuration(float speed) { return Mathf.Abs(mEnd - mStart) / speed; }

		internal override void DoUpdate(float factor) { SetValue((int)Math.Round(mStart + (mEnd - mStart) * factor)); }
	}

	public class PlugVector2 : ABSTweenPlugin
	{
		Vector2 mStart;
		Vector2 mEnd;

		public PlugVector2(object p_endVal, bool p_isRelative) : base(p_endVal, p_isRelative) { }

		internal override void Startup(bool isFrom)
		{
			Vector2 current = (Vector2)GetValue();
			Vector2 given = endVal is Vector3 ? (Vector2)(Vector3)endVal : (Vector2)endVal;
			if (isFrom) { mEnd = current; mStart = isRelative ? current + given : given; SetValue(mStart); }
			else { mStart = current; mEnd = isRelative ? current + given : given; }
		}

		internal override float GetSpeedBasedDuration(float speed) { return (mEnd - mStart).magnitude / speed; }

		internal override void DoUpdate(float factor) { SetValue(mStart + (mEnd - mStart) * factor); }
	}

	public class PlugVector3 : ABSTweenPlugin
	{
		Vector3 mStart;
		Vector3 mEnd;

		public PlugVector3(object p_endVal, bool p_isRelative) : base(p_endVal, p_isRelative) { }

		internal override void Startup(bool isFrom)
		{
			Vector3 current = (Vector3)GetValue();
			Vector3 given = endVal is Vector2 ? (Vector3)(Vector2)endVal : (Vector3)endVal;
			if (isFrom) { mEnd = current; mStart = isRelative ? current + given : given; SetValue(mStart); }
			else { mStart = current; mEnd = isRelative ? current + given : given; }
		}

		internal override float GetSpeedBasedDuration(float speed) { return (mEnd - mStart).magnitude / speed; }

		internal override void DoUpdate(float factor) { SetValue(mStart + (mEnd - mStart) * factor); }
	}

	public class PlugColor : ABSTweenPlugin
	{
		Color mStart;
		Color mEnd;

		public PlugColor(object p_endVal, bool p_isRelative) : base(p_endVal, p_isRelative) { }

		internal override void Startup(bool isFrom)
		{
			Color current = (Color)GetValue();
			Color given = (Color)endVal;
			if (isFrom) { mEnd = current; mStart = isRelative ? current + given : given; SetValue(mStart); }
			else { mStart = current; mEnd = isRelative ? current + given : given; }
		}

		internal override float GetSpeedBasedDuration(float speed) { return Mathf.Abs(mEnd.a - mStart.a) / speed; }

		internal override void DoUpdate(float factor) { SetValue(Color.Lerp(mStart, mEnd, factor)); }
	}

	public class PlugQuaternion : ABSTweenPlugin
	{
		Vector3 mStart;
		Vector3 mEnd;

		public PlugQuaternion(object p_endVal, bool p_isRelative) : base(p_endVal, p_isRelative) { }

		internal override void Startup(bool isFrom)
		{
			Vector3 current = ((Quaternion)GetValue()).eulerAngles;
			Vector3 given = endVal is Quaternion ? ((Quaternion)endVal).eulerAngles : (Vector3)endVal;
			if (isFrom) { mEnd = current; mStart = isRelative ? current + given : given; SetValue(Quaternion.Euler(mStart)); }
			else { mStart = current; mEnd = isRelative ? current + given : given; }
		}

		internal override float GetSpeedBasedDuration(float speed) { return (mEnd - mStart).magnitude / speed; }

		internal override void DoUpdate(float factor) { SetValue(Quaternion.Euler(mStart + (mEnd - mStart) * factor)); }
	}
}
