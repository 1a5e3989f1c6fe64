/*
 * Drives one reward row. Create clones the row template under the grid and attaches this
 * controller through BaseBehavior. It then sets the config, the open flag and the content, in that
 * order. The row shows the type's title, the offline time and one icon per reward item. Its claim
 * button opens OfflineRewardPanelController for this config alone. When "offline_reward_get_event"
 * is broadcast, every live row switches to its disabled button.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class OfflineRewardItemController
	{
		LSharpBehavior mBehavior;

		GameObject mRecovered_btn;
		GameObject mRecovered_btn_disabled;
		GameObject mRewardPreItem;
		UILabel    mRewardTitleLabel;
		UILabel    mOfflineTimeLabel;

        GameObject mParent;
        protected GameObject mRewardIconPrefab;
        protected GameObject mPropRewardIconPrefab;
        /// <summary>
        /// Filled from the config in InitRewards. Items of an equipment type may get their type
        /// rewritten there before icons are built.
        /// </summary>
        protected List<KnapsackItem> mItemIconDatas = new List<KnapsackItem>();

        OfflineRewardConfig mInfo;

		bool mIsOpen;

		public OfflineRewardItemController(LSharpBehavior behavior)
		{
			mBehavior = behavior;

			mRecovered_btn = mBehavior.GetCtrl("recovered_btn");
			mRecovered_btn.GetComponentInChildren<UILabel>().text = LanguageManager.GetInstance().GetText("offline_reward_recv_btn");
			mRecovered_btn_disabled = mBehavior.GetCtrl("recovered_btn_disabled");
			mRecovered_btn_disabled.GetComponentInChildren<UILabel>().text = LanguageManager.GetInstance().GetText("offline_reward_recv_btn");
			mRewardTitleLabel = mBehavior.GetLabel("reward_title_label");
			mOfflineTimeLabel = mBehavior.GetLabel("offline_time_label");

            mParent = mBehavior.GetCtrl("reward_item_grid");
            mRewardIconPrefab = mBehavior.GetCtrl("offlineKnapsackItem");
            mPropRewardIconPrefab = mBehavior.GetCtrl("offlinePropKnapsackItem");

			UIEventListener.Get(mRecovered_btn).onClick = OnRecoveredBtnClick;
 
			// Removed only in OnDestroy, so the row keeps reacting to claims for as long as it
			// lives.
			EventNotificationCenter.GetInstance().AddListener("offline_reward_get_event", OnCallBack);
		}

        public static OfflineRewardItemController Create(GameObject preItem, GameObject parent, OfflineRewardConfig info, bool isOpen)
		{
            GameObject tmpObj = NGUITools.AddChild(parent, preItem);
			// The name carries the reward type, so rows of different types get distinct names
			// under the grid.
			tmpObj.name = "offline_reward_" + info.GetRewardType().ToString();
			BaseBehavior.Create(tmpObj, "Base.OfflineRewardItemController");

			OfflineRewardItemController ctrl = BaseBehavior.GetControllerObj<OfflineRewardItemController>(tmpObj);
			// mInfo must be set before InitData runs, because InitData reads it for the title,
			// time and items.
			ctrl.mInfo = info;
			ctrl.SetIsOpen(isOpen);
			ctrl.InitData();
			tmpObj.SetActive(true);

			return ctrl;
		}

		public void OnDestroy ()
		{
			EventNotificationCenter.GetInstance().RemoveListener("offline_reward_get_event", OnCallBack);
		}

		/// <summary>
		/// The broadcast carries no id, so any claim, whether from this row or from claim-all,
		/// disables the button on every row.
		/// </summary>
		void OnCallBack()
		{
			mRecovered_btn.SetActive(false);
			mRecovered_btn_disabled.SetActive(true);
		}

		/// <summary>
		/// Exactly one of the two buttons is active: the live one when the tier is reached, the
		/// disabled one otherwise.
		/// </summary>
		void SetIsOpen(bool isOpen)
		{
			mIsOpen = isOpen;
			mRecovered_btn.SetActive(isOpen);
			mRecovered_btn_disabled.SetActive(!isOpen);
		}

		void InitData()
		{
			string titleKey_ = "offline_reward_title_" + mInfo.GetRewardType();
			mRewardTitleLabel.text = LanguageManager.GetInstance().GetText(titleKey_);

			// Divides the offline time by 3600 and floors it. The 1f forces float division, so
			// 7199 shows 1.
			mOfflineTimeLabel.text = string.Format(LanguageManager.GetInstance().GetText("offline_time_title"), Mathf.FloorToInt(1f * PlayerInfo.GetInstance().GetOfflineTime() / 3600));

			InitRewards();
		}

		void InitRewards()
		{
            mItemIconDatas = mInfo.GetOfflineRewardInfo().GetItems();
            for (int i = 0; i < mItemIconDatas.Count; i++)
            {
                int itemType = mItemIconDatas[i].GetItemType();
                // Only items of an equipment-knapsack type that has an entry in the hero bag
                // mapping get swapped for the variant tied to the current hero's character id. All
                // other items keep their type.
                if (KnapsackManager.GetInstance().IsEquipmentKnapsack(itemType))
                {
                    if (HeroManager.GetInstance().GetHeroBagTypeMappingMap().ContainsKey(itemType))
                    {
                        itemType = HeroManager.GetInstance().GetHeroBagTypeMappingByType(itemType).GetHeroBagTypeByHeroId(HeroManager.GetInstance().GetHeroInfo().GetCharactorId());
                        mItemIconDatas[i].SetItemType(itemType);
                    }
                }
            }
			RefreshRewards();
		}

		void RefreshRewards() 
		{
           
            // Old icons are cleared first, so repeated calls do not stack duplicates.
            BJUtility.ClearChild(mParent);

            for (int i = 0; i < mItemIconDatas.Count; i++)
            {
                GameObject rewardObj_;
                // Item-type rewards use the prop prefab and blank the label when the count is
                // exactly 1. Other reward types always show the GetOffset value.
                if (mInfo.GetRewardType() == (int)ERewardType.ITEM)
                {
                    rewardObj_ = KnapsackItemController.Create(mPropRewardIconPrefab, mParent, mItemIconDatas[i],false,false);
                    if (mItemIconDatas[i].GetOffset() == 1)
                    {
                        rewardObj_.GetComponentInChildren<UILabel>().text = string.Empty;
                    }
                    else {
                        rewardObj_.GetComponentInChildren<UILabel>().text = mItemIconDatas[i].GetOffset().ToString();
                    }
                }
                else
                {
                    rewardObj_ = KnapsackItemController.Create(mRewardIconPrefab, mParent, mItemIconDatas[i], false, false);
                    rewardObj_.GetComponentInChildren<UILabel>().text = mItemIconDatas[i].GetOffset().ToString();
                }

    
            }
            // Flags the grid to lay out the new icons.
            mParent.GetComponent<UIGrid>().repositionNow = true;
		}

		void OnRecoveredBtnClick(GameObject go)
		{
			// Wraps this row's config in a one-entry dictionary, so the panel claims only this id.
			OfflineRewardPanelController.Create(new Dictionary<int, OfflineRewardConfig>(){{mInfo.GetId(),mInfo}});
		}
	}
}
