/*
 * A view that holds only its behaviour; its model and listener setup methods are empty.
 */
using UnityEngine;

namespace Base
{
	public class FashionMainView
	{
		private LSharpBehavior mBehavior;

		public FashionMainView(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
			ListenerEvent();
		}

		private void InitModel()
		{
		}

		private void ListenerEvent()
		{
		}
	}
}
