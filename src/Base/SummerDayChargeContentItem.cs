/*
 * Controls one row of the daily-charge panel: its target number, daily price, reward icons and
 * which of three buttons is shown. Create clones a row template, names it from the target and
 * calls Update, which stores the config, target, reward and click callback, then derives mState.
 * Refresh repeats the state derivation for a newer config. mState comes from the day count, the
 * received list and the activity time window, and RefreshBtn maps it onto ActRecStateType to pick
 * the visible button. Clicking the claim button passes mTarget back to the panel through
 * btnActDel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class SummerDayChargeContentItem
    {
        private LSharpBehavior mBehavior;

        /// <summary>
        /// Set by Update; called with mTarget when the claim button is clicked.
        /// </summary>
        public SystemDelegate.IntDelegate btnActDel;

        private SummerDayChargeConfig mConfig;

        private int mTarget = 1;

        /// <summary>
        /// Row state: 0 when the target is beyond the day count, 1 when it is within it and not yet
        /// received, 2 when received, 3 before the activity starts and 4 after it ends; it is cast
        /// to ActRecStateType in RefreshBtn.
        /// </summary>
        private int mState;

        private RewardInfo mRewardInfo;

        private List<KnapsackItem> mItemIconDatas = new List<KnapsackItem>();

        private UILabel SummerDayChargeItemTitleLabel;

        private UILabel SummerDayChargeItemTitleLabelValue;

        private UILabel activityContentItemBtnLabel;

        private UILabel activityContentItemBtnUnDoneLabel;

        private UILabel activityContentItemBtnUnDoneGrayLabel;

        private GameObject mAbleBtnObj;

        private GameObject mDoneBtnObj;

        private GameObject mUnDoneBtnObj;

        private GameObject mUnDoneBtnAbleObj;

        private GameObject mUnDoneBtnUnAbleObj;

        private GameObject mRewardIconPrefab;

        private UITable mTabel;

        /// <summary>
        /// Looks up labels, the reward table, the five button objects and the hidden icon template
        /// by name, and wires the claim button and the undone button's normal background to their
        /// click handlers.
        /// </summary>
        public SummerDayChargeContentItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            SummerDayChargeItemTitleLabel = mBehavior.GetLabel("SummerDayChargeItemTitleLabel");
            SummerDayChargeItemTitleLabelValue = mBehavior.GetLabel("SummerDayChargeItemTitleLabelValue");
            activityContentItemBtnLabel = mBehavior.GetLabel("activityContentItemBtnLabel");
            activityContentItemBtnUnDoneLabel = mBehavior.GetLabel("activityContentItemBtnUnDoneLabel");
            activityContentItemBtnUnDoneGrayLabel = mBehavior.GetLabel("activityContentItemBtnUnDoneGrayLabel");

            mRewardIconPrefab = mBehavior.GetCtrl("actComKnapsackItem");
            mRewardIconPrefab.SetActive(false);

            mTabel = mBehavior.GetTabel("activityContentItemTable");

            mAbleBtnObj = mBehavior.GetCtrl("activityContentItemBtnAble");
            mDoneBtnObj = mBehavior.GetCtrl("activityContentItemBtnDone");
            mUnDoneBtnObj = mBehavior.GetCtrl("activityContentItemBtnUnDone");
            mUnDoneBtnAbleObj = mBehavior.GetCtrl("activityContentItemBtnUnDoneBg");
            mUnDoneBtnUnAbleObj = mBehavior.GetCtrl("activityContentItemBtnUnDoneBgGray");

            UIEventListener.Get(mAbleBtnObj.gameObject).onClick = OnClickAbleBtn;
            UIEventListener.Get(mUnDoneBtnAbleObj.gameObject).onClick = OnClickUnDoneBtn;
        }

        public static SummerDayChargeContentItem Create(SummerDayChargeConfig config, int target, RewardInfo rewardInfo, GameObject parent, GameObject preGo, SystemDelegate.IntDelegate btnActCallBack)
        {
            GameObject go = NGUITools.AddChild(parent, preGo);
            // The object name is the target plus 10, e.g. target 3 gives 13; a received row is
            // later renamed to the target plus 30.
            go.name = (target + 10).ToString();
            SummerDayChargeContentItem control = BaseBehavior.GetControllerObj<SummerDayChargeContentItem>(go);
            control.Update(config, target, rewardInfo, btnActCallBack);
            return control;
        }

        private void Update(SummerDayChargeConfig config, int target, RewardInfo rewardInfo, SystemDelegate.IntDelegate btnActCallBack)
        {
            mBehavior.gameObject.SetActive(true);
            btnActDel = btnActCallBack;
            mTarget = target;
            mRewardInfo = rewardInfo;
            mConfig = config;
            mItemIconDatas = mRewardInfo.GetItems();

            // A target above the day count gives 0; otherwise the state is 1, or 2 if the received
            // list holds the target. Example: with a day count of 4, target 5 gives 0 and an
            // already received target 3 gives 2.
            if (mTarget > mConfig.GetDayCount())
            {
                mState = 0;
            }
            else
            {
                mState = 1;
                if (mConfig.GetEcvRecordList().Contains(mTarget))
                {
                    mState = 2;
                    mBehavior.gameObject.name = (mTarget + 30).ToString();
                }
            }

            // The time window overrides the state set above: before the start time gives 3 and
            // after the end time gives 4, whatever the day count or received list.
            if (GameManager.GetInstance().GetCurrentTime() < mConfig.GetStartTime())
            {
                mState = 3;
            }
            else if (GameManager.GetInstance().GetCurrentTime() > mConfig.GetEndTime())
            {
                mState = 4;
            }

            RefreshRewards();
            RefreshUI();
            RefreshBtn();
        }

        /// <summary>
        /// True only for state 1, which the time checks rule out, so only for a row that is reached
        /// but not yet received while the activity runs.
        /// </summary>
        public bool IsCanReceive()
        {
            return mState == 1;
        }

        /// <summary>
        /// Clears the reward table, rebuilds one icon per reward item from the hidden template,
        /// then repositions the table.
        /// </summary>
        private void RefreshRewards()
        {
            BJUtility.ClearChild(mTabel.gameObject);
            for (int i = 0; i < mItemIconDatas.Count; i++)
            {
                GameObject itemObj = KnapsackItemController.Create(mRewardIconPrefab, mTabel.gameObject, mItemIconDatas[i], false, false);
                KnapsackIconView icon = itemObj.GetComponentInChildren<KnapsackIconView>();
                RefreshEquipStar(mItemIconDatas[i], itemObj);
            }

            mTabel.repositionNow = true;
        }

        /// <summary>
        /// Only equipment with a known equipment config shows stars, using that config's star
        /// value.
        /// </summary>
        private void RefreshEquipStar(KnapsackItem item, GameObject itemObj)
        {
            KnapsackItemController itemCtrl = BaseBehavior.GetControllerObj<KnapsackItemController>(itemObj);
            int itemType = item.GetItemType();
            if (GlobalConfig.GetInstance().IsEquipmentById(itemType))
            {
                HeroEquipmentConfig configData = HeroManager.GetInstance().GetEquipmentByType(itemType);
                if (configData != null)
                {
                    itemCtrl.RefreshEquipmentStar(configData.GetStar(), "xx|");
                }
            }
        }

        /// <summary>
        /// Fills the title with mTarget and the value label with the config's daily price through
        /// localized format strings.
        /// </summary>
        private void RefreshUI()
        {
            SummerDayChargeItemTitleLabel.text = string.Format(LanguageManager.GetInstance().GetText("SummerDayChargeItemTitleLabel"), mTarget);
            SummerDayChargeItemTitleLabelValue.text = string.Format(LanguageManager.GetInstance().GetText("SummerDayChargeItemTitleLabelValue"), mConfig.GetDailyPrice());
            activityContentItemBtnLabel.text = LanguageManager.GetInstance().GetText("SummerDayChargeItemBtnLabel");
            activityContentItemBtnUnDoneLabel.text = LanguageManager.GetInstance().GetText("SummerDayChargeItemBtnUnDoneLabel");
            activityContentItemBtnUnDoneGrayLabel.text = LanguageManager.GetInstance().GetText("SummerDayChargeItemBtnUnDoneGrayLabel");
        }

        /// <summary>
        /// Recomputes mState for the new config with the same rules as Update, then redraws the
        /// buttons and rewards; the labels and the callback are kept.
        /// </summary>
        public void Refresh(SummerDayChargeConfig config)
        {
            mConfig = config;

            if (mTarget > mConfig.GetDayCount())
            {
                mState = 0;
            }
            else
            {
                mState = 1;
                if (mConfig.GetEcvRecordList().Contains(mTarget))
                {
                    mState = 2;
                    mBehavior.gameObject.name = (mTarget + 30).ToString();
                }
            }

            if (GameManager.GetInstance().GetCurrentTime() < mConfig.GetStartTime())
            {
                mState = 3;
            }
            else if (GameManager.GetInstance().GetCurrentTime() > mConfig.GetEndTime())
            {
                mState = 4;
            }
            RefreshBtn();
            RefreshRewards();
        }

        /// <summary>
        /// Each case shows one of the three buttons through ChangeBtnState; a state matching no
        /// case leaves the buttons unchanged.
        /// </summary>
        private void RefreshBtn()
        {
            switch ((ActRecStateType)mState)
            {
                case ActRecStateType.cantReceive_noReach:
                    //            未到领取时间
                    ChangeBtnState(mUnDoneBtnObj);
                    break;
                case ActRecStateType.cantReceive_received:
                    //            已经领过
                    ChangeBtnState(mDoneBtnObj);
                    break;
                case ActRecStateType.cantReceive_outTime:
                    //            活动结束
                    ChangeBtnState(mUnDoneBtnObj);
                    break;
                case ActRecStateType.cantReceive_waitTime:
                    //            活动尚未开始
                    ChangeBtnState(mUnDoneBtnObj);
                    break;
                case ActRecStateType.canReceive:
                    //            显示一键领取按钮
                    ChangeBtnState(mAbleBtnObj);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the given button and hides the other two. For the undone button, states 3 and 4
        /// use the gray background and every other state uses the normal, clickable one, e.g. state
        /// 0 shows the clickable one.
        /// </summary>
        private void ChangeBtnState(GameObject go)
        {
            if (go == mAbleBtnObj)
            {
                mAbleBtnObj.gameObject.SetActive(true);
            }
            else
            {
                mAbleBtnObj.gameObject.SetActive(false);
            }
            if (go == mDoneBtnObj)
            {
                mDoneBtnObj.gameObject.SetActive(true);
            }
            else
            {
                mDoneBtnObj.gameObject.SetActive(false);
            }
            if (go == mUnDoneBtnObj)
            {
                mUnDoneBtnObj.gameObject.SetActive(true);
                if(mState == 3 || mState == 4){
                    mUnDoneBtnAbleObj.SetActive(false);
                    mUnDoneBtnUnAbleObj.SetActive(true);
                }else{
                    mUnDoneBtnAbleObj.SetActive(true);
                    mUnDoneBtnUnAbleObj.SetActive(false);
                }
            }
            else
            {
                mUnDoneBtnObj.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hands mTarget to the panel, which decides which claims to request.
        /// </summary>
        public void OnClickAbleBtn(GameObject obj)
        {
            if (btnActDel != null)
            {
                btnActDel(mTarget);
            }
        }

        /// <summary>
        /// Clicking the normal undone background instantiates the VipPanel object from the asset
        /// bundle; the created object is not kept.
        /// </summary>
        public void OnClickUnDoneBtn(GameObject obj)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject("VipPanel");
        }
    }
}
