/*
 * Holds one list entry's data, scroll view and position index, and attaches a behaviour created
 * from the given game object. Init is virtual and is called from the constructor, so a subclass
 * override runs before the subclass constructor body.
 */
using UnityEngine;
using System;
 
namespace Base
{
	public class ActivityModel
	{
		public System.Object Data;

		public LSharpBehavior behavior_;
		
		public UIScrollView mScrollView;

		
		//序号，由左到右(0<->n),由上到下（0<->n）
		public int Index;
		
		//控件名
		protected string name;

		public ActivityModel (GameObject go, System.Object data, int id, UIScrollView scrollView, Transform grid, int index)
		{
			Init(go,data,id,scrollView,grid,index);
		}

		public virtual void Init(GameObject go, System.Object data, int id, UIScrollView scrollView, Transform grid, int index)
		{
			Index =index;
			Data = data;
			mScrollView = scrollView;
			// Only the first Init creates the behaviour; later calls reuse it.
			if (behavior_ == null) {
				behavior_ = BaseBehavior.Create (go, this);
			}
		}

		public long GetCurrentTime()
		{
			// Returns 0 while no game manager exists.
			if (GameManager.GetInstance () == null) {
				return 0;
			}
			return GameManager.GetInstance ().GetCurrentTime ();
		}

		public virtual void Start()
		{
			BJDebug.Log("ActivityModel_Start:");
		}
	}
}
