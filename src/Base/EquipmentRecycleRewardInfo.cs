/*
 * Works out what a player gets back when an equipment piece is recycled or reborn. It adds up the
 * costs stored for each fusion star, step and upgrade level the piece has reached, turns its
 * enchant experience back into stones, and adds either its compose cost or its recycling reward.
 * GetEquipRecycleReward is the entry point: it resets every partial list, fills each one, then
 * merges them into a single list. The stone table is loaded and sorted once in the constructor and
 * reused by every call.
 */
using System.Runtime;
using System;
using System.Collections.Generic;
using System.IO;
using SystemDelegate; 

namespace Base
{ 
	public class EquipmentRecycleRewardInfo
	{
		private HeroEquipmentInfo mInfo;
		private int[] mStoneKeys;
		private Dictionary<int, int> mStoneExpMap;
		private List<KnapsackItem> mFusionReward = new List<KnapsackItem>();
		private List<KnapsackItem> mEquipSellReward = new List<KnapsackItem>();
		private List<KnapsackItem> mStepReward = new List<KnapsackItem>();
		private List<KnapsackItem> mUpgradeReward = new List<KnapsackItem>();
		private List<KnapsackItem> mAllReward = new List<KnapsackItem>();
		private List<KnapsackItem> mEnchantReward = new List<KnapsackItem>();
		private int mFusionEquipCount = 1;
		
        public EquipmentRecycleRewardInfo()
		{
			// Bubble-sorts the stone ids by experience value, largest first, so GetEnchantReward
			// hands back the biggest stones first; e.g. values {A:10, B:50, C:100} give keys C, B,
			// A.
			mStoneExpMap = new EquipEnchantData().GetCostInfo();
			mStoneKeys = new int[mStoneExpMap.Count];
			mStoneExpMap.Keys.CopyTo(mStoneKeys, 0);
			for (int i = 0; i < mStoneKeys.Length; i ++)
			{
				for (int j = 0; j < mStoneKeys.Length - 1; j ++)
				{
					if (mStoneExpMap[mStoneKeys[j]] < mStoneExpMap[mStoneKeys[j + 1]])
					{
						int item = mStoneKeys[j + 1];
						mStoneKeys[j + 1] = mStoneKeys[j];
						mStoneKeys[j] = item;
					}
				}
			}

		}
		public List<KnapsackItem> GetEquipRecycleReward(HeroEquipmentInfo info,bool isReborn)
		{
			mInfo = info;
			// Lists are replaced rather than cleared, so a list returned by an earlier call is
			// left untouched by this one.
			mFusionReward = new List<KnapsackItem>();
			mEquipSellReward = new List<KnapsackItem>();
			mStepReward = new List<KnapsackItem>();
			mUpgradeReward = new List<KnapsackItem>();
			mAllReward = new List<KnapsackItem>();
			mEnchantReward = new List<KnapsackItem>();
			GetFusionReward();
			GetStepRewad();
			GetUpgradeReward();
			GetEnchantReward();
			GetAllEquipSellReward(isReborn);
			return GetAllReward(isReborn);
		}
		private List<KnapsackItem> GetAllReward(bool isReborn)
		{
			
			// The merge order sets the order of entries in the result: fusion, step, upgrade,
			// enchant, then sell items.
			AddReward(mAllReward, mFusionReward);
			AddReward(mAllReward, mStepReward);
			AddReward(mAllReward, mUpgradeReward);
			AddReward(mAllReward, mEnchantReward);
			
			AddReward(mAllReward, mEquipSellReward);
			return mAllReward;
			
		}
		private void GetFusionReward()
		{
			if (mInfo.GetStar() == 0)
			{
				return;
			}
			int equipId = mInfo.GetEquipmentId();
			// The loop includes star 0 and the current star, so star 2 adds the costs of fusion
			// configs 0, 1 and 2; configs without cost info add nothing.
			for (int i = 0; i <= mInfo.GetStar(); i ++)
			{
				var config = HeroManager.GetInstance().GetFusionConfig(equipId, i);
				if (config.GetFunsionCostInfo() != null)
				{
					AddReward(mFusionReward, config.GetFunsionCostInfo().GetCostItems());
					
				}
			}
			
		}
        private void GetStepRewad()
        {
			if (mInfo.GetStep() <= 1)
			{
				return;
			}
			int equipId = mInfo.GetEquipmentId();
			int maxStep = mInfo.GetStep();
			// Reaching step 1 is free, so a step-3 item refunds the costs of steps 2 and 3.
			for (int i = 2; i <= maxStep; i ++)
			{
				var config = HeroManager.GetInstance().GetEquipmentStepByKey(equipId, i);
				AddReward(mStepReward, config.GetCostInfo());
				
			}
        }

		private void GetUpgradeReward()
		{
			if (mInfo.GetUpgradeLevel() == 1)
			{
				return;
			}

			int maxLv = mInfo.GetUpgradeLevel();
			// Same pattern as steps: level 3 refunds the costs of levels 2 and 3.
			for (int i = 2; i <= maxLv; i ++)
			{
				HeroEquipmentUpgradeConfig config = HeroManager.GetInstance().GetUpgradeConfigByLvKey(mInfo.GetEquipmentId(), i);
				AddReward(mUpgradeReward, config.GetCostInfo().GetCostItems());
			}
		}

        private void GetAllEquipSellReward(bool isReborn)
        {
			if (isReborn)
	        {
				// Rebirth returns the compose materials; an item with no compose cost returns one
				// copy of itself instead.
				if (mInfo.GetEquipmentConfig().GetComposeCostInfo().GetCostItems().Count==0)
				{
					var item = KnapsackItem.Create(mInfo.GetEquipmentId(),1,1);
					mEquipSellReward.Add(item); 
					}
				else
				{
					var itemTemp = mInfo.GetEquipmentConfig();
					for (int i = 0; i < mInfo.GetEquipmentConfig().GetComposeCostInfo().GetCostItems().Count; i++)
					{
						 
						mEquipSellReward.Add(mInfo.GetEquipmentConfig().GetComposeCostInfo().GetCostItems()[i]);
					}
				}
				 
	        }
	        else
	        {
				var rewardCount = mInfo.GetEquipmentConfig().GetrecyclingRewardInfo().GetItems().Count;
				if (rewardCount != 0)
				{
					for (int i = 0; i < mInfo.GetEquipmentConfig().GetrecyclingRewardInfo().GetItems().Count; i++)
					{
						 
						mEquipSellReward.Add(mInfo.GetEquipmentConfig().GetrecyclingRewardInfo().GetItems()[i]);
					}
				}
				
	        }
        }

        private void GetEnchantReward()
        {
			int exp = mInfo.GetEnchantExp();
			if (mStoneKeys != null && mStoneKeys.Length > 0)
			{
				// Greedy split over the stones in largest-first order: exp 260 with stones worth
				// 100, 50 and 10 gives 2, 1 and 1 stones. Any remainder smaller than the smallest
				// stone is not returned.
				for (int i = 0; i < mStoneKeys.Length; i ++)
				{
					if (exp / mStoneExpMap[mStoneKeys[i]] > 0)
					{
						int count = exp / mStoneExpMap[mStoneKeys[i]];
						KnapsackItem item = KnapsackItem.Create(mStoneKeys[i], count, 1);
						mEnchantReward.Add(item);
						exp = exp % mStoneExpMap[mStoneKeys[i]];
					}
					 
				}
			}
        }

		/// <summary>
		/// Merges other into main. If an item's type is already in main, an equipment type gets a
		/// separate entry and any other type adds its offset to the existing entry; a type not yet
		/// in main gets a new entry built from the item's values.
		/// </summary>
		public static void AddReward(List<KnapsackItem> main, List<KnapsackItem> other)
		{
			foreach (KnapsackItem item in other)
			{
				int i = 0;
				for (; i < main.Count; i++)
				{
					if (item.GetItemType() == main[i].GetItemType())
					{
						
						if (KnapsackManager.GetInstance().IsEquipmentKnapsack(item.GetItemType()))
						{
							
							KnapsackItem showItem = KnapsackItem.Create(item.GetItemType(), item.GetOffset(), item.GetNum());
							main.Add(showItem);
						}
						else
						{
							
							main[i].SetOffset(main[i].GetOffset() + item.GetOffset());
						}
						break;
					}
				}
				// i reaches main.Count only when nothing matched: a match breaks first, and the
				// equipment branch also grows main.
				if (i == main.Count)
				{
					KnapsackItem showItem = KnapsackItem.Create(item.GetItemType(),item.GetOffset(),item.GetNum());
					main.Add(showItem); 
					
				}

			}	
			
		}
	}
    
}
