/*
 * Shows one reward row of the world boss reward list and lets the player claim it. Init stores the
 * target's id and reward type, fills the item icons through InitKnaps, labels the target, and
 * picks one of three button states from canGet and mBeReceived. RefreshBtn turns that state into
 * exactly one visible button object. Clicking the claim object sends a request. On success the id
 * goes into netInfo_, currency is processed and the row switches to received. On failure the send
 * guard is cleared. The public mIsPerson and mBeReceived must be set before Init, and netInfo_
 * before a successful reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
namespace Base
{
    public class WorldBossAwardItemController
    {
        LSharpBehavior mBehavior;
        UIComponent controller;
        UILabel mName;
        BtnType btnType;
        /// <summary>
        /// Selects both the label format in Init and which id list of netInfo_ receives the id in
        /// GetReward, so the two always agree for one row.
        /// </summary>
        public bool mIsPerson;
        public bool mBeReceived;
        GameObject obj_enough;
        GameObject obj_not_enough;
        GameObject obj_be_received;
        GameObject mKnapItem;
        GameObject mKnapItemParent;
        UIGrid mKnapItemParentGrid;
        int mId;
        int mRewardType;
        public BossRankInfo netInfo_;
        /// <summary>
        /// Pool of icon children that InitKnaps reuses on every call; it only grows, and entries
        /// beyond the current reward count are hidden rather than destroyed.
        /// </summary>
        List<GameObject> rewardItems = new List<GameObject>();
        /// <summary>
        /// Set while a claim request is in flight so repeated clicks send only one request.
        /// </summary>
        bool mIsSending;
        public WorldBossAwardItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            controller = behavior.GetComponent<UIComponent>();
            mKnapItem = mBehavior.GetCtrl("message_item_knap");
            mKnapItemParent = mBehavior.GetCtrl("message_item_knap_parent");
            mKnapItemParentGrid = mKnapItemParent.GetComponent<UIGrid>();
            mName = mBehavior.GetLabel("message_item_name_label");
            obj_enough = mBehavior.GetCtrl("message_enough");
            obj_not_enough = mBehavior.GetCtrl("message_not_enough");
            obj_be_received = mBehavior.GetCtrl("message_be_received");
            obj_not_enough.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("story_star_box_can_not_fetch");
            mBehavior.GetLabel("message_enough_lab").text = LanguageManager.GetInstance().GetText("activity_receive_btn");
            // Only the claim object is wired; the not-enough and received objects are
            // display-only.
            UIEventListener.Get(obj_enough).onClick = SendGetReward;
        }
        public void InitKnaps(RewardInfo reward)
        {
            // Reuses pooled icons and creates new ones only past the pool size. For example, with
            // 3 pooled icons and 5 items, two children are added; with 2 items, the first two are
            // refreshed.
            for (int i = 0; i < reward.GetItems().Count; i++)
            {
                if (i >= rewardItems.Count)
                {
                    rewardItems.Add(NGUITools.AddChild(mKnapItemParent, mKnapItem));
                }
                rewardItems[i].SetActive(true);
                rewardItems[i].GetComponent<KnapsackIconView>().Refresh(reward.GetItems()[i].GetItemType(), false);
                rewardItems[i].transform.Find("knapsack_item_num_lab").GetComponent<UILabel>().text = reward.GetItems()[i].GetOffset().ToString();
            }
            // Hides leftover pooled icons, e.g. the third icon when the reward now has only 2
            // items.
            for (var j = reward.GetItems().Count; j < rewardItems.Count; j++)
            {
                rewardItems[j].SetActive(false);
            }
            // Asks the grid to lay its children out again so that newly added or hidden icons are
            // repositioned.
            mKnapItemParentGrid.GetComponent<UIGrid>().repositionNow = true;
        }
        public void Init(BossRewardTargetConfig personConfig, bool canGet)
        {
            mId = personConfig.id;
            mRewardType = personConfig.rewardType;
            UISprite rewardGold = mBehavior.GetSprite("message_item_reward_coin");
            UISprite rewardGems = mBehavior.GetSprite("message_item_reward_pp");
            JsonValue rewardjson = personConfig.rewardJson;
            RewardInfo info_ = RewardInfo.CreateRewardInfo(rewardjson);
            InitKnaps(info_);
            if (mIsPerson)
            {
                mName.text = string.Format(LanguageManager.GetInstance().GetText("world_hurt_format"), personConfig.target);
            }
            else
            {
                mName.text = string.Format(LanguageManager.GetInstance().GetText("world_server_kill_lv_format"), personConfig.target);
            }
            // If canGet is false the row shows NotEnough even when mBeReceived is true; only
            // canGet true with mBeReceived true gives BeReceived.
            if (canGet)
            {
                btnType = BtnType.Enough;
                if (mBeReceived)
                {
                    btnType = BtnType.BeReceived;
                }
            }
            else
            {
                btnType = BtnType.NotEnough;
            }

            RefreshBtn();
        }
        public void SendGetReward(GameObject go)
        {
            // After a successful reply the flag stays set, but by then the claim object is hidden.
            if (mIsSending)
            {
                return;
            }
            mIsSending = true;
            // GetReward and GetFail are the reply callbacks, and each of them ends by refreshing
            // the buttons.
            SocketNetCommand sendCommand = new SocketNetCommand(mBehavior, NetProtocol.ON_WORLD_BOSS_PVE_RECEIVE_REWARD, GetReward, GetFail);
            sendCommand.AddField("id", mId);
            sendCommand.AddField("type", mRewardType);
            SocketManager.GetInstance().Send(sendCommand);
        }
        void GetFail(JsonValue json)
        {
            // btnType is unchanged here, so the claim button stays available for another try.
            mIsSending = false;
            RefreshBtn();
        }
        void RefreshBtn()
        {
            // btnType holds a single value, so exactly one of the three objects is active.
            obj_enough.SetActive(btnType == BtnType.Enough);
            obj_be_received.SetActive(btnType == BtnType.BeReceived);
            obj_not_enough.SetActive(btnType == BtnType.NotEnough);
        }
        void GetReward(JsonValue json)
        {
            JsonValue rewardjson = json.Get("rewardInfo");
            RewardInfo info_ = RewardInfo.CreateRewardInfo(rewardjson);
            // Records the claimed id in the list chosen by mIsPerson.
            if (mIsPerson)
            {
                netInfo_.demageIds.Add(mId);
            }
            else
            {
                netInfo_.bossIds.Add(mId);
            }
            // Applies the currency changes carried in the whole reply before the row is marked as
            // received.
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            btnType = BtnType.BeReceived;
            RefreshBtn();

        }
        enum BtnType
        {
            Enough,
            NotEnough,
            BeReceived
        }
    }
}
