/*
 * Works out what recycling an artifact returns. The constructor reads two config tables that map
 * an item type to the exp it grants, and orders each table's types from largest to smallest exp.
 * For each artifact, GetRecycleReward converts its level exp and step exp into those items
 * greedily. It then adds back the costs recorded for each reached star and for the artifact
 * itself, and merges everything into one list. The lists for a call are kept in fields, so each
 * call replaces the previous call's lists.
 */
using System;
using System.Collections.Generic;

namespace Base
{
    public class ArtifactRecycleRewardInfo
    {

        private List<KnapsackItem> mAllReward;
        private List<KnapsackItem> mRecycleReward;
        private List<KnapsackItem> mLevelReward;
        private ArtifactInfo mInfo;
        private List<KnapsackItem> mStepReward;
        private List<KnapsackItem> mStarReward;
        /// <summary>
        /// Maps item type to exp per item; a type listed twice in the config keeps its last exp
        /// value.
        /// </summary>
        private Dictionary<int, int> mExpData = new Dictionary<int, int>();
        private Dictionary<int, int> mStepExpData = new Dictionary<int, int>();
        private int[] mExpKeys;
        private int[] mStepExpKeys;
        public ArtifactRecycleRewardInfo()
        {
            JsonValue json = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("artifactExpTypeInfo"));
            for (int i = 0; i < json.GetLength(); i++) 
            {
                mExpData[json.Get(i).Get("type").GetInt()] = json.Get(i).Get("exp").GetInt();
            }
            mExpKeys = new int[mExpData.Count];
            mExpData.Keys.CopyTo(mExpKeys, 0);
            // Bubble-sorts the type keys so their exp values descend; types worth 30, 100 and 10
            // end up ordered 100, 30, 10. The greedy split in GetLevelReward and GetStepRewad
            // relies on this order.
            for (int i = 0; i < mExpKeys.Length;i++ )
            {
                for (int j = 0; j < mExpKeys.Length - 1; j++)
                {
                    if (mExpData[mExpKeys[j]] < mExpData[mExpKeys[j + 1]])
                    {
                        int jsonType = mExpKeys[j + 1];
                        mExpKeys[j + 1] = mExpKeys[j];
                        mExpKeys[j] = jsonType;
                    }
                }
            }


            JsonValue stepExpJson = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("artifactStepExpTypeInfo"));
            for (int i = 0; i < stepExpJson.GetLength(); i++)
            {
                mStepExpData[stepExpJson.Get(i).Get("type").GetInt()] = stepExpJson.Get(i).Get("exp").GetInt();
            }
            mStepExpKeys = new int[mStepExpData.Count];
            mStepExpData.Keys.CopyTo(mStepExpKeys, 0);
            for (int i = 0; i < mStepExpKeys.Length; i++)
            {
                for (int j = 0; j < mStepExpKeys.Length - 1; j++)
                {
                    if (mStepExpData[mStepExpKeys[j]] < mStepExpData[mStepExpKeys[j + 1]])
                    {
                        int jsonType = mStepExpKeys[j + 1];
                        mStepExpKeys[j + 1] = mStepExpKeys[j];
                        mStepExpKeys[j] = jsonType;
                    }
                }
            }

        }

        /// <summary>
        /// Resets the four lists before each call and returns a freshly merged list for the given
        /// artifact.
        /// </summary>
        public List<KnapsackItem> GetRecycleReward(ArtifactInfo info)
        {
            this.mInfo = info;
            mLevelReward = new List<KnapsackItem>();
            mStepReward = new List<KnapsackItem>();
            mStarReward = new List<KnapsackItem>();
            mAllReward = new List<KnapsackItem>();
            GetLevelReward();
            GetStepRewad();
            GetStarReward();

            return GetAllReward();

        }

        private List<KnapsackItem> GetAllReward()
        {
            EquipmentRecycleRewardInfo.AddReward(mAllReward, mLevelReward);
            EquipmentRecycleRewardInfo.AddReward(mAllReward, mStarReward);
            EquipmentRecycleRewardInfo.AddReward(mAllReward, mStepReward);
            return mAllReward;
        }

        private void GetStarReward()
        {
            // Each star from 1 to the current star adds its config's costInfo, and a star with no
            // config is skipped. The artifact's main config costInfo is always added, even at star
            // 0.
            if (mInfo.star > 0)
            {
                for (int i = 1; i <= mInfo.star; i++)
                {
                    ArtifactStarConfig mStarConfig = EidolonManager.GetInstance().GetArtifactStarConfig(mInfo.id, i);
                    if (mStarConfig != null)
                    {
                        EquipmentRecycleRewardInfo.AddReward(mStarReward, mStarConfig.costInfo);
                    }
                }
            }
            ArtifactConfig mMainConfig = EidolonManager.GetInstance().GetArtifactConfigById(mInfo.id);
            EquipmentRecycleRewardInfo.AddReward(mStarReward, mMainConfig.costInfo);
        }

        //武器经验道具
        private void GetStepRewad()
        {
            // Greedy split of the step exp, using the same steps as GetLevelReward with the step
            // exp table.
            int stepExp = mInfo.stepExp;            
            if (stepExp > 0 && mStepExpKeys.Length > 0)
            {
                for (int i = 0; i < mStepExpKeys.Length; i++)
                {
                    if (stepExp / mStepExpData[mStepExpKeys[i]] > 0)
                    {
                        int itemNum = stepExp / mStepExpData[mStepExpKeys[i]];
                        KnapsackItem item = KnapsackItem.Create(mStepExpKeys[i], itemNum, (int)Knapsack.PackType.IMPORTANT_ITEM);
                        mStepReward.Add(item);
                        stepExp = stepExp % mStepExpData[mStepExpKeys[i]];
                    }
                }
            }
        }

        /// <summary>
        /// 武器经验物品返还
        /// </summary>
        private void GetLevelReward()
        {
            // Greedy split of the level exp: each item type, largest first, takes as many whole
            // items as fit and passes the remainder on. For example, exp 250 with items worth 100
            // and 30 gives two of the first (remainder 50), then one of the second, and the last
            // 20 exp is not returned.
            int exp = mInfo.exp;
            if (exp > 0 && mExpKeys.Length > 0) 
            {
                for (int i = 0; i < mExpKeys.Length; i++) 
                {
                    if (exp / mExpData[mExpKeys[i]] > 0)
                    {
                        int itemNum = exp / mExpData[mExpKeys[i]];
                        KnapsackItem item = KnapsackItem.Create(mExpKeys[i],itemNum,(int)Knapsack.PackType.IMPORTANT_ITEM);
                        mLevelReward.Add(item);
                        exp = exp % mExpData[mExpKeys[i]];
                    }
                }
            }
        }
    }
}
