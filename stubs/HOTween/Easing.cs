// Stand-in for HOTween (Holoville.HOTween.Core.Easing): the easing equations the ease types name.
namespace Holoville.HOTween.Core.Easing
{
	public static class Linear
	{
		public static float EaseNone(float time, float startValue, float changeValue, float duration)
		{
			return changeValue * time / duration + startValue;
		}
	}

	public static class Quad
	{
		public static float EaseOut(float time, float startValue, float changeValue, float duration)
		{
			return -changeValue * (time /= duration) * (time - 2) + startValue;
		}

		public static float EaseInOut(float time, float startValue, float changeValue, float duration)
		{
			if ((time /= duration * 0.5f) < 1) return changeValue * 0.5f * time * time + startValue;
			return -changeValue * 0.5f * ((--time) * (time - 2) - 1) + startValue;
		}
	}
}
