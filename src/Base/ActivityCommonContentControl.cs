/*
 * Shows a common activity's time span, description and current value above one item per reward
 * target, and claims rewards for it. Refresh fills the labels and builds the items once. An item's
 * button calls ItemBtnCallBack, which remembers the target index and sends a receive request.
 * GetRewardSuccess then uses that index to mark the matching item as received, or shows an error
 * tip.
 */
using UnityEngine;
using Base;
using System.Collections.Generic;
using System;

namespace Base
{
    public class ActivityCommonContentControl : ActivityBaseContentController
    {

        public const string CONTENT_PRE_NAME = "ActivityContentCommonObj";

        /// <summary>
        /// Built in the same order as mActData.ItemLst, which GetRewardSuccess relies on when it
        /// maps an item to its controller by index.
        /// </summary>
        protected List<ActivityCommonContentItem> mItemContrList;

        protected BJLanguageTextPair mActTime;
        protected BJLanguageTextPair mActDes;

        protected UILabel mActTimeLabel;
        protected UILabel mActDesLabel;
        protected UILabel mNowValueLabel;

        protected GameObject mItemPreGo;

        protected UIGrid mGrid;

        public ActivityCommonContentControl(LSharpBehavior behavior) : base(behavior)
        {

        }

        protected override void InitView()
        {
            mActTime = mBehavior.GetTextPair("activityContentActTime");
            mActDes = mBehavior.GetTextPair("activityContentActDes");
            mActTimeLabel = mBehavior.GetLabel("activityContentActTimeLabel");
            mActDesLabel = mBehavior.GetLabel("activityContentActDesLabel");

            mItemPreGo = mBehavior.GetCtrl("activityContentItem");
            mNowValueLabel = mBehavior.GetLabel("activityContentActNowValueLabel");
            // The template item stays hidden; each item is created from it under mGrid.
            mItemPreGo.SetActive(false);
            mGrid = mBehavior.GetGrid("activitContentGrid");

            mItemContrList = new List<ActivityCommonContentItem>();
        }

        protected override void Refresh()
        {
            RefreshTitleUI();
            RefreshItemList();
        }

        protected void RefreshTitleUI()
        {
            mActTimeLabel.text = GetTime(mActData.beginTime) + " - " + GetTime(mActData.endTime);
            mActDesLabel.text = LanguageManager.GetInstance().GetText(mConfig.activityKeyInfo);
            mNowValueLabel.text = "目前达成: " + mActData.value;
        }

        /// <summary>
        /// Builds items only while the list is empty, so repeated Refresh calls add no duplicates
        /// and do not rebuild existing items.
        /// </summary>
        protected void RefreshItemList()
        {
            if (mItemContrList.Count <= 0)
            {
                for (int i = 0; i < mActData.ItemLst.Count; i++)
                {
                    BJDebug.Log(string.Empty);
                    mItemContrList.Add(ActivityCommonContentItem.Create(mActData.ItemLst[i], mGrid.gameObject, mItemPreGo, ItemBtnCallBack));
                }
            }
        }

        /// <summary>
        /// Sends the player's gpId, this activity's eventId and the chosen target index; the reply
        /// goes to GetRewardSuccess.
        /// </summary>
        public void ItemBtnCallBack(int targetIndex)
        {
            mCatchTargetIndex = targetIndex;

            SocketNetCommand mSend = new SocketNetCommand(NetProtocol.ACTIVITY_RECEIVE, GetRewardSuccess);
            mSend.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            mSend.AddField("eventId", mConfig.eventId);
            mSend.AddField("targetIndex", targetIndex);
            SocketManager.GetInstance().Send(mSend);
        }


        /// <summary>
        /// Target of the last request; GetRewardSuccess reads it, so a reply is matched to
        /// whichever target was requested most recently.
        /// </summary>
        protected int mCatchTargetIndex;

        protected override void GetRewardSuccessCallBack()
        {
           
        }

        /// <summary>
        /// When sc is 0, the target is recorded as received, its item shows the received state and
        /// the reward's currency is applied. Any other code picks a tip text by key, so sc 3 reads
        /// activity_3.
        /// </summary>
        public override void GetRewardSuccess(JsonValue json)
        {
            RewardInfo mInfo = new RewardInfo(json);

            int sc = json.Get("sc").GetInt();

            if (sc == 0)
            {
                mActData.receivedId.Add(mCatchTargetIndex);
                ActivityRewardItemData itemData = mActData.FindDataByTargetIndex(mCatchTargetIndex);
                itemData.recState = ActRecStateType.cantReceive_received;
                mItemContrList[mActData.ItemLst.IndexOf(itemData)].Refresh(itemData);
                RewardManager.GetInstance().ProcessCurrency(mInfo, true, false);
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("activity_" + sc), true);
            }
        }

        /// <summary>
        /// Hides the panel first and then destroys its object.
        /// </summary>
        public override void OnClose()
        {
            mBehavior.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(mBehavior.gameObject);
        }

        /// <summary>
        /// Treats time as seconds, converts it and formats it as a four-digit year, month and day
        /// separated by dots.
        /// </summary>
        public string GetTime(long time)
        {
            return string.Format("{0:yyyy.MM.dd}", BJUtility.ToDataTimeSec(time));
        }



    }
}
