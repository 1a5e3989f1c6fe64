/*
 * Renames, clears and destroys its own behavior object once it has opened the new-player activity
 * panel.
 */
using UnityEngine;
using Base;

namespace Base
{
	public class OpenActivityNewPlayer
	{
		private LSharpBehavior mBehavior;
		public OpenActivityNewPlayer(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mBehavior.gameObject.name = "OpenActivityNewPlayer";
			mBehavior.Clear ();
			ActivityBaseController.Create (ActivityType.newPlayer);
			GameObject.Destroy (mBehavior.gameObject);
		}
	}
}
