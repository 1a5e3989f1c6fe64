/*
 * Works out what recycling an outfit gives back: the upgrade costs paid for each level it has
 * reached, without temporary fragments, plus one item for the outfit itself.
 */
using System.Collections.Generic;


namespace Base
{
    public class FashionRecycleRewardInfo
    {
        private FashionConfig mConfig;
        private FashionData mData;
        private List<KnapsackItem> mReward = new List<KnapsackItem>();

        public FashionRecycleRewardInfo()
        {

        }

        /// <summary>
        /// Rebuilds mConfig, mData and mReward for the given outfit, so each call returns only
        /// the rewards of that outfit.
        /// </summary>
        public List<KnapsackItem> GetFashionRecycleReward(int fashionId)
        {
            mReward = new List<KnapsackItem>();
            mData = new FashionData();
            mData.RefreshData(fashionId);
            mConfig = FashionManager.GetInstance().GetFashionConfig(fashionId);
            CountFashionLevelReward();
            return mReward;
        }

        /// <summary>
        /// The cost of level n is read from the level config for n, so the loop covers levels 2 up
        /// to the current level; level 1 has no upgrade cost. Example: an outfit at level 3 adds
        /// the costs of levels 2 and 3, while at level 1 or below nothing is added.
        /// </summary>
        private void CountFashionLevelReward()
        {
            int myFashionLv = mData.GetFashionLv();
            for (int i = 1; i < myFashionLv; i++)
            {
                FashionLevelConfig levelConfig = FashionManager.GetInstance().GetLvConfig(mConfig.GetType(), mConfig.GetQuality(), i + 1);
                List<KnapsackItem> item = levelConfig.GetCostInfo();
                foreach (KnapsackItem temp in item)
                {
                    // Temporary fragments are left out of the refund.
                    if (temp.GetItemType() != KnapsackItemType.FashionTempFrag)
                    {
                        mReward.Add(temp);
                    }
                }
            }
            // This item is added even when no levels were counted, so the returned list is never
            // empty.
            KnapsackItem fashionItem = KnapsackItem.Create(mConfig.GetId(), 1, 1);
            mReward.Add(fashionItem);


        }

    }
}
