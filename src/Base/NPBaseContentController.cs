/*
 * Abstract base for panel content controllers that share a behaviour. Subclasses must set
 * mBehavior before HideObj or GetGameObject is called.
 */
using UnityEngine;

using SystemDelegate;

namespace Base
{
	public abstract class NPBaseContentController
	{
		//behavior
		protected LSharpBehavior mBehavior;
		
		protected NPBaseContentController()
		{

		}
		
		public virtual void HideObj()
		{
			mBehavior.gameObject.SetActive(false);
		}
		
		public virtual GameObject GetGameObject()
		{
			return mBehavior.gameObject;
		}
		
	}
}
