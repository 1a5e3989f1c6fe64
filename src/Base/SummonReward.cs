/*
 * Parses one summon result from the server JSON into display rewards, newly gained eidolons and
 * ids of eidolons already owned, and keeps a RewardInfo for currency and cost items.
 * AddSummonReward applies the currency and registers the new eidolons, at most once per instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class SummonReward
    {
        /// <summary>
        /// Ids read from "addExistEidolons"; the list is empty when that node is null or missing.
        /// </summary>
        public List<int> exitEidolinId { get { return exitEidolinId_; } }
        public List<KnapsackItem> normalRewards { get { return normalRewards_; } }
        public List<EidolonInfo> eidolonItems { get { return eidolonItems_; } }

        /// <summary>
        /// True when exactly one display reward was parsed; it is computed once, at the end of
        /// Init.
        /// </summary>
        public bool isSingle { get { return single_; } }
        public bool hasEidolon { get { return eidolonItems_.Count > 0; } }

        /// <summary>
        /// Guard that stops AddSummonReward from granting the same reward twice.
        /// </summary>
        private bool execute_ = false;
        private RewardInfo rewardItem_;

        private List<KnapsackItem> normalRewards_;
        private List<EidolonInfo> eidolonItems_ = new List<EidolonInfo>();
        private List<int> exitEidolinId_ = new List<int>();
        private bool single_ = true;
        private RewardInfo buyReward;
        public void SetBuyReward( RewardInfo info)
        {
            buyReward = info;
        }
        public RewardInfo GetBuyReward()
        {
            return buyReward;
        }
        public SummonReward(JsonValue jsonValue)
        {
            Init(jsonValue);
        }

        public List<KnapsackItem> GetCostItems()
        {
            // Delegates to the parsed RewardInfo; returns null only when none was built.
            if (rewardItem_ != null)
             return rewardItem_.GetCostItems();
            return null;
        }
        
        public int GetSummonRewardItemCount()
        {
            int count = 0;
            // normalRewards_ may be null if the display node had no items to parse, in which case
            // the count is 0.
            if(normalRewards_!=null)
            count = normalRewards_.Count;

            return count;
        }

        public void AddSummonReward()
        {
            // A second call does nothing, so currency and eidolons are registered only by the
            // first call.
            if (!execute_)
            {
                RewardManager.GetInstance().ProcessCurrency(rewardItem_);
                foreach( EidolonInfo e in eidolonItems_)
                {
                    EidolonManager.GetInstance().AddNewEidolonId(e.GetEidolonID(), e);
                }
                execute_ = true;
            }
        }

        public void PrintRewardInfo()
        {
            Debug.Log("get summonreward count: " + this.GetSummonRewardItemCount());
        }

        private void Init(JsonValue jsonValue)
        {
            JsonValue rewardIJson = jsonValue.Get("rewardInfo");
            rewardItem_ = new RewardInfo(jsonValue);//獲得卡包里面东西
            normalRewards_ = KnapsackItem.GetKnapsackItems(jsonValue.Get("showRewardInfo"));
            JsonValue eidolonNew = jsonValue.Get("addEidolons");
            MedalManager.GetInstance().InitRoleMedalData(eidolonNew);
            if (eidolonNew != null && !eidolonNew.IsNull() )
            {
                // Each element becomes an EidolonInfo in JSON order.
                for (int i = 0; i < eidolonNew.GetLength(); ++i)
                {
                    EidolonInfo ei = new EidolonInfo();
                    ei.Init(eidolonNew.Get(i));
                    eidolonItems_.Add(ei);
                }
            }
            JsonValue addExistEidolons = jsonValue.Get("addExistEidolons");
            if (addExistEidolons != null && !addExistEidolons.IsNull() )
            {
                for (int i = 0; i < addExistEidolons.GetLength(); ++i)
                {
                    exitEidolinId_.Add(addExistEidolons.Get(i).GetInt());
                }
            }
            // For example, 5 display rewards give false and 1 gives true.
            single_ = GetSummonRewardItemCount() == 1;

        }

        private int GetKnapsackItemCount()
        {
            // For example, 10 display rewards with 2 new eidolons give 8.
            int itemCount = GetSummonRewardItemCount() - GetEidolonCount();
            return itemCount;
        }

        private int GetEidolonCount() { return eidolonItems_.Count; }
        
    }
}
