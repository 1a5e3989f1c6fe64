/*
 * Builds a limited-time activity panel for holidayType 1, event 15. The constructor asks the
 * server for the event details. On success, the end time drives a countdown label, and each entry
 * under "targets" becomes an ActivityItemData with its own ActivityContentItemCtrl row in the
 * grid. A row claims its reward by itself and, on success, calls the parent's Refresh. Refresh ORs
 * every row's isCanReceive and reports the result through the delegate given to Create. A row's
 * button state and remaining count come from its finishNum, fetchNum and maxNum counters, and a
 * successful claim raises fetchNum by one.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using SystemDelegate;

namespace Base
{
    // 通用限时活动内容控制器，显示活动目标列表，达成信息及奖励领取，目前同暴击主宰
    public class ActivityContentController
    {
        /// <summary>
        /// Prefab name that Create passes to AssetBundleLoad to build the panel.
        /// </summary>
        private const string GUI_PATH = "ActivityContentObj";
        private LSharpBehavior mBehavior;
        protected UILabel mActDes;
        //活动截止到xx年xx月xx日
        protected UILabel mTimerLabel;
        protected UILabel mTimerLabelDes;
        //"活动剩余时间：
        protected UILabel mNPTimerDayLabel;
        protected UILabel mNPTimerTimeLabel;
        //如果是Normal 类型，显示mNormalUIObj,否则，为NP、显示mNPUIObj
        protected GameObject mNormalUIObj;
        //NP界面
        protected GameObject mNPUIObj;
        //活动内容描述
        protected UILabel mActDesLabel;
        //活动配置数据
        protected long mTargetTime;
        protected Timer mTimer;
        //活动截至
        protected GameObject mActEndMsk;
        //活动标题的池
        protected GameObject mTitleObjPos;
        //限时活动目标Item Go
        protected GameObject mItemPreGo;
        protected UIGrid mGrid;

        private UILabel mActiveCutOffValLab;
        private GameObject mTimeObj;
        private GameObject mSprite1;
        private GameObject mSprite2;

        private Vector3 pos1 = new Vector3(235f, 0, 0);
        private bool isFirst = true;
        private long mStartTime;
        private long mEndTime;
        /// <summary>
        /// Called with whether any row can currently be claimed, together with the event id 15.
        /// </summary>
        private BoolIntDelegate mNotifDel;

        /// <summary>
        /// Parsed targets in the order the server lists them; mLists holds the row controllers
        /// built from them in the same order.
        /// </summary>
        private List<ActivityItemData> mDatas = new List<ActivityItemData>();
        private List<ActivityContentItemCtrl> mLists = new List<ActivityContentItemCtrl>();

        public ActivityContentController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mItemPreGo = mBehavior.GetCtrl("activityContentItem");
            // The row template is hidden, and RefreshPanel shows only the clones made from it.
            mItemPreGo.SetActive(false);
            mGrid = mBehavior.GetGrid("activitContentGrid");
            mTitleObjPos = mBehavior.GetCtrl("activityTitleObjPos");
            mActEndMsk = mBehavior.GetCtrl("activityEndMask");
            mActEndMsk.SetActive(false);

            //--活动描述
            mActDes = mBehavior.GetLabel("activityContentActDes");
            mActDesLabel = mBehavior.GetLabel("activityContentActDesLabel");
            mTimerLabelDes = mBehavior.GetLabel("activityContentNormalActTime");
            mTimerLabel = mBehavior.GetLabel("activityContentNormalActTimeLabel");

            mTimerLabelDes.text = LanguageManager.GetInstance().GetText("activity_title_timer_des");
            mActDes.text = LanguageManager.GetInstance().GetText("activity_content_title_des");
            mActDesLabel.text = LanguageManager.GetInstance().GetText("activityChargeInfo");

            // The request goes out as soon as the controller is constructed, so the server reply
            // drives timer start and row creation.
            RequestActivityData();
        }

        /// <summary>
        /// Instantiates the panel prefab, parents it, fetches its controller and stores the
        /// notification delegate that Refresh later uses.
        /// </summary>
        public static ActivityContentController Create(GameObject parent, BoolIntDelegate dele)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
           
            NGUIUtility.SetParent(obj, parent);
            ActivityContentController ret = BaseBehavior.GetControllerObj<ActivityContentController>(obj);
            ret.mNotifDel = dele;
            return ret;
        }
      
        //----------------------------自定义方法-------
        private void RequestActivityData()
        {
            // The failure handler is empty, so a failed request leaves the panel with no rows and
            // no countdown.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_VENT_DETAILS, new NetDelegate(RequestActDataSuccess), RequestActDataFail);
            command.AddField("holidayType", 1);
            command.AddField("eventId", 15);
            SocketManager.GetInstance().Send(command);
        }

        private void RequestActDataSuccess(JsonValue json)
        {
            JsonValue dataJson = json.Get("eventJo");
            // A reply without "eventJo" is dropped: no timer starts and no rows are built.
            if (dataJson.IsNull())
            {
                return;
            }
            // The times are kept as longs and compared with GameManager's current time.
            // RefreshTime treats their difference as seconds.
            mStartTime = dataJson.Get("beginTime").GetLong();
            mEndTime = dataJson.Get("endTime").GetLong();
            // The countdown starts before the targets are parsed.
            InitTimer();
            JsonValue curJsons = dataJson.Get("targets");
            // Each element of "targets" becomes one ActivityItemData appended to mDatas;
            // RefreshPanel then makes rows for the whole list.
            for (int i = 0; i < curJsons.GetLength(); i++)
            {
                JsonValue itemJson = curJsons.Get(i);
                ActivityItemData itemData = new ActivityItemData(itemJson);
                mDatas.Add(itemData);
            }
            RefreshPanel();
        }

        private void RequestActDataFail(JsonValue json)
        {
        }

        /// <summary>
        /// ORs the claim flags of all rows: flags false, true, false give true, and no rows give
        /// false. The result goes to the delegate and the grid is laid out again.
        /// </summary>
        public void Refresh()
        {
            bool canReceive = false;
            foreach (var item in mLists)
            {
                canReceive |= item.isCanReceive;
            }
            if (mNotifDel != null)
            {
                // 15 matches the eventId used in both the detail and reward requests.
                mNotifDel(canReceive,15);
            }
            mGrid.repositionNow = true;
        }

        /// <summary>
        /// Creates one row per parsed target under the grid; each row receives this controller so
        /// it can call Refresh after a claim.
        /// </summary>
        private void RefreshPanel()
        {
            foreach (var item in mDatas)
            {
                ActivityContentItemCtrl ctrl = ActivityContentItemCtrl.Create(this, item, mItemPreGo, mGrid.gameObject);
                mLists.Add(ctrl);
            }
            mGrid.repositionNow = true;
        }

        /// <summary>
        /// 活动计时器初始化，设置在固定的时间刷新
        /// </summary>
        private void InitTimer()
        {
            // Creates a Timer on the panel's GameObject with RefreshTime as its callback and
            // starts it; the float argument passed to the callback is not read.
            Timer.Create(mBehavior.gameObject, RefreshTime).StartTimer();
        }

        private void RefreshTime(float noUse)
        {
            string formatStr = LanguageManager.GetInstance().GetText("remain_days_format");
            // Remaining seconds are split into days and a clock. For t = 93784, TimeSpan gives 1
            // day, which is formatted through "remain_days_format", followed by "02:03:04".
            if (mEndTime - GameManager.GetInstance().GetCurrentTime() > 0)
            {
                long t = mEndTime - GameManager.GetInstance().GetCurrentTime();
                TimeSpan ts = TimeSpan.FromSeconds(t);
                mTimerLabel.text = string.Format(formatStr, ts.Days) + string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
            }
            else
            {
                // At or after the end time the label shows zero time without the day part.
                mTimerLabel.text = "00:00:00";
            }
        }

        public void Close()
        {
            // Guards against a missing behavior or object, deactivates the panel, then destroys
            // it.
            if (mBehavior != null && mBehavior.gameObject != null)
            {
                mBehavior.gameObject.SetActive(false);
                GameObject.Destroy(mBehavior.gameObject);
            }
        }

        public GameObject GetGameObject()
        {
            return mBehavior.gameObject;
        }
    }

    /// <summary>
    /// One activity target parsed from a JSON object; the three counters decide how the matching
    /// row's button looks.
    /// </summary>
    public class ActivityItemData
    {
        //第几个行为
        public int targetIndex;
        //第几条记录
        public int orderId;
        //完成需要的目标值,比如累计消费DR数量
        public int targetValue;
        /// <summary>
        /// maxNum is the claim limit ("targetFetchMaxNum"), fetchNum the claims already made, and
        /// finishNum the completions reached.
        /// </summary>
        public int maxNum;
        public int fetchNum;
        public int finishNum;
        public RewardInfo rewardInfo;
        public ActivityItemData(JsonValue json)
        {
            targetIndex = json.Get("targetIndex").GetInt();
            orderId = json.Get("orderId").GetInt();
            targetValue = json.Get("targetValue").GetInt();
            // RewardInfo is built from the same target object, so the reward fields sit beside the
            // counters in the JSON.
            rewardInfo = new RewardInfo(json);
            maxNum = json.Get("targetFetchMaxNum").GetInt();
            fetchNum = json.Get("targetFetchNum").GetInt();
            finishNum = json.Get("targetFinishNum").GetInt();
        }

        /// <summary>
        /// Plain setters that overwrite a counter.
        /// </summary>
        public void SetFetchNum(int num)
        {
            fetchNum = num;
        }
        public void SetFinishNum(int num)
        {
            finishNum = num;
        }
    }

    /// <summary>
    /// One row of the activity panel. It shows the target value, the reward icons, the claims left
    /// and one of three buttons. It sends its own claim request and reports back to its parent
    /// controller.
    /// </summary>
    public class ActivityContentItemCtrl
    {
        private LSharpBehavior mBehavior;
        private ActivityItemData mData;
        public const string activityRewardItemIcon = "ActivityRewardItemIcon";
 
        private GameObject mAbleBtnObj;
        private UISprite mActivityRewardItem_Btn_bg;
        private GameObject mDoneBtnObj;
        private GameObject mUnDoneBtnObj;
        private UILabel mAblebtnLabel;
        private UILabel mUnDoneBtnLabel;
        private UILabel mDoneBtnLabel;
        private GameObject content;
        //Common Content 
        protected UITable mTabel;
        protected GameObject mRewardIconPrefab;
        protected List<KnapsackItem> mItemIconDatas = new List<KnapsackItem>();
        protected UILabel mRemainLab;
        //------
        protected UILabel mTitleLabel;
        protected UILabel mTitleLabelVale;
        protected UILabel mNowValueDes;
        protected UILabel mNowValueValue;
        protected UISprite mNowIcon;
        protected UISprite mMoreIcon;
        protected UILabel mMoreValueDes1;
        protected UILabel mMoreValueDes2;
        protected UILabel mMoreValue;
        protected UILabel mUnDoneGrayBtnLabel;
        protected GameObject mUnDoneBtnAbleObj;
        protected GameObject mUnDoneBtnUnAbleObj;
        protected GameObject mItemLightBg;
        protected GameObject mItemDarkBg;
        public IntDelegate btnActDel;

        private ActivityContentController mParentCtr;
        public bool isCanReceive;
        //领不了，改变点击功能
        private bool isCanClick = true;
        

        public ActivityContentItemCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            //bottom
            mItemLightBg = mBehavior.GetCtrl("activityContentItembg_light");
            mItemDarkBg = mBehavior.GetCtrl("activityContentItembg_dark");

            mNowValueDes = mBehavior.GetLabel("activityContentItemCurLabel");
            mNowValueValue = mBehavior.GetLabel("activityContentItemCurValue");
            mNowIcon = mBehavior.GetSprite("activityContentItemCurIcon");
            mMoreValueDes1 = mBehavior.GetLabel("activityContentItemMoreLabel");
            mMoreValueDes2 = mBehavior.GetLabel("activityContentItemMoreGetLabel");
            mMoreValue = mBehavior.GetLabel("activityContentItemMoreValue");
            mMoreIcon = mBehavior.GetSprite("activityContentItemMoreIcon");
            mUnDoneGrayBtnLabel = mBehavior.GetLabel("activityContentItemBtnUnDoneGrayLabel");
            //--------------
            mRemainLab = mBehavior.GetLabel("remain_time_lab");
            mTitleLabel = mBehavior.GetLabel("activityContentItemTitleLabel");
            mTitleLabel.text = LanguageManager.GetInstance().GetText("activityCharageTitle");
            mTitleLabelVale = mBehavior.GetLabel("activityContentItemTitleLabelValue");
            //3 reward Icon
            mRewardIconPrefab = mBehavior.GetCtrl("actComKnapsackItem");
            mRewardIconPrefab.SetActive(false);
            //Ui
            mAblebtnLabel = mBehavior.GetLabel("activityContentItemBtnLabel");
            mUnDoneBtnLabel = mBehavior.GetLabel("activityContentItemBtnUnDoneLabel");
            mTabel = mBehavior.GetTabel("activityContentItemTable");
            mAbleBtnObj = mBehavior.GetCtrl("activityContentItemBtnAble");
            mDoneBtnObj = mBehavior.GetCtrl("activityContentItemBtnDone");
            mUnDoneBtnObj = mBehavior.GetCtrl("activityContentItemBtnUnDone");
            mUnDoneBtnAbleObj = mBehavior.GetCtrl("activityContentItemBtnUnDoneBg");
            mUnDoneBtnUnAbleObj = mBehavior.GetCtrl("activityContentItemBtnUnDoneBgGray");
            mAblebtnLabel.text = LanguageManager.GetInstance().GetText("activity_receive_btn");
            mUnDoneBtnLabel.text = LanguageManager.GetInstance().GetText("SummerDayChargeItemBtnUnDoneLabel");
            mUnDoneGrayBtnLabel.text = LanguageManager.GetInstance().GetText("SummerDayChargeItemBtnUnDoneLabel");
            // The claimable button sends a claim; the active background of the not-done button
            // opens the diamond purchase. The gray background gets no handler.
            UIEventListener.Get(mAbleBtnObj.gameObject).onClick = OnClickAbleBtn;
            UIEventListener.Get(mUnDoneBtnAbleObj.gameObject).onClick = OnClickUnDoneBtn;
           
        }

        /// <summary>
        /// Activates the clone and sets mParentCtr before Init, so a later claim can reach the
        /// parent.
        /// </summary>
        public static ActivityContentItemCtrl Create(ActivityContentController ctr, ActivityItemData data, GameObject pre, GameObject parent)
        {
            GameObject obj = NGUITools.AddChild(parent, pre);
            obj.SetActive(true);
            ActivityContentItemCtrl ret = BaseBehavior.GetControllerObj<ActivityContentItemCtrl>(obj);
            ret.mParentCtr = ctr;
            ret.Init(data);
            return ret;
        }

        private void Init(ActivityItemData data)
        {
            mData = data;
            // The localized "activityCharageValue" text is used as a format string with
            // targetValue as {0}.
            mTitleLabelVale.text = string.Format(LanguageManager.GetInstance().GetText("activityCharageValue"), mData.targetValue);
            mItemIconDatas = mData.rewardInfo.GetItems();
            RefreshRewards();
            RefreshBtn();
        }

        protected void RefreshRewards()
        {
            // Clears the table first, so icons from an earlier call don't stay next to the new
            // ones.
            BJUtility.ClearChild(mTabel.gameObject);

            for (int i = 0; i < mItemIconDatas.Count; i++)
            {
                var obj = KnapsackItemController.Create(mRewardIconPrefab, mTabel.gameObject, mItemIconDatas[i], false, false);
                KnapsackIconView view = obj.GetComponentInChildren<KnapsackIconView>();

                //鉴定台
                RefreshEquipStar(mItemIconDatas[i], obj);
            }
            mTabel.repositionNow = true;
        }

        /// <summary>
        /// For items whose type id is an equipment id with a known equipment config, the icon's
        /// controller gets that equipment's star value. Other items are left as created.
        /// </summary>
        protected void RefreshEquipStar(KnapsackItem item, GameObject itemObj)
        {
            KnapsackItemController ctrl = BaseBehavior.GetControllerObj<KnapsackItemController>(itemObj);
            int id = item.GetItemType();
            if (GlobalConfig.GetInstance().IsEquipmentById(id))
            {
                HeroEquipmentConfig mEquip = HeroManager.GetInstance().GetEquipmentByType(id);
                if (mEquip != null)
                {
                    ctrl.RefreshEquipmentStar(mEquip.GetStar(), "xx|");
                }
            }
        }

        public void OnClickAbleBtn(GameObject obj)
        {
            if (isCanClick)
            {
                // The flag drops before sending and only comes back in Success or Fail. The
                // no_mask block type is set on the command.
                isCanClick = false;
                SocketNetCommand mNetCmd1 = new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_REWARD, new NetDelegate(Success), Fail);
                mNetCmd1.AddField("holidayType", 1);
                mNetCmd1.AddField("eventId", 15);
                mNetCmd1.AddField("targetIndex", mData.targetIndex);
                mNetCmd1.SetBlockType(BlockType.no_mask);
                SocketManager.GetInstance().Send(mNetCmd1);
            }
        }

        private void Success(JsonValue json)
        {
            isCanClick = true;
            // The local claim count is raised by one instead of reading a count from the reply,
            // and the button state is then recomputed from it.
            mData.fetchNum += 1;
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            RefreshBtn();
            if (mParentCtr != null)
            {
                // Lets the parent recompute whether any row is still claimable.
                mParentCtr.Refresh();
            }
        }

        private void Fail(JsonValue json)
        {
            isCanClick = true;
            RefreshBtn();
        }

        public void OnClickUnDoneBtn(GameObject obj)
        {
            //then to shopping
            KnapsackBuyFactory.GetInstance().CreateBuyDiamond();
        }

        protected void RefreshBtn()
        {
            // Claims left are maxNum minus fetchNum, so with a limit of 3 and 1 claim the label
            // formats 2.
            mRemainLab.text = string.Format(LanguageManager.GetInstance().GetText("activityCharageRemainLab"), mData.maxNum - mData.fetchNum);
            // The three checks run in order and a later match overrides an earlier one. Every
            // combination of counters matches at least one. For targetIndex 1: finish 2, fetch 1,
            // max 3 shows claimable and names the row "1011". Finish 1, fetch 1, max 3 shows
            // not-done as "2011". Fetch 3, max 3 shows done as "3011" even when finish is higher.
            if (mData.finishNum > mData.fetchNum)
            {
                //满足
                mAbleBtnObj.SetActive(true);
                mDoneBtnObj.SetActive(false);
                mUnDoneBtnObj.SetActive(false);
                mBehavior.gameObject.name = "10" + (10 + mData.targetIndex);
                isCanReceive = true;
            }
            if (mData.finishNum <= mData.fetchNum && mData.maxNum > mData.fetchNum)
            {
                //不满足
                mAbleBtnObj.SetActive(false);
                mDoneBtnObj.SetActive(false);
                mUnDoneBtnObj.SetActive(true);
                mBehavior.gameObject.name = "20" + (10 + mData.targetIndex);
                isCanReceive = false;
            }
            if (mData.maxNum <= mData.fetchNum) {
                //不满足
                mAbleBtnObj.SetActive(false);
                mDoneBtnObj.SetActive(true);
                mUnDoneBtnObj.SetActive(false);
                mBehavior.gameObject.name = "30" + (10 + mData.targetIndex);
                isCanReceive = false;
            }
        }
    }
}
