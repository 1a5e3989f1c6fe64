/*
 * Drives one task row of an activity panel. The constructor looks up the row's labels, buttons,
 * reward template and grid, and sets the button texts. Create clones a row prefab under a parent,
 * then Init stores the claim callback, the shared activity data and the task config, and Refresh
 * fills in the title, rewards and button. The visible button follows the activity data: claimable,
 * already claimed or not done. Clicking claim hands the config id to the callback, while clicking
 * the unfinished button opens the task's guide page and broadcasts a panel-close event.
 */
using System.Collections.Generic;

using UnityEngine;

using SystemDelegate;

namespace Base
{
	public class ActivityNPContentItem
	{
		/// <summary>
		/// Task types whose target is a stage number, shown as chapter-stage and without a progress
		/// counter.
		/// </summary>
		private const int FB_NOR_TYPE = 1;
		private const int FB_HARD_TYPE = 2;
		/// <summary>
		/// The numeric order of these values (canRec 0, undone 1, received 2) ends up in the row's
		/// object name.
		/// </summary>
		private enum NPRecBtnState
		{
			canRec,
			undone,
			received
		}
		//behavior
		private LSharpBehavior mBehavior;
		//config
		private ActivityNPTaskConfig mConfig;
		private ActivityNPData mData;
		//label
		private UILabel mTitleLabel1;	// activityContentItemTitleLabel1
		private UILabel mTitleLabel2;	// activityContentItemTitleLabel2
		private UILabel mTitleValueLabel;	// activityContentItemTitleLabelValue
		private UILabel mBtnCanRecLabel;	// activityContentItemBtnLabel
		private UILabel mBtnUnDoneLabel;	// activityContentItemBtnUnDoneLabel
		private UILabel mCurValueLabel;	// activityContentItemCurLabel
		//btn
		private GameObject mCanRecBtn;	// activityContentItemBtnAble
		private GameObject mUnDoneBtn;	// activityContentItemBtnUnDone
		private GameObject mDoneObj;	// activityContentItemBtnDone
		//item
		private GameObject mRewardItemPre;	// actComKnapsackItem
		private UIGrid mRewardGrid;	// activityContentItemGrid

		private IntDelegate btnActDel;

		public ActivityNPContentItem (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mTitleLabel1 = mBehavior.GetLabel("activityContentItemTitleLabel1");
			mTitleLabel2 = mBehavior.GetLabel("activityContentItemTitleLabel2");
			mTitleValueLabel = mBehavior.GetLabel("activityContentItemTitleLabelValue");
			mCurValueLabel = mBehavior.GetLabel("activityContentItemCurLabel");

			mBtnUnDoneLabel = mBehavior.GetLabel("activityContentItemBtnUnDoneLabel");
			mBtnCanRecLabel = mBehavior.GetLabel("activityContentItemBtnLabel");
			mCanRecBtn = mBehavior.GetCtrl("activityContentItemBtnAble");
			mUnDoneBtn = mBehavior.GetCtrl("activityContentItemBtnUnDone");
			mDoneObj = mBehavior.GetCtrl("activityContentItemBtnDone");

			mRewardItemPre = mBehavior.GetCtrl("actComKnapsackItem");
			// The template stays hidden so that only its clones in the grid are shown.
			mRewardItemPre.SetActive(false);
			mRewardGrid = mBehavior.GetGrid("activityContentItemGrid");

			mBtnCanRecLabel.text = LanguageManager.GetInstance().GetText("np_rec_btn_label");
			mBtnUnDoneLabel.text = LanguageManager.GetInstance().GetText("np_undone_btn_label");

			UIEventListener.Get(mCanRecBtn).onClick = OnClickRecBtn;
			UIEventListener.Get(mUnDoneBtn).onClick = OnClickUnDoneBtn;
		}

		public static ActivityNPContentItem Create(ActivityNPTaskConfig config, GameObject parent, GameObject itemPre, IntDelegate recDel)
		{
			GameObject itemObj = NGUITools.AddChild(parent,itemPre);

			ActivityNPContentItem item = BaseBehavior.GetControllerObj<ActivityNPContentItem>(itemObj);
			itemObj.SetActive(true);
			item.Init(config, recDel);
			return item;
		}
	
		private void Init(ActivityNPTaskConfig config, IntDelegate recDel)
		{
			btnActDel = recDel;
			mData = ActivityDataManager.instance.GetActNPData();
			mConfig = config;
			Refresh();
		}
		
		private void SetName(string str)
		{
			mBehavior.gameObject.name = str;
		}

		private void Refresh()
		{
			RefreshTitle();
			RefreshRewards();
			RefreshBtn();
			// Switching the object off and on again makes Unity run its disable and enable
			// handlers on it and its children.
			mBehavior.gameObject.SetActive(false);
			mBehavior.gameObject.SetActive(true);
		}

		protected void RefreshTitle()
		{
			mTitleLabel1.text = LanguageManager.GetInstance().GetText("np_task_" + mConfig.GetTaskId() + "_title_1");
			mTitleValueLabel.text = GetTargetValue(mConfig.GetTaskType(),mConfig.GetTargetValue());
			mTitleLabel2.text = LanguageManager.GetInstance().GetText("np_task_" + mConfig.GetTaskId() + "_title_2");
		}

		/// <summary>
		/// Stage targets are encoded as chapter times 100 plus stage. A normal target of 305 gives
		/// "3-5", and a hard target of 356 gives "3-6" because 50 is taken off the stage part.
		/// Other types show the plain number.
		/// </summary>
		private string GetTargetValue(int taskType, int target)
		{
			string targetStr;
			if(taskType == FB_NOR_TYPE || taskType == FB_HARD_TYPE)
			{
				if(taskType == FB_NOR_TYPE)
				{
					targetStr = target/100 + "-" + target%100;
				}else{
					targetStr = target/100 + "-" + (target%100-50);
				}
			}else{
				targetStr = target.ToString();
			}
			return targetStr;
		}

		private bool IsShowCurValue(int taskType)
		{
			if(taskType == FB_NOR_TYPE || taskType == FB_HARD_TYPE)
			{
				return false;
			}
			return true;
		}

		protected void RefreshRewards()
		{
			List<KnapsackItem> items = mConfig.GetRewardInfo().GetItems();
			// Clears the previous rewards first so that repeated refreshes don't pile up items.
			BJUtility.ClearChild(mRewardGrid.gameObject);
			for(int i = 0; i < items.Count; ++ i)
			{
				GameObject itemObj = KnapsackItemController.Create(mRewardItemPre,mRewardGrid.gameObject,items[i],false,false);
				KnapsackIconView view= itemObj.GetComponentInChildren<KnapsackIconView>();
			    RefreshEquipStar(items[i],itemObj);
			}
			// Repositions the grid after every reward has been added.
			mRewardGrid.repositionNow = true;
			mRewardGrid.Reposition();
		}
		/// <summary>
		/// 星级材料类型读配置_从KnapsackItem读星级
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="itemObj">Item object.</param>
		protected void RefreshEquipStar(KnapsackItem item, GameObject itemObj)
		{
			KnapsackItemController controller = BaseBehavior.GetControllerObj<KnapsackItemController>(itemObj);
			
			int mItemType = item.GetItemType ();
		
			// Only equipment items get stars, read from the hero manager's equipment config for
			// that item type.
			if(GlobalConfig.GetInstance().IsEquipmentById(mItemType))
			{
				HeroEquipmentConfig ec = HeroManager.GetInstance().GetEquipmentByType(mItemType);				
				controller.RefreshEquipmentStar(ec.GetStar(),"xx|");
			}
			
		}


		/// <summary>
		/// 刷新数据和按钮
		/// </summary>
		/// <param name="config">Config.</param>
		//SetStatus->View
		public void Refresh(ActivityNPTaskConfig config)
		{
			mConfig = config;
			Refresh();
		}

		/// <summary>
		/// 刷新按钮
		/// </summary>
		//SetStatus->View
		public void RefreshBtn()
		{
			bool isCanRec = mData.IsTaskCanReceive(mConfig.GetId());
			bool isReceived = mData.IsTaskReceived(mConfig.GetId());

			// A claimable task wins over a claimed one, and a task that is neither counts as not
			// done.
			NPRecBtnState state = NPRecBtnState.canRec;

			if(isCanRec)
			{
				state = NPRecBtnState.canRec;
			}else if(isReceived)
			{
				state = NPRecBtnState.received;
			}else{
				state = NPRecBtnState.undone;
			}

			ChangeBtnState(state);

			// For example, state undone (1) with order id 250 names the object "1_2.5".
			SetName((int)state+"_"+mConfig.GetOrderId()/100f);

			mCurValueLabel.gameObject.SetActive(IsShowCurValue(mConfig.GetTaskType()));
			if(IsShowCurValue(mConfig.GetTaskType()))
			{
				// Progress is capped at the target, so a current value of 7 with target 5 shows
				// "5/5".
				int curValue = mData.GetTaskCurValue(mConfig.GetTaskId())<mConfig.GetTargetValue()?mData.GetTaskCurValue(mConfig.GetTaskId()):mConfig.GetTargetValue();
				mCurValueLabel.text = curValue + "/" + mConfig.GetTargetValue();
			}

		}

		private void ChangeBtnState(NPRecBtnState state)
		{
			mCanRecBtn.SetActive(false);
			mDoneObj.SetActive(false);
			mUnDoneBtn.SetActive(false);
			switch (state)
			{
			case NPRecBtnState.canRec:
				mCanRecBtn.SetActive(true);
				break;
			case NPRecBtnState.received:
				mDoneObj.SetActive(true);
				break;
			case NPRecBtnState.undone:
				mUnDoneBtn.SetActive(true);
				break;
			default:
				break;
			}
		}

		//orderView->Operate control
		public void OnClickRecBtn(GameObject obj)
		{
			// Does nothing if no callback was given.
			if(btnActDel!=null)
			{
				btnActDel(mConfig.GetId());
			}
		}

		public void OnClickUnDoneBtn(GameObject obj)
		{
			// Looks up the navigation path by the task's guide id, opens that page, then asks the
			// activity panel to close.
			NavigationManager.Instance.OpenPage(NavigationDataManager.instance.GetNavPathConfig(mConfig.GetGuideId()).path);
			EventNotificationCenter.GetInstance().Broadcast("np_activity_panel_close");
		}
		 
		public GameObject GetGameObject()
		{
			return mBehavior.gameObject;
		}

		public int GetId()
		{
			return mConfig.GetId();
		}
	}
}
