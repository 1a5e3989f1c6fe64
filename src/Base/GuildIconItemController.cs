/*
 * Wraps one cloned guild icon item: Create copies the template under a parent, activates it,
 * fetches the controller bound to the copy, stores the icon id and only then calls Init. Init
 * refreshes the KnapsackIconView on the "guild_item_logo_icon" child with that id. The click
 * callback and the starting toggle state both act on the item's own GameObject.
 */
using UnityEngine;

namespace Base
{
	public class GuildIconItemController
	{
		protected LSharpBehavior mBehavior;

		protected GameObject[] mArrGoCheckFlag;

		protected GameObject mIconParent;
		
		protected int mIconId;

		protected KnapsackIconView mIconView;
		
		protected UILabel mNumLabel;
		
		protected GameObject selectObj;
		
		public GuildIconItemController (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			
			mIconParent = mBehavior.GetCtrl("guild_item_logo_icon");
		}
		
		public static GuildIconItemController Create(GameObject parent, GameObject preItem, int iconId)
		{
			GameObject obj = NGUITools.AddChild(parent, preItem);
			obj.SetActive(true);
			
			GuildIconItemController controller = 
				BaseBehavior.GetControllerObj<GuildIconItemController>(obj);
			
			// Set before Init, because Init passes this id to the icon view's Refresh.
			controller.mIconId = iconId;
			
			controller.Init();
			
			return controller;
		}

		public void SetClickCallBack(UIEventListener.VoidDelegate clickFunc)
		{
			// Assigning onClick replaces any handler set earlier instead of adding another one.
			UIEventListener.Get(mBehavior.gameObject).onClick = clickFunc;
		}
		
		public int iconId
		{
			get{return mIconId;}
		}
		
		public void SetStartSelectToggle()
		{
			// This sets the toggle's starting state, not its current value.
			mBehavior.gameObject.GetComponent<UIToggle>().startsActive = true;
		}

		protected void Init()
		{
			KnapsackIconView view = mIconParent.GetComponent<KnapsackIconView>();
			
			if (null == mIconView)
			{
				view.Refresh(mIconId, false);
			}
		}


		public void SetCheck(bool bIsCheck)
		{
		}

		public void SetNum(string text)
		{
		}
	}
}
