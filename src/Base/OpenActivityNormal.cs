/*
 * Renames, clears and destroys its own behavior object once it has opened the normal activity
 * panel.
 */
using UnityEngine;
using Base;

namespace Base
{
	public class OpenActivityNormal 
	{
		private LSharpBehavior mBehavior;
		public OpenActivityNormal(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mBehavior.gameObject.name = "OpenActivityNromal";
			mBehavior.Clear ();
			ActivityBaseController.Create (ActivityType.normal);
			GameObject.Destroy (mBehavior.gameObject);
		}
	}
}
