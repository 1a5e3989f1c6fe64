/*
 * Shows a panel listing the items of one RewardInfo. Create loads the prefab, gets its controller
 * and passes the reward to Init. An empty item list shows only the none text; otherwise each item
 * is cloned from a template under the parent and the grid is enabled to lay them out. Both the
 * background and the exit button close the panel by ending the root component.
 */
using System;
using UnityEngine;
namespace Base
{
	public class TimeLimitAddedController
	{
		public LSharpBehavior mBehavior;
		private UIComponent mRoot;

		private const string GUI_PATH = "TimeLimitAddedPanel";
		private GameObject mKnapsackItem;
		private GameObject mKnapsackItemParent;
		private UILabel mNoneTxt;
		private UILabel mTitle;
		private UILabel mTip;
		public TimeLimitAddedController(LSharpBehavior  behavior)
		{
			mBehavior = behavior;
			mRoot = behavior.GetComponent<UIComponent>();
			InitStart ();
		}

		private void InitStart()
		{
			mKnapsackItem = mBehavior.GetCtrl("AddedKnapsackItem");
			mKnapsackItemParent = mBehavior.GetCtrl("Added_Parent");
			mNoneTxt = mBehavior.GetLabel("none_tip");
			mTitle = mBehavior.GetLabel("Added_title_label");
			mTip = mBehavior.GetLabel("Tip_Label");
			mTitle.text = LanguageManager.GetInstance().GetText("time_limit_addition_reward");
			mTip.text = LanguageManager.GetInstance().GetText("time_limit_bottom_tip");
			mNoneTxt.text =LanguageManager.GetInstance().GetText("world_rank_none");
			// The none text stays hidden until Init finds no items.
			mNoneTxt.gameObject.SetActive(false);
			UIEventListener.Get (mBehavior.GetCtrl ("exit_bg")).onClick = this.OnClose;
			UIEventListener.Get (mBehavior.GetCtrl ("exit_btn")).onClick = this.OnClose;
		}
		private void OnClose(GameObject go)
		{
			mRoot.End ();
		}

		public static TimeLimitAddedController Create(RewardInfo reward)
		{
			GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			TimeLimitAddedController h = BaseBehavior.GetControllerObj<TimeLimitAddedController>(panelObj);
			h.Init(reward);
			return h;
		}
		public void Init(RewardInfo reward)
		{
			if(reward.GetItems().Count <= 0)
			{
				mNoneTxt.gameObject.SetActive(true);
			}else
			{
				InitKnaps(reward);
			}
		}
		public void InitKnaps(RewardInfo reward)
		{
			for(int i = 0; i < reward.GetItems().Count; i ++)
			{
				KnapsackItem item = reward.GetItems()[i];
				GameObject knapsackItemObj = KnapsackItemController.Create(mKnapsackItem, mKnapsackItemParent, item,false,false);
			}
			// The grid is enabled after all items are added, so it arranges the full set.
			mKnapsackItemParent.GetComponent<UIGrid>().enabled = true;
		}
	}
}
