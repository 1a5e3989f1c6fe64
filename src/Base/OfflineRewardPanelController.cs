/*
 * Runs the claim popup for one or more reward configs. Create loads the panel and records each
 * config id in jsonArray; InitRewards then sums both costs over all configs and merges their items
 * into one icon list. Each claim button compares its summed cost with the player's count of one
 * item id. It then either sends OFFLINE_WELFARE_GET_REWARD with the ids and an isUseMoney flag, or
 * shows the not-enough-currency tip. On the reply, CallOver applies the result, notifies the
 * reward tab and rows, clears the offline time and closes the panel.
 */
using System; 
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class OfflineRewardPanelController
	{
		LSharpBehavior mBehavior;
		UIComponent mRoot;

		GameObject mCloseBtn;
		GameObject mCloseZone;
		UILabel mGoldsCost;
		UILabel mDiamondsCost;
		GameObject mCoinCostBtn;
		GameObject mMoneyCostBtn;
		/// <summary>
		/// Both costs are totals over every config passed to Create, reset in InitRewards before
		/// summing.
		/// </summary>
		int mCurrentCostCoin;
		int mCurrentCostMoney;
		
		
		GameObject mParent;
        protected GameObject mRewardIconPrefab;
        protected List<KnapsackItem> mItemIconDatas = new List<KnapsackItem>();
		/// <summary>
		/// Holds the ids sent with either claim request, filled in Create.
		/// </summary>
		JsonValue jsonArray = JsonValue.Array();

		public OfflineRewardPanelController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
 
			mCloseBtn = mBehavior.GetCtrl("exit_panel_btn");
			mCloseZone = mBehavior.GetCtrl("close_zone");
			mGoldsCost = mBehavior.GetLabel("coin_cost_amount_label");
			mDiamondsCost = mBehavior.GetLabel("money_cost_amount_label");
			mCoinCostBtn = mBehavior.GetCtrl("coin_cost_btn");
			mCoinCostBtn.GetComponentInChildren<UILabel>().text = LanguageManager.GetInstance().GetText("offline_welfare_coin_recv_btn");
			mMoneyCostBtn = mBehavior.GetCtrl("money_cost_btn");
			mMoneyCostBtn.GetComponentInChildren<UILabel>().text = LanguageManager.GetInstance().GetText("offline_welfare_money_recv_btn");
			mBehavior.GetLabel("coin_recv_ratio_label").text = string.Format(LanguageManager.GetInstance().GetText("offline_welfare_recv_ratio_tip"), 50);
			mBehavior.GetLabel("money_recv_ratio_label").text = string.Format(LanguageManager.GetInstance().GetText("offline_welfare_recv_ratio_tip"), 100);
			mBehavior.GetLabel("OfflineRewardPanelTitleLab").text = LanguageManager.GetInstance().GetText("offline_welfare_res_recv_title");
 

			mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
			mParent = mBehavior.GetCtrl("reward_items_grid");
			mRewardIconPrefab = mBehavior.GetCtrl("offlineKnapsackItem");
			// The template is hidden, so only the icons created from it are visible.
			mRewardIconPrefab.SetActive(false);
			UIEventListener.Get(mCloseBtn).onClick = OnCloseBtn;
			UIEventListener.Get(mCloseZone).onClick = OnCloseBtn;
			UIEventListener.Get(mCoinCostBtn).onClick = OnCostCoinBtn;
			UIEventListener.Get(mMoneyCostBtn).onClick = OnCostMoneyBtn;
		}

		public static OfflineRewardPanelController Create(Dictionary<int, OfflineRewardConfig> rewardInfo)
		{
			GameObject tmpObj_ = AssetBundleLoad.Instance.CreateGameObject("OfflineRewardRecoveredPanel");
			OfflineRewardPanelController ctrl_ = BaseBehavior.GetControllerObj<OfflineRewardPanelController>(tmpObj_);


			// Ids are added before InitRewards, and both buttons send this array as it stands.
			foreach (KeyValuePair<int, OfflineRewardConfig> i in rewardInfo)
			{
				ctrl_.jsonArray.Add(i.Key);
			}
            ctrl_.InitRewards(rewardInfo);
			return ctrl_;
		}

		void InitRewards(Dictionary<int, OfflineRewardConfig> rewardInfo)
		{
			// Resets the costs so the totals come only from this dictionary. E.g. configs costing
			// 100 and 250 coin give 350.
			mCurrentCostCoin = 0;
			mCurrentCostMoney = 0;
			foreach (KeyValuePair<int, OfflineRewardConfig> i in rewardInfo)
			{
				mCurrentCostCoin += i.Value.GetCostCoin();
				mCurrentCostMoney += i.Value.GetCostMoney();
				// Items are appended without merging, so two configs that give the same item
				// produce two icons.
				for (int j = 0; j < i.Value.GetOfflineRewardInfo().GetItems().Count; j++)
				{
					mItemIconDatas.Add(i.Value.GetOfflineRewardInfo().GetItems()[j]);
				}
				
			}
			mGoldsCost.text = mCurrentCostCoin.ToString();
			mDiamondsCost.text = mCurrentCostMoney.ToString();

            // Uses the same equipment remap as the reward row: only mapped equipment types switch
            // to the current hero's variant.
            for (int i = 0; i < mItemIconDatas.Count; i++)
            {
                int itemType = mItemIconDatas[i].GetItemType();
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
			BJUtility.ClearChild(mParent);

			for (int i = 0; i < mItemIconDatas.Count; i++)
			{
				GameObject rewardObj_ = KnapsackItemController.Create(mRewardIconPrefab, mParent, mItemIconDatas[i],false,false);
				// Prefixes the count with X, e.g. 5 shows as X5.
				rewardObj_.GetComponentInChildren<UILabel>().text = "X" + mItemIconDatas[i].GetOffset().ToString();
                RefreshEquipStar(mItemIconDatas[i], rewardObj_);
			}
		}
        void RefreshEquipStar(KnapsackItem item, GameObject itemObj)
        {
            // Stars are added only for ids that GlobalConfig marks as equipment and that
            // HeroManager resolves to a config. Other icons are left as created.
            KnapsackItemController controller = BaseBehavior.GetControllerObj<KnapsackItemController>(itemObj);
            int itemId = item.GetItemType();
            if (GlobalConfig.GetInstance().IsEquipmentById(itemId))
            {
                HeroEquipmentConfig equip = HeroManager.GetInstance().GetEquipmentByType(itemId);
                if (equip != null)
                {
                    controller.RefreshEquipmentStar(equip.GetStar(), "xx|");
                }
            }
        }
		void OnCostCoinBtn(GameObject go)
		{
			// The request is sent only when the held count of item 1001 is strictly greater than
			// the cost. E.g. a cost of 500 with 500 held shows the tip instead.
			if(mCurrentCostCoin < KnapsackManager.GetInstance().GetItemNum(1001)){
                SocketNetCommand m_CommandGetOfflinePlayerReward = new SocketNetCommand(NetProtocol.OFFLINE_WELFARE_GET_REWARD, CallOver);
				m_CommandGetOfflinePlayerReward.AddField("ids",jsonArray);
				m_CommandGetOfflinePlayerReward.AddField("isUseMoney",0);
                SocketManager.GetInstance().Send(m_CommandGetOfflinePlayerReward);
			}else{
				Currency.CreateNoEnoughCurrencyTip(1001);
			}
		}

		void OnCostMoneyBtn(GameObject go)
		{
			Debug.Log("CurrentMoney:" + KnapsackManager.GetInstance().GetItemNum(1002));
			if(mCurrentCostMoney < KnapsackManager.GetInstance().GetItemNum(1002)){
                SocketNetCommand m_CommandGetOfflinePlayerReward = new SocketNetCommand(NetProtocol.OFFLINE_WELFARE_GET_REWARD, CallOver);
				m_CommandGetOfflinePlayerReward.AddField("ids",jsonArray);
				// The same request as the coin button, except isUseMoney is 1 and the check uses
				// item 1002.
				m_CommandGetOfflinePlayerReward.AddField("isUseMoney",1);
                SocketManager.GetInstance().Send(m_CommandGetOfflinePlayerReward);
			}else{
				Currency.CreateNoEnoughCurrencyTip(1002);
			}
		}

		void CallOver(JsonValue json)
		{
			// Applies the reward, then broadcasts so listeners update, then clears the offline
			// time, and ends the panel last.
			RewardManager.GetInstance().ProcessCurrency(json, true,false);
			 
			EventNotificationCenter.GetInstance().Broadcast("offline_reward_get_event");
			
			PlayerInfo.GetInstance().ClearOfflineTime();
			mRoot.End();
		}
		/// <summary>
		/// Closes the panel without sending anything, so no cost is paid and no state changes.
		/// </summary>
		void OnCloseBtn(GameObject go)
		{
			mRoot.End();
		}
	}
}
