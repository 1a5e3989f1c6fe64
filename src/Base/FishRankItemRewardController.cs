/*
 * Shows one rank row of a fish ranking reward list: the rank text and a grid of reward item icons.
 * Create adds a copy of the row prefab under the parent with NGUITools.AddChild, takes its
 * controller and calls Init. Init stores the rank and the list, sets the label and rebuilds the
 * icons.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class FishRankItemRewardController
    {
        LSharpBehavior mBehavior;
        string mRank;
        GameObject mPreRewardItem;
        GameObject mRewardGrid;
        UILabel mRankLab;
        List<KnapsackItem> mRewardList = new List<KnapsackItem>();





        public FishRankItemRewardController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRewardGrid = mBehavior.GetCtrl("reward_item_grid");
            mPreRewardItem = mBehavior.GetCtrl("baseContentItem");
            mRankLab = mBehavior.GetLabel("fish_reward_rank_lab");
        }

        /// <summary>
        /// The row prefab is copied as a child of parent, so the caller keeps its own prefab
        /// object.
        /// </summary>
        public static FishRankItemRewardController Create(string rank, GameObject parent, GameObject preitem, List<KnapsackItem> rewardList)
        {
            var obj = NGUITools.AddChild(parent, preitem);
            var controller = BaseBehavior.GetControllerObj<FishRankItemRewardController>(obj);
            controller.Init(rank, rewardList);

            return controller;
        }

        

        public void Init(string rank, List<KnapsackItem> rewardList_)
        {
            mRank = rank;
            mRewardList = rewardList_;
            mRankLab.text = mRank;
            RefreshReward(rewardList_);
        }

        /// <summary>
        /// Clears the grid, then makes one icon per reward, named by its index, e.g. three rewards
        /// give children "0", "1" and "2"; an empty list leaves the grid empty.
        /// </summary>
        void RefreshReward(List<KnapsackItem> rewardList_)
        {
            BJUtility.PurgeChildren(mRewardGrid, false, false);
            //prefab resources.assets的初始状态为false, 此处成对设置为true-->创建实例-->false
            mPreRewardItem.SetActive(true);
            for (int i = 0; i < rewardList_.Count; i++)
            {
                var rewardItemGo = UnityEngine.GameObject.Instantiate(mPreRewardItem);
                rewardItemGo.name = i.ToString();
                NGUIUtility.SetParent(rewardItemGo, mRewardGrid);
                var rewardItem = BaseBehavior.GetControllerObj<KnapsackItemController>(rewardItemGo);
                rewardItem.Refresh(rewardList_[i], false, false);
            }
            //恢复成非激活状态  
            mPreRewardItem.SetActive(false);
            // Called after all children are added so the grid lays out the new icons in one pass.
            mRewardGrid.GetComponent<UIGrid>().Reposition();
        }
    }
}
