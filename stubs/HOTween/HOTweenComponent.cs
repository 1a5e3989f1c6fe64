// Stand-in for HOTween (Holoville.HOTween.Core.HOTweenComponent): the hidden object whose Update drives all tweens in the player loop.
using UnityEngine;

namespace Holoville.HOTween.Core
{
	public class HOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			HOTween.DoUpdate(Time.deltaTime, Time.unscaledDeltaTime);
		}
	}
}
