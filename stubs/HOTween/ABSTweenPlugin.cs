// Stand-in for HOTween (Holoville.HOTween.Plugins.Core.ABSTweenPlugin): moves one named field or property of a tween's target.
using System;
using System.Reflection;

namespace Holoville.HOTween.Plugins.Core
{
	public abstract class ABSTweenPlugin
	{
		protected object target;
		protected object endVal;
		protected bool isRelative;
		PropertyInfo mProperty;
		FieldInfo mField;

		internal string propName;

		protected ABSTweenPlugin(object p_endVal, bool p_isRelative)
		{
			endVal = p_endVal;
			isRelative = p_isRelative;
		}

		internal void Bind(object p_target, PropertyInfo property, FieldInfo field)
		{
			target = p_target;
			mProperty = property;
			mField = field;
		}

		protected object GetValue()
		{
			return mProperty != null ? mProperty.GetValue(target, null) : mField.GetValue(target);
		}

		protected void SetValue(object value)
		{
			if (mProperty != null) mProperty.SetValue(target, value, null);
			else mField.SetValue(target, value);
		}

		internal abstract void Startup(bool isFrom);

		internal abstract float GetSpeedBasedDuration(float speed);

		internal abstract void DoUpdate(float factor);

		internal static ABSTweenPlugin Create(Type valueType, object endVal, bool isRelative)
		{
			// Only float, int, Vector2, Vector3, Color and Quaternion get a plug in this stub.
			// HOTween also ships plugs for other types, such as Vector4, Rect and string.
			if (valueType == typeof(float)) return new Holoville.HOTween.Plugins.PlugFloat(endVal, isRelative);
			if (valueType == typeof(int)) return new Holoville.HOTween.Plugins.PlugInt(endVal, isRelative);
			if (valueType == typeof(UnityEngine.Vector2)) return new Holoville.HOTween.Plugins.PlugVector2(endVal, isRelative);
			if (valueType == typeof(UnityEngine.Vector3)) return new Holoville.HOTween.Plugins.PlugVector3(endVal, isRelative);
			if (valueType == typeof(UnityEngine.Color)) return new Holoville.HOTween.Plugins.PlugColor(endVal, isRelative);
			if (valueType == typeof(UnityEngine.Quaternion)) return new Holoville.HOTween.Plugins.PlugQuaternion(endVal, isRelative);
			return null;
		}
	}
}
