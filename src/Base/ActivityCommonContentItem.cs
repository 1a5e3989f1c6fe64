/*
 * Runs one reward row of a timed activity list. Create clones a template under a parent, fetches
 * the controller bound to the clone, and Update stores the row data and the click callback, then
 * Refresh fills the title and the reward icons. The button area has three states (claimable,
 * already claimed, not reached), and only one is visible at a time. RefreshBtn chooses the state
 * from the row's recState and ChangeBtnState applies it. Refresh(data) later swaps in new data and
 * re-runs only the button logic, and a click on the claimable button passes the row's targetIndex
 * to the stored callback.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using SystemDelegate;

namespace Base
{
    public class ActivityCommonContentItem
    {
        private LSharpBehavior mBehavior;
        //Activity Config
        private ActivityRewardData mActConfig;
        /// <summary>
        /// Row data set by Update or Refresh(data); its actConfig is copied into mActConfig each
        /// time it changes.
        /// </summary>
        private ActivityRewardItemData mData;
        public const string activityRewardItemIcon = "ActivityRewardItemIcon";
        private UIButton mAbleBtn;
        private UISprite mActivityRewardItem_Btn_bg;
        private GameObject mAbleBtnObj;
        private GameObject mDoneBtnObj;
        private GameObject mUnDoneBtnObj;
        private UILabel mAblebtnLabel;
        private UILabel mUnDoneBtnLabel;
        private UILabel mDoneBtnLabel;
        private GameObject content;
        //Common Content 
        protected UITable mTabel;
        protected GameObject mRewardIconPrefab;
        //小红点
        protected GameObject mNotif;
        protected List<KnapsackItem> mItemIconDatas = new List<KnapsackItem>();
        protected UILabel mTitleLabel;
        public IntDelegate btnActDel;

        /// <summary>
        /// Looks up every widget by its name on the behavior, sets the three localized button
        /// captions once, and wires the click handler. Update must run before the row shows real
        /// data.
        /// </summary>
        public ActivityCommonContentItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mTitleLabel = mBehavior.GetLabel("activityContentItemTitleLabel");
            //3 reward Icon
            mRewardIconPrefab = mBehavior.GetCtrl("actComKnapsackItem");
            // The icon template stays hidden; only the copies made in Refresh are shown.
            mRewardIconPrefab.SetActive(false);
            //Ui
            mAbleBtn = mBehavior.GetButton("activityContentItemBtnAble");
            mAblebtnLabel = mBehavior.GetLabel("activityContentItemBtnLabel");
            mDoneBtnLabel = mBehavior.GetLabel("activityContentItemBtnDoneLabel");
            mUnDoneBtnLabel = mBehavior.GetLabel("nactivityContentItemBtnUnDoneLabel");
            mTabel = mBehavior.GetTabel("activityContentItemTable");
            mNotif = mBehavior.GetCtrl("notif_icon");
            mAbleBtnObj = mBehavior.GetCtrl("activityContentItemBtnAble");
            mDoneBtnObj = mBehavior.GetCtrl("activityContentItemBtnDone");
            mUnDoneBtnObj = mBehavior.GetCtrl("activityContentItemBtnUnDone");
            mAblebtnLabel.text = LanguageManager.GetInstance().GetText("activity_receive_btn");
            mUnDoneBtnLabel.text = LanguageManager.GetInstance().GetText("activity_cant_receive_btn");
            mDoneBtnLabel.text = LanguageManager.GetInstance().GetText("activity_receive_btn_1");
            // Only the claimable button gets a handler, so the done and not-done buttons do
            // nothing when clicked.
            UIEventListener.Get(mAbleBtn.gameObject).onClick = OnClick;
        }

        /// <summary>
        /// AddChild instantiates preGo under parent, and the controller bound to that new object is
        /// filled through Update before it is returned.
        /// </summary>
        public static ActivityCommonContentItem Create(ActivityRewardItemData data, GameObject parent, GameObject preGo, IntDelegate btnActCallBack)
        {
            GameObject obj = NGUITools.AddChild(parent, preGo);
            ActivityCommonContentItem ret = BaseBehavior.GetControllerObj<ActivityCommonContentItem>(obj);
            ret.Update(data, btnActCallBack);
            return ret;
        }

        private void Update(ActivityRewardItemData data, SystemDelegate.IntDelegate btnActCallBack)
        {
            // Activates the row so it shows even when the cloned template was inactive.
            mBehavior.gameObject.SetActive(true);
            btnActDel = btnActCallBack;
            mData = data;
            mActConfig = mData.actConfig;
            // Reward items are read once here, and the protected Refresh turns them into icons.
            mItemIconDatas = mData.rewardInfo.GetItems();
            Refresh();
        }

        protected void Refresh()
        {
            RefreshBtn();
            // itemKeyTitle is used as a format string with targetValue as {0}; a title of "Spend
            // {0}" with targetValue 500 gives "Spend 500".
            mTitleLabel.text = string.Format(mActConfig.itemKeyTitle, mData.targetValue);
            // One icon per reward item is cloned from the hidden template into the table, and the
            // table is laid out again on its next update.
            for (int i = 0; i < mItemIconDatas.Count; i++)
            {
                KnapsackItemController.Create(mRewardIconPrefab, mTabel.gameObject, mItemIconDatas[i], false, false);
            }
            mTabel.repositionNow = true;
        }

        /// <summary>
        /// Updates only the data and the button state; the title and reward icons from the first
        /// Refresh stay as they were.
        /// </summary>
        public void Refresh(ActivityRewardItemData data)
        {
            mData = data;
            mActConfig = mData.actConfig;
            RefreshBtn();
        }

        protected void RefreshBtn()
        {
            // noReach shows the not-done button and received shows the done button. canReceive,
            // waitTime and outTime all show the claimable button. Any other value leaves the
            // buttons as they were.
            switch (mData.recState)
            {
                case ActRecStateType.cantReceive_noReach:
                    //不满足，名字未达成
                    ChangeBtnState(mUnDoneBtnObj);
                    break;
                case ActRecStateType.cantReceive_received:
                    //满足,不可领取
                    ChangeBtnState(mDoneBtnObj);
                    break;
                case ActRecStateType.canReceive:
                case ActRecStateType.cantReceive_waitTime:
                case ActRecStateType.cantReceive_outTime:
                    ChangeBtnState(mAbleBtnObj);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 修改成相应的按钮状态
        /// </summary>
        /// <param name="go"></param>
        protected void ChangeBtnState(GameObject go)
        {
            //对"领取"按钮的可用状态,不可用状态切换
            if (go == mAbleBtnObj)
            {
                mAbleBtn.gameObject.SetActive(true);
            }
            else {
                mAbleBtn.gameObject.SetActive(false);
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
                // A non-empty btnName in the activity config replaces the default not-done caption
                // with its localized text.
                if (!string.IsNullOrEmpty(mData.actConfig.btnName))
                {
                    mUnDoneBtnLabel.text = LanguageManager.GetInstance().GetText( mData.actConfig.btnName);
                }
                mUnDoneBtnObj.gameObject.SetActive(true);
            }
            else
            {
                mUnDoneBtnObj.gameObject.SetActive(false);
            }
        }


        public void OnClick(GameObject obj)
        {
            // Clicks are ignored when no callback was supplied to Create.
            if (btnActDel!=null)
            {
                btnActDel(mData.targetIndex);
            }
        }
    }
}
