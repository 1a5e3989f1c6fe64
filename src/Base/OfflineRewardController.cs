/*
 * Builds the offline reward tab. For each reward type it finds two tiers: the opening tier, which
 * is the config with the shortest offline time, and the highest tier the player's offline time has
 * reached. It then spawns one row per type and wires a claim-all button. The constructor runs four
 * setup steps in a fixed order, because each step reads the dictionaries filled by the step before
 * it. mCurrentRewardDic holds the reached tiers and is what the claim-all button hands to
 * OfflineRewardPanelController. isReward starts true and turns false when nothing is reached or
 * when "offline_reward_get_event" arrives; after that, the button only shows a tip.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Base
{
    public class OfflineRewardController
    {
        LSharpBehavior mBehavior;

        GameObject mRewardPreItem;
        GameObject mRewardItemParent;
        GameObject mRecoveredAllBtn;
        OfflineRewardConfig mConfig;

        /// <summary>
        /// Set by the constructor, so GetInstance returns the most recently built controller, or
        /// null before any has been built.
        /// </summary>
        static OfflineRewardController instance_;

        /// <summary>
        /// Maps each reward type to the id of the highest tier reached. SetCurrentRewardId builds
        /// it from mTpye_OpenIdDic, so a type with nothing reached still maps to its opening tier.
        /// </summary>
        Dictionary<int, int> mTpye_CurrentIdDic;

        /// <summary>
        /// Keyed by config id and filled by SetCurrentRewardInfo with only the tiers whose offline
        /// time the player has actually reached.
        /// </summary>
        Dictionary<int, OfflineRewardConfig> mCurrentRewardDic = new Dictionary<int, OfflineRewardConfig>();

        /// <summary>
        /// Maps each reward type to the id of its config with the smallest offline time.
        /// </summary>
        Dictionary<int, int> mTpye_OpenIdDic = new Dictionary<int, int>();
        GameObject offsetGo;
        GameObject btnGo;
        GameObject tipGo;
        GameObject bg;
        GameObject messageGo;

        /// <summary>
        /// Gates the claim-all button. SetNoReward flips it to false, and nothing here sets it back
        /// to true.
        /// </summary>
        bool isReward = true;
        public OfflineRewardController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            instance_ = this;


            mRecoveredAllBtn = mBehavior.GetCtrl("recoveredAll_btn");
            mRecoveredAllBtn.GetComponentInChildren<UILabel>().text = LanguageManager.GetInstance().GetText("offline_reward_all_recv_btn");
            mRewardPreItem = mBehavior.GetCtrl("reward_preItem");
            mRewardItemParent = mBehavior.GetCtrl("reward_panel_grid");
            mBehavior.GetLabel("title_tip_label").text = LanguageManager.GetInstance().GetText("offline_reward_tip");
            mBehavior.GetLabel("recoveredAll_tip_label").text = LanguageManager.GetInstance().GetText("offline_reward_all_recv_tip");

            offsetGo = mBehavior.GetCtrl("offset");
            btnGo = mBehavior.GetCtrl("recoveredAll_btn");
            tipGo = mBehavior.GetCtrl("tips");
            bg = mBehavior.GetCtrl("bg");
            messageGo = mBehavior.GetCtrl("noRequestLabel");
            messageGo.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("offline_reward_none_tip");

            // Hidden by default. SetCurrentRewardInfo shows them and hides the list, button and
            // tip when no tier is reached.
            messageGo.SetActive(false);
            bg.SetActive(false);


            // The order is required: opening tiers seed the current-tier search, the current tiers
            // feed the reached set, and the rows read all three.
            SetTpye_OpenIdDic();
            SetCurrentRewardId();
            SetCurrentRewardInfo();
            SetOfflineRewardItems();

            UIEventListener.Get(mRecoveredAllBtn).onClick = OnRecoveredAllClick;


            // Removed only in OnDestroy. Any claim broadcast turns isReward off, so claim-all then
            // shows the tip.
            EventNotificationCenter.GetInstance().AddListener("offline_reward_get_event", SetNoReward);

        }

        public void OnDestroy()
        {

            EventNotificationCenter.GetInstance().RemoveListener("offline_reward_get_event", SetNoReward);
        }

        void SetNoReward()
        {
            isReward = false;
        }
        public static OfflineRewardController GetInstance()
        {
            return instance_;
        }
        /// <summary>
        /// 设置普通、高级、至尊，离线时间最少的Id存储到字典里
        /// </summary>
        void SetTpye_OpenIdDic()
        {
            Dictionary<int, OfflineRewardConfig> dic = OfflineWelfareManager.GetInstance().GetConfig();
            foreach (KeyValuePair<int, OfflineRewardConfig> i in dic)
            {
                int type = i.Value.GetRewardType();
                // Keeps the lower offline time per type, and on a tie the first entry seen stays.
                // E.g. type 1 with id 3 at 7200 and id 5 at 3600 ends as 5, whichever is visited
                // first.
                if (!mTpye_OpenIdDic.ContainsKey(type))
                {
                    mTpye_OpenIdDic[type] = i.Value.GetId();
                }
                else if (dic[mTpye_OpenIdDic[type]].GetOfflineTime() > i.Value.GetOfflineTime())
                {
                    mTpye_OpenIdDic[type] = i.Value.GetId();
                }
            }
        }
        /// <summary>
        /// 设置当前达到下线时间的Id，覆盖已存储的数据。
        /// </summary>
        void SetCurrentRewardId()
        {
            Dictionary<int, OfflineRewardConfig> dic = OfflineWelfareManager.GetInstance().GetConfig();
            // Starts from the opening tiers so every type has a baseline pick. An entry replaces
            // the pick only when the player has reached it and it is not lower than the current
            // pick.
            mTpye_CurrentIdDic = new Dictionary<int, int>(mTpye_OpenIdDic);
            foreach (KeyValuePair<int, OfflineRewardConfig> i in dic)
            {

                // With player offline time 10000 and type 1 tiers at 3600, 7200 and 14400, the
                // pick ends at 7200: 14400 is not reached, and 3600 cannot displace 7200. Visit
                // order does not matter because each entry is compared with the current pick.
                if (i.Value.GetOfflineTime() <= PlayerInfo.GetInstance().GetOfflineTime() && i.Value.GetOfflineTime() >= dic[mTpye_CurrentIdDic[i.Value.GetRewardType()]].GetOfflineTime())
                {
                    mTpye_CurrentIdDic[i.Value.GetRewardType()] = i.Value.GetId();
                }
            }
        }
        /// <summary>
        /// 单独记录已达到下线时间的的Id和Info
        /// </summary>
        void SetCurrentRewardInfo()
        {
            // Because of the baseline copy, a type may still point at its unreached opening tier,
            // so this re-check keeps only reached tiers.
            foreach (KeyValuePair<int, int> i in mTpye_CurrentIdDic)
            {
                if (PlayerInfo.GetInstance().GetOfflineTime() >= OfflineWelfareManager.GetInstance().GetConfigById(i.Value).GetOfflineTime())
                {
                    mCurrentRewardDic[i.Value] = OfflineWelfareManager.GetInstance().GetConfigById(i.Value);
                }
            }

            // Nothing is reached: isReward is cleared and the list, button and tip are swapped for
            // the empty message.
            if (mCurrentRewardDic.Count == 0)
            {
                SetNoReward();
                offsetGo.SetActive(false);
                btnGo.SetActive(false);
                tipGo.SetActive(false);
                messageGo.SetActive(true);
                bg.SetActive(true);
            }
        }

        void SetOfflineRewardItems()
        {
            // Builds one row per reward type. A reached type shows its current tier with the claim
            // button enabled; an unreached type shows its opening tier with the button disabled.
            foreach (KeyValuePair<int, int> i in mTpye_OpenIdDic)
            {
				OfflineRewardConfig rewardInfo_;
				int id_;
				bool ret_;
				
                // Checking the opening tier is enough. If even the smallest offline time is
                // reached, mTpye_CurrentIdDic holds a reached tier for that type.
                if (PlayerInfo.GetInstance().GetOfflineTime() >= OfflineWelfareManager.GetInstance().GetConfigById(i.Value).GetOfflineTime())
                {
                    rewardInfo_ = OfflineWelfareManager.GetInstance().GetConfigById(mTpye_CurrentIdDic[i.Key]);
					id_ = mTpye_CurrentIdDic[i.Key];
					ret_ = true;
                }
                else {
					rewardInfo_ = OfflineWelfareManager.GetInstance().GetConfigById(i.Value);
					id_ = i.Value;
					ret_ = false;
                }

                OfflineRewardItemController.Create(mRewardPreItem, mRewardItemParent, rewardInfo_, ret_);
            }
            // Repositioning is only scheduled when at least one tier is reached.
            if (mCurrentRewardDic.Count != 0)
            {
                mBehavior.StartCoroutine(DelayReposition());
            }

        }
        /// <summary>
        /// Waits on the grandparent UIComponent's openAction and marks the grid for repositioning
        /// after each frame while the opening is unfinished. Without an openAction, it ends at once
        /// and never touches the grid.
        /// </summary>
        IEnumerator DelayReposition()
        {
            if (mBehavior.transform.parent.parent.GetComponent<UIComponent>().openAction != null)
            {
                while (mBehavior.transform.parent.parent.GetComponent<UIComponent>().openAction.IsFinish() == false)
                {
                    yield return 0;
                    mRewardItemParent.GetComponent<UIGrid>().repositionNow = true;
                }
            }
        }

        void OnRecoveredAllClick(GameObject go)
        {
            if (isReward)
            {
                // Passes the whole reached set, so one claim covers every reached type.
                OfflineRewardPanelController.Create(mCurrentRewardDic);
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("offline_reward_none_tip"), true);
            }
        }
    }
}
