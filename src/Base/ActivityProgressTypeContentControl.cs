/*
 * Shows one progress-type activity panel. InitView caches the row template, grid and end mask;
 * Refresh then builds the title area and countdown through RefreshTitleUI and fills reward rows
 * through the RefreshItemList coroutine, which creates rows on the first pass and only rebinds
 * them afterwards. Event 43 first asks the server for a buy count and rebuilds its data before
 * listing. Event 40 adds a purchase button whose success path updates the local diamond count and
 * reloads the rows. A one-second Timer drives the countdown through the tick delegate
 * RefreshTitleUI picked, and a final expiry stops it and shows the end mask, whose click reports
 * the event id through mEndActDel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    public class ActivityProgressTypeContentControl : ActivityBaseContentController
    {
        /// <summary>
        /// Seconds of grace after the countdown reaches zero; a tick ends the activity only once
        /// the remaining time is below -3, e.g. at -4 but not at -3.
        /// </summary>
        protected const int END_ACTIVITY_DELAY = 3;
        public const string CONTENT_PRE_NAME = "ActivityProgressTypeContentObj";
        protected const string ACTIVITY_CONTENT_TITLE_PREFAB_STR = "activityContentTitle_";
        /// <summary>
        /// Seconds per day, 86400, used to split the remaining seconds into whole days plus a
        /// remainder.
        /// </summary>
        protected const int DAY_TIME = 24 * 3600;
        protected const int GROWTH_FUND_EVENT_ID = 40;//成长基金

        protected const int EVERY_BODY_BUY_REWARD = 43;          //狂欢大乐透活动

        /// <summary>
        /// Row controllers in display order, which is the reverse of mActData.ItemLst.
        /// RefreshItemList builds them only while this list is empty and afterwards indexes it in
        /// step with ItemLst, so both must keep the same count.
        /// </summary>
        protected List<ActivityProgressTypeContentItem> mCurItemContr;

        protected GameObject mGrowthFundBtn;
        protected UILabel mGrowthFundBtnLab;
        protected UILabel mGrowthFundVipDsLab;
        protected UILabel mGrowthFundBuyDesLab;
        protected UILabel mGrowth1000;
        protected UILabel mGrowth10000;

        protected UILabel mActDes;
        protected UILabel mTimerLabel;
        protected UILabel mTimerLabelDes;

        protected UILabel mNPTimerDayLabel;
        protected UILabel mNPTimerTimeLabel;

        protected GameObject mNormalUIObj;
        protected GameObject mNPUIObj;

        protected UILabel mActDesLabel;


        /// <summary>
        /// Timestamp the countdown runs to, either endEventTime or endTime depending on the phase
        /// chosen in RefreshTitleUI; GetLeftTime subtracts the current time from it.
        /// </summary>
        protected long mTargetTime;
        protected Timer mTimer;

        /// <summary>
        /// Cached purchase flag. It gates IsCanBuyGrowthFund, hides the buy button, and is set
        /// after a successful purchase.
        /// </summary>
        protected bool mIsPurchased;
        protected int mBuyCount;

        protected GameObject mActEndMsk;

        protected GameObject mTitleObjPos;
        protected GameObject mItemPreGo;



        protected UIGrid mGrid;
        protected int mCurTargetIndex;
        protected ActivityRewardItemData mCurTargetData;

        /// <summary>
        /// Tick callback chosen in RefreshTitleUI, either NormalTimeDel or NpTimeDel; it is passed
        /// to Timer.Create only when the timer is first made.
        /// </summary>
        protected Timer.TimeTickDel TimeDel;
        /// <summary>
        /// True while a normal activity counts down to endTime after its event time has already
        /// passed; NormalActTimeEndHanler reads it to choose between one more re-target step and
        /// ending the activity.
        /// </summary>
        protected bool IsEndTimerContinute;
        protected UILabel activityContentCurLabel;
        protected UILabel activityContentCurValue;
        private UIScrollView scrollView;
        protected GameObject mActDecPicObj;

        public ActivityProgressTypeContentControl(LSharpBehavior behavior) : base(behavior)
        {
        }

        /// <summary>
        /// Caches controls that later calls depend on; mCurItemContr must exist before any
        /// RefreshItemList run, and the row template is hidden so only its clones appear.
        /// </summary>
        protected override void InitView()
        {
            GameObject scrollObj = mBehavior.GetCtrl("activityContentScrollView");
            // The scroll view is optional; when the control is missing it stays null and
            // RefreshItemList skips the alpha fade.
            scrollView = scrollObj ? scrollObj.GetComponent<UIScrollView>() : null;

            mIsPurchased = ActivityDataManager.instance.GetIsBuyGrowthFun();
            mItemPreGo = mBehavior.GetCtrl("activityContentItem");
            mItemPreGo.SetActive(false);

            mGrid = mBehavior.GetGrid("activitContentGrid");

            mTitleObjPos = mBehavior.GetCtrl("activityTitleObjPos");

            mActEndMsk = mBehavior.GetCtrl("activityEndMask");
            mActEndMsk.SetActive(false);
            // The mask starts hidden and is shown only by the end handlers; clicking it forwards
            // the event id.
            UIEventListener.Get(mActEndMsk).onClick = OnClickEndMask;

            //progress
            mCurItemContr = new List<ActivityProgressTypeContentItem>();

        }


        protected override void Refresh()
        {
            // For event 43 the list waits for the server's buy count: Success stores it, rebuilds
            // the event data and starts RefreshItemList, and the command's other callback also
            // starts RefreshItemList.
            if (mActData.eventId == EVERY_BODY_BUY_REWARD)
            {
                SocketNetCommand command = new SocketNetCommand(21816, Success, (JsonValue json) =>
                {
                    mBehavior.StartCoroutine(RefreshItemList());
                });
                SocketManager.GetInstance().Send(command);
            }




            // The title area is built immediately for every event; for every event other than 43
            // the rows are built right after it.
            RefreshTitleUI();
            if (mActData.eventId != EVERY_BODY_BUY_REWARD)
            {
                mBehavior.StartCoroutine(RefreshItemList());
            }
        }

        /// <summary>
        /// Stores the server's buyCount, lets ActivityDataManager rebuild event 43's data from it,
        /// and swaps in the fresh data object before rebuilding the rows.
        /// </summary>
        void Success(JsonValue json)
        {
            ActivityDataManager.instance.GetExtraActInfo().EveryBodyBuyCount = json.Get("buyCount").GetInt();
            ActivityDataManager.instance.UpdataEveryBodyActData();
            mActData = ActivityDataManager.instance.GetDataByEventId(EVERY_BODY_BUY_REWARD);
            mBehavior.StartCoroutine(RefreshItemList());
        }



        /// <summary>
        /// Checks in order that the fund is not yet bought, that every cost item is in the bag, and
        /// that the VIP level reaches the configured minimum. The first failing check shows its tip
        /// and returns false, so a player missing two cost items sees only the first.
        /// </summary>
        bool IsCanBuyGrowthFund()
        {
            if (mIsPurchased)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("growth_fund_purchased_tip"), true);
                return false;
            }
            List<KnapsackItem> list = GlobalConfig.GetInstance().GetBuyPayBackRewardCost().GetCostItems();
            for (int i = 0; i < list.Count; i++)
            {
                KnapsackItem item = list[i];
                if (!KnapsackManager.GetInstance().IsItemEnough(item))
                {
                    WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(item.GetItemType(), true), true);
                    return false;
                }
            }

            if (PlayerInfo.GetInstance().GetVipLevel() >= GlobalConfig.GetInstance().GetBuyPayBackRewardVipLevel())
            {
                return true;
            }
            else
            {
                WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("growth_fund_viplevel_tip"), GlobalConfig.GetInstance().GetBuyPayBackRewardVipLevel()), true);
                return false;
            }
        }




        /// <summary>
        /// Sends command 21813 with the player's gpId only when every purchase check passes;
        /// SuccessBuy handles the reply.
        /// </summary>
        protected void OnBuyGrowthFund(GameObject go)
        {
            if (IsCanBuyGrowthFund())
            {
                SocketNetCommand command = new SocketNetCommand(21813, SuccessBuy);
                command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
                SocketManager.GetInstance().Send(command);
            }
        }

        /// <summary>
        /// Applies the purchase locally without a new bag query: each cost item whose type is 1002
        /// has its offset subtracted from the stored diamond count, e.g. 500 diamonds and an offset
        /// of 300 leave 200.
        /// </summary>
        protected void SuccessBuy(JsonValue json)
        {
            int oldDiamond = KnapsackManager.GetInstance().GetDiamond();
            List<KnapsackItem> lst = GlobalConfig.GetInstance().GetBuyPayBackRewardCost().GetCostItems();
            foreach (KnapsackItem item in lst)
            {
                if (item.GetItemType() == 1002)
                {
                    oldDiamond = oldDiamond - item.GetOffset();
                }
            }
            KnapsackManager.GetInstance().SetDiamond(oldDiamond);

            // Once the flags are set, the button and VIP hint are hidden and the growth fund data
            // is rebuilt; the rows are then rebound through RefreshItemList.
            mIsPurchased = true;
            WeakTipController.Create(LanguageManager.GetInstance().GetText("buy_growth_fund_success_tip"), true);
            mGrowthFundBtn.SetActive(false);
            mGrowthFundVipDsLab.gameObject.SetActive(false);

            ActivityDataManager.instance.SetIsBuyGrowthFun(true);
            ActivityDataManager.instance.UpdataGrowthFundData();
            mActData = ActivityDataManager.instance.GetDataByEventId(GROWTH_FUND_EVENT_ID);
            mBehavior.StartCoroutine(RefreshItemList());
        }




        /// <summary>
        /// Builds the header for the current event. It loads a per-event title prefab, fills
        /// event-specific labels for events 40 and 43, and shows the current target value. It then
        /// chooses the normal or new-player countdown, writes its first values and creates the
        /// timer once.
        /// </summary>
        protected void RefreshTitleUI()
        {
            // The prefab name is the prefix plus the event id, so event 40 loads
            // activityContentTitle_40. When nothing loads, the old title stays and the normal
            // countdown is used below.
            GameObject titleObj = AssetBundleLoad.Instance.LoadObject<GameObject>(ACTIVITY_CONTENT_TITLE_PREFAB_STR + mActData.eventId, ".prefab");
            if (null != titleObj)
            {
                BJUtility.ClearChild(mTitleObjPos);
                // The old title's recorded controls are dropped before the new one is recorded, so
                // later GetCtrl and GetLabel lookups resolve to the fresh instance.
                mBehavior.Remove("activityContentTitle");
                GameObject activityTitle = NGUITools.AddChild(mTitleObjPos, titleObj);
                mBehavior.RecordUI(activityTitle.transform, false);
            }

            if (GROWTH_FUND_EVENT_ID == mActData.eventId)
            {
                mGrowthFundBtn = mBehavior.GetCtrl("activity_growth_fund_btn");
                mGrowthFundVipDsLab = mBehavior.GetLabel("activity_growth_fund_vip_ds");
                mGrowthFundVipDsLab.text = string.Format(LanguageManager.GetInstance().GetText("growth_fund_vip_ds"), GlobalConfig.GetInstance().GetBuyPayBackRewardVipLevel());

                mGrowthFundBuyDesLab = mBehavior.GetLabel("growth_fund_buy_des");
                mGrowthFundBuyDesLab.text = LanguageManager.GetInstance().GetText("growth_fund_buy_des");

                mGrowth1000 = mBehavior.GetLabel("hd_czjj_1000");
                mGrowth1000.text = string.Format(LanguageManager.GetInstance().GetText("hd_czjj_1000"), 1000);

                mGrowth10000 = mBehavior.GetLabel("hd_czjj_10000");
                mGrowth10000.text = string.Format(LanguageManager.GetInstance().GetText("hd_czjj_1000"), 10000);

                // Once the fund is bought, the button and VIP hint are hidden and no click handler
                // is attached.
                if (mIsPurchased)
                {
                    mGrowthFundVipDsLab.gameObject.SetActive(false);
                    mGrowthFundBtn.SetActive(false);
                }
                else
                {

                    UIEventListener.Get(mGrowthFundBtn).onClick = OnBuyGrowthFund;
                }

                mGrowthFundBtnLab = mBehavior.GetLabel("activity_growth_fund_lab");
                mGrowthFundBtnLab.text = LanguageManager.GetInstance().GetText("growth_fund_btn_lab");
            }


            if (mActData.eventId == EVERY_BODY_BUY_REWARD)
            {
                UILabel label = mBehavior.GetLabel("Activity_every_buy_reward_desc");
                label.text = LanguageManager.GetInstance().GetText("Activity_every_buy_reward_desc");

                label = mBehavior.GetLabel("Activity_every_buy_reward_desc1");
                label.text = LanguageManager.GetInstance().GetText("Activity_every_buy_reward_desc1");

                label = mBehavior.GetLabel("Activity_every_buy_reward_desc2");
                label.text = LanguageManager.GetInstance().GetText("Activity_every_buy_reward_desc2");

                label = mBehavior.GetLabel("activity_growth_fund_lab");
                label.text = LanguageManager.GetInstance().GetText("mainTask__curTask_to_label");



                label = mBehavior.GetLabel("Activity_Cur_Value");
                // The value is shown as four digits: 7 becomes 0007, 45 becomes 0045 and 999
                // becomes 0999, while anything from 9999 up shows 9999. int.Parse throws if the
                // value is not numeric.
                int curValue = int.Parse(mActData.value);
                if (curValue >= 9999)
                {
                    label.text = "9999";
                }
                else if (curValue < 10)
                {
                    label.text = "000" + curValue;
                }
                else if (curValue < 100)
                {
                    label.text = "00" + curValue;
                }
                else if (curValue < 1000)
                {
                    label.text = "0" + curValue;
                }
                else
                {
                    label.text = mActData.value;
                }

                //购买按钮
                mGrowthFundBtn = mBehavior.GetCtrl("activity_growth_fund_btn");
                // For event 43 the same button broadcasts open_growth_fund_event instead of
                // buying.
                UIEventListener.Get(mGrowthFundBtn).onClick = OnGoToGrowthFund;
            }


            //curValue
            activityContentCurLabel = mBehavior.GetLabel("activityContentCurLabel");
            activityContentCurValue = mBehavior.GetLabel("activityContentCurValue");

            //倒计时
            mNormalUIObj = mBehavior.GetCtrl("normalUI");
            mTimerLabelDes = mBehavior.GetLabel("activityContentNormalActTime");
            mTimerLabel = mBehavior.GetLabel("activityContentNormalActTimeLabel");

            mNPUIObj = mBehavior.GetCtrl("newPlayerUI");
            mNPTimerDayLabel = mBehavior.GetLabel("activityContentNewPlayerActDayTime");
            mNPTimerTimeLabel = mBehavior.GetLabel("activityContentNewPlayerActTimeLabel");

            //活动描述
            mActDes = mBehavior.GetLabel("activityContentActDes");
            mActDesLabel = mBehavior.GetLabel("activityContentActDesLabel");
            mActDecPicObj = mBehavior.GetCtrl("activityContentActDesPicObj");


            mTimerLabelDes.text = LanguageManager.GetInstance().GetText("activity_title_timer_des");
            mActDes.text = LanguageManager.GetInstance().GetText("activity_content_title_des");
            mActDesLabel.text = LanguageManager.GetInstance().GetText(mConfig.activityKeyInfo);

            // Localized text may carry a unit after its last underscore, which is split off and
            // appended to the value. "Total_pts" gives the label "Total" and the suffix "pts";
            // text without an underscore keeps an empty suffix.
            string nowValueStr = LanguageManager.GetInstance().GetText(mActData.config.nowValueDes1);
            int lastIndex = nowValueStr.LastIndexOf("_");
            string label1Str = string.Empty;
            if (lastIndex >= 0)
            {
                label1Str = nowValueStr.Substring(lastIndex + 1);
                nowValueStr = nowValueStr.Substring(0, lastIndex);
            }



            activityContentCurLabel.text = nowValueStr;


            // The current value comes from the last entry of ItemLst, which must not be empty.
            ActivityRewardItemData itemData = mActData.ItemLst[mActData.ItemLst.Count - 1];
            mCurTargetData = mActData.FindDataByTargetIndex(itemData.targetIndex);



            activityContentCurValue.text = mCurTargetData.nowValue + label1Str;

            // The normal countdown is used when no title prefab loaded or the activity type is
            // normal; otherwise the new-player countdown targets endTime directly.
            if (null == titleObj || ActivityType.normal == mActData.type)
            {
                //普通时间
                TimeDel = NormalTimeDel;
                // A normal activity whose event time has passed counts to endTime with the end
                // text; one still running counts to endEventTime.
                if (IsActEventEnd())
                {
                    //半结束状态
                    IsEndTimerContinute = true;
                    mTargetTime = mActData.endTime;
                    mTimerLabelDes.text = LanguageManager.GetInstance().GetText("activity_title_timer_des_end");
                }
                else
                {
                    //活动进行中
                    IsEndTimerContinute = false;
                    mTargetTime = mActData.endEventTime;
                    mTimerLabelDes.text = LanguageManager.GetInstance().GetText("activity_title_timer_des");
                }


                NormalSpecialText();
                mNormalUIObj.SetActive(true);
                mNPUIObj.SetActive(false);
            }
            else
            {
                //新手时间
                TimeDel = NpTimeDel;
                IsEndTimerContinute = false;
                mTargetTime = mActData.endTime;
                mNormalUIObj.SetActive(false);
                mNPUIObj.SetActive(true);
            }

            // The remaining seconds split into whole days and a remainder: 90061 seconds gives 1
            // day and 3661 seconds for Timer.GetFormatTime. A negative total clamps the days to 0,
            // but the remainder keeps its sign.
            long leftTime = GetLeftTime();
            int day = (int)(leftTime / DAY_TIME);
            day = day >= 0 ? day : 0;
            long sencodeTime = leftTime % DAY_TIME;
            mTimerLabel.text = day + LanguageManager.GetInstance().GetText("activity_title_time_day") + " " + Timer.GetFormatTime(sencodeTime, false);
            mNPTimerTimeLabel.text = Timer.GetFormatTime(sencodeTime, false);
            mNPTimerDayLabel.text = day + string.Empty;



            // The timer is made only once, so later refreshes reuse it with the tick delegate
            // chosen first, while mTargetTime and the flag are still updated.
            if (null == mTimer)
            {
                mTimer = Timer.Create(mBehavior.gameObject, TimeDel, 1f, 1f);
                mTimer.StartTimer();
            }
        }

        void OnGoToGrowthFund(GameObject go)
        {
			EventNotificationCenter.GetInstance().Broadcast("open_growth_fund_event");
        }

        /// <summary>
        /// Shows the configured special text. An empty key hides the label, and a screen without
        /// the label is left untouched.
        /// </summary>
        void NormalSpecialText()
        {
            UILabel timeLabel = mBehavior.GetLabel("activityTitleSpecialTextLabel");
            if (null == timeLabel)
            {
                return;
            }

            string timeStr = mActData.config.specialText;
            if (string.IsNullOrEmpty(timeStr))
            {
                timeLabel.gameObject.SetActive(false);
            }
            else
            {
                timeLabel.text = LanguageManager.GetInstance().GetText(timeStr);
            }
        }

        void NewSpecialText()
        {
        }





        /// <summary>
        /// True when endEventTime is already before the current timestamp from BJUtility.
        /// </summary>
        bool IsActEventEnd()
        {
            return (mActData.endEventTime < BJUtility.GetCurrentTimeStamp());
        }

        /// <summary>
        /// After a reward claim the rows already exist, so this takes the rebind path of
        /// RefreshItemList.
        /// </summary>
        protected override void GetRewardSuccessCallBack()
        {
            mBehavior.StartCoroutine(RefreshItemList());
        }

        /// <summary>
        /// Coroutine. On the first run it hides the panel, creates one row per frame from the last
        /// ItemLst entry backward, repositions the grid, waits a frame and then fades the panel in
        /// over 0.3 seconds. Later runs fetch fresh event data and rebind each existing row in the
        /// same order.
        /// </summary>
        IEnumerator RefreshItemList()
        {
            if (GROWTH_FUND_EVENT_ID == mActData.eventId){
                // Event 40 clones its own row template instead of the one cached in InitView.
                mItemPreGo = mBehavior.GetCtrl("growth_fun_activityContentItem");
            }
            if (0 == mCurItemContr.Count)
            {
                if (scrollView)
                {
                    scrollView.panel.alpha = 0;
                }

                ActivityRewardItemData itemData = null;
                for (int i = 0; i < mActData.ItemLst.Count; i++)
                {
                    itemData = mActData.ItemLst[mActData.ItemLst.Count - 1 - i];
                    ActivityProgressTypeContentItem item = ActivityProgressTypeContentItem.Create(mActData.FindDataByTargetIndex(itemData.targetIndex), mGrid.gameObject, mItemPreGo, ItemBtnCallBack);
                    mCurItemContr.Add(item);


					string name = string.Empty;
					// Each row is named by its claim state, then its order. Claimable gives 1,
					// received gives 3 and any other state gives 2, followed by 10 plus orderId,
					// or 10 plus the loop index when orderId is negative. A claimable row with
					// orderId 5 is named 115.
					if (ActRecStateType.canReceive == itemData.recState){
						name = "1";
					}
					else if (ActRecStateType.cantReceive_received == itemData.recState){
						name = "3";
					}
					else{
						name = "2";
					}
					
					name += itemData.orderId >= 0? (10 + itemData.orderId):(10 + i);

                    item.SetName(name);
                    // Yielding after each row spreads the instantiation cost over frames.
                    yield return 0;
                }
                mGrid.repositionNow = true;
                // Waits one frame for the grid to reposition before the fade starts.
                yield return 0;
                if (scrollView)
                {
                    TweenAlpha tween = BJUtility.AddComponentIfNull<TweenAlpha>(scrollView.gameObject);
                    tween.from = 0;
                    tween.to = 1;
                    tween.duration = 0.3f;
                    tween.PlayForward();
                }
            }
            else
            {
                //刷新数据
                mActData = ActivityDataManager.instance.GetDataByEventId(mActData.eventId);

                for (int i = 0; i < mActData.ItemLst.Count; i++)
                {
                    ActivityRewardItemData itemData = mActData.ItemLst[mActData.ItemLst.Count - 1 - i];
                    mCurTargetData = mActData.FindDataByTargetIndex(itemData.targetIndex);
                    // Row i holds the entry at ItemLst.Count - 1 - i, the same mapping used when
                    // the rows were created.
                    mCurItemContr[i].Refresh(mCurTargetData);



					string name = string.Empty;
					if (ActRecStateType.canReceive == itemData.recState){
						name = "1";
					}
					else if (ActRecStateType.cantReceive_received == itemData.recState){
						name = "3";
					}
					else{
						name = "2";
					}
					name += itemData.orderId >= 0? (10 + itemData.orderId):(10 + i);
					mCurItemContr[i].SetName(name);
                }
                mGrid.repositionNow = true;
            }
        }


        /// <summary>
        /// Deactivates and then destroys the panel's game object, if it still exists.
        /// </summary>
        public override void OnClose()
        {
            if (null != mBehavior && null != mBehavior.gameObject)
            {
				mBehavior.gameObject.SetActive(false);
                GameObject.Destroy(mBehavior.gameObject);
            }
        }


        /// <summary>
        /// When the flag is set, an expiry re-targets endTime, clears the flag and shows the end
        /// text, so the countdown continues. Without the flag the timer stops and the end mask
        /// appears.
        /// </summary>
        protected void NormalActTimeEndHanler()
        {
            if (IsEndTimerContinute)
            {
                mTargetTime = mActData.endTime;
                IsEndTimerContinute = false;
                mTimerLabelDes.text = LanguageManager.GetInstance().GetText("activity_title_timer_des_end");
            }
            else
            {
                if (null != mTimer)
                {
                    mTimer.StopTimer();
                }
                mActEndMsk.SetActive(true);
            }
        }

        protected void NewPActTimeEndHanler()
        {
            if (null != mTimer)
            {
                mTimer.StopTimer();
            }
            mActEndMsk.SetActive(true);
        }


        /// <summary>
        /// Per-second tick for the new-player countdown: it ends the activity once the remaining
        /// time drops below -3, and otherwise updates the separate day and time labels.
        /// </summary>
        void NpTimeDel(float time)
        {
            long leftTime = GetLeftTime();
            int day = (int)(leftTime / DAY_TIME);
            day = day >= 0 ? day : 0;
            long sencodeTime = leftTime % DAY_TIME;

            if (leftTime < -END_ACTIVITY_DELAY)
            {
                NewPActTimeEndHanler();
            }
            else
            {
                mNPTimerDayLabel.text = day + string.Empty;
                mNPTimerTimeLabel.text = Timer.GetFormatTime(sencodeTime, false);
            }
        }

        /// <summary>
        /// Per-second tick for the normal countdown, with the same grace period; it updates the
        /// combined day and time label until expiry.
        /// </summary>
        void NormalTimeDel(float time)
        {
            long leftTime = GetLeftTime();
            int day = (int)(leftTime / DAY_TIME);
            day = day >= 0 ? day : 0;
            long sencodeTime = leftTime % DAY_TIME;

            if (leftTime < -END_ACTIVITY_DELAY)
            {
                NormalActTimeEndHanler();
            }
            else
            {
                mTimerLabel.text = day + LanguageManager.GetInstance().GetText("activity_title_time_day") + " " + Timer.GetFormatTime(sencodeTime, false);
            }
        }






        /// <summary>
        /// Reports the ended event id to whoever set mEndActDel; nothing happens when it is unset.
        /// </summary>
        protected void OnClickEndMask(GameObject go)
        {
            if (null != mEndActDel)
            {
                mEndActDel(mActData.eventId);
            }
        }





        //获取当前活动剩余时间，单位为秒
        public long GetLeftTime()
        {
            // Positive while the target is still ahead, negative once it has passed.
            long curTime = GameManager.GetInstance().GetCurrentTime();
            long leftTime = mTargetTime - curTime;
            return leftTime;
        }

        //获取当前活动的结束时间戳
        public string GetLeftTime(long time)
        {
            // Formats the given seconds timestamp as a yyyy.MM.dd date string.
            return string.Format("{0:yyyy.MM.dd}", BJUtility.ToDataTimeSec(time));
        }


    }
}
