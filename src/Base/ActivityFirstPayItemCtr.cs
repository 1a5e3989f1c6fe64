/*
 * Controls one row of the first-pay window. Create clones the template under the grid, switches it
 * on, links the parent controller and calls Init. Init stores the row's id and VIP score, starts a
 * coroutine that fills the reward items, sets the button from the shared firstItemsState and fills
 * five text labels. Clicking the button either opens diamond purchase or, when the reward is
 * claimable, sends request 23005 with the row's index. On success, the row marks itself received
 * in the shared state, asks the parent to Check and redraws. mState is always re-read from
 * firstItemsState, not kept on its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class ActivityFirstPayItemCtr
    {
        private LSharpBehavior mBehavior;

        private int mId;
        private int mVipScore;
        public FirsPayActState mState;

        private GameObject mGrid;
        private GameObject mItem;
        private GameObject mGetBtn;
        private GameObject mEidolonEdffect;
        private GameObject mReveivedObj;
        private UILabel mBtnLab;
        private ActivityFirstPayController mParentCtr;
        /// <summary>
        /// The constructor fills these five labels from the controls named Label1 to Label5.
        /// </summary>
        private UILabel[] mLabs = new UILabel[5];

        /// <summary>
        /// 控制器  充值活动  子项
        /// </summary>
        public ActivityFirstPayItemCtr(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mReveivedObj = mBehavior.GetCtrl("received_obj");
            mGrid = mBehavior.GetCtrl("activityBase_rightContentGrid");
            mItem = mBehavior.GetCtrl("actComKnapsackItem");
            mGetBtn = mBehavior.GetCtrl("activityBase_rightContentItemBtn");
            mEidolonEdffect = mBehavior.GetCtrl("activityBase_rightContentItemBtn_notif_icon");
            mBtnLab = mBehavior.GetLabel("activityBase_rightContentItemBtnLabel");
            for (int i = 0; i < mLabs.Length; i++)
            {
                mLabs[i] = mBehavior.GetLabel("Label" + (i + 1));
            }
            UIEventListener.Get(mGetBtn).onClick = OnGet;
        }

        public static ActivityFirstPayItemCtr Create(
            GameObject preItem, GameObject parent,
            ActivityFirstPayConfig config,
            ActivityFirstPayController ctr)
        {
            var item = NGUITools.AddChild(parent, preItem);
            item.SetActive(true);
            ActivityFirstPayItemCtr ctrItem = BaseBehavior.GetControllerObj<ActivityFirstPayItemCtr>(item);
            // The parent is used only after a successful claim, to run Check.
            ctrItem.mParentCtr = ctr;
            ctrItem.Init(config);

            return ctrItem;
        }


        private void Init(ActivityFirstPayConfig config)
        {
            mId = config.id_;
            mVipScore = config.vipScore_;
            // The coroutine's delay makes the reward items appear after RefreshState and
            // RefreshLabel have already run.
            mBehavior.StartCoroutine(ShowReward(config));

            RefreshState();

            RefreshLabel(config);
        }

        /// <summary>
        /// 显示奖励  隔帧创建  放置大量子项 导致单帧卡顿
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private IEnumerator ShowReward(ActivityFirstPayConfig config)
        {
            yield return new WaitForSeconds(0.3f);
            // Clearing the grid first leaves only this config's items in it.
            BJUtility.ClearChild(mGrid);
            foreach (var item in config.mItems)
            {
                KnapsackItemController.Create(mItem, mGrid, item, false, false);
                // yield return 0 resumes on the next frame. Six items, for example, take six
                // frames after the 0.3-second wait.
                yield return 0;
            }
            mGrid.GetComponent<UIGrid>().repositionNow = true;
        }

        /// <summary>
        /// 刷新文字
        /// </summary>
        private void RefreshLabel(ActivityFirstPayConfig config)
        {
            // A VIP score of 0 selects the first_pay_text_lab_1 heading; any other score selects
            // first_pay_text_lab_6.
            if (mVipScore == 0)
            {
                mLabs[0].text = LanguageManager.GetInstance().GetText("first_pay_text_lab_1");
            }
            else {
                mLabs[0].text = LanguageManager.GetInstance().GetText("first_pay_text_lab_6");
            }
            
            // Only ids 1 to 3 set labels 1 and 3. Any other id leaves those labels as they are in
            // the template.
            switch (mId)
            {
                case 1:
                    mLabs[1].text = LanguageManager.GetInstance().GetText("first_pay_text_lab_2");
                    mLabs[3].text = LanguageManager.GetInstance().GetText("first_pay_text_lab_7");
                    break;
                case 2:
                    mLabs[1].text = LanguageManager.GetInstance().GetText("first_pay_text_lab_4");
                    mLabs[3].text = LanguageManager.GetInstance().GetText("first_pay_text_lab_8");
                    break;
                case 3:
                    mLabs[1].text = LanguageManager.GetInstance().GetText("first_pay_text_lab_4_2");
                    mLabs[3].text = LanguageManager.GetInstance().GetText("first_pay_text_lab_9");
                    break;
            }

            mLabs[2].text = LanguageManager.GetInstance().GetText("first_pay_text_lab_3");
            mLabs[4].text = LanguageManager.GetInstance().GetText("first_pay_text_lab_5");
        }


        #region 回调
        private void OnGet(GameObject go)
        {
            // Any state other than can_receive opens the diamond purchase. A received row hides
            // its button, so in practice this is cant_receive.
            if (mState != FirsPayActState.can_receive)
            {
                KnapsackBuyFactory.GetInstance().CreateBuyDiamond();
            }

            if (mState == FirsPayActState.can_receive) {
                RequestGetReward();
            }
        }
        #endregion



        #region 请求
        private void RequestGetReward()
        {
            SocketNetCommand command = new SocketNetCommand(
                23005,
                RequestRewardCallBack,
                RequestRewardCallBack);
            // The server identifies the target by the same "index" it sent in the config.
            command.AddField("index", mId);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// 请求领取奖励
        /// </summary>
        private void RequestRewardCallBack(JsonValue json)
        {
            int sc = json.Get("sc").GetInt();
            if (sc == 0)
            {
                RewardManager.GetInstance().ProcessCurrency(json, true,false);
                // The shared state is updated before Check, so Check sees this claim. If this was
                // the last target, Check broadcasts the close events.
                ActivityDataManager.instance.firstItemsState[mId] = FirsPayActState.received;
                mParentCtr.Check();
                RefreshState();
            }
            else
            {
                WeakTipController.Create( json.Get("statusMsg").GetString(), true);
            }
        }

        /// <summary>
        /// 刷新按钮状态
        /// </summary>
        public void RefreshState()
        {
            // The state is read from the shared manager, so a later config parse or claim shows up
            // here on the next call.
            mState = ActivityDataManager.instance.firstItemsState[mId];

            if (mState == FirsPayActState.can_receive)//可领取
            {
                mBtnLab.text = LanguageManager.GetInstance().GetText("achieve_item_get_label");
                mGetBtn.SetActive(true);
                mEidolonEdffect.SetActive(true);
                mReveivedObj.SetActive(false);
            }
            else if (mState == FirsPayActState.cant_receive)//state=0未达成
            {
                mBtnLab.text = LanguageManager.GetInstance().GetText("activity_first_pay_go_to_pay");
                mGetBtn.SetActive(true);
                mEidolonEdffect.SetActive(false);
                mReveivedObj.SetActive(false);
            }
            else if (mState == FirsPayActState.received)//已领取
            {
                // A received row hides the button and shows the received marker instead, so it
                // can't be clicked again.
                mGetBtn.SetActive(false);
                mEidolonEdffect.SetActive(false);
                mReveivedObj.SetActive(true);
            }
        }
        #endregion
    }

}
