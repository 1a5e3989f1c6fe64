/*
 * Builds the screens for a holiday activity. MetialExchangePanelController asks the server for one
 * event's details and fills a date range, a countdown timer and exchange rows. For event 13 it
 * also keeps a grid of cost-item counts, which each row can ask it to recount.
 * ActivityHolidayContentController reads a list of FestivalEventRewardData from
 * ActivityDataManager and creates one ActivityHolidayConItemController per entry. Each item
 * controller works out its claim state from counters shared through ActivityDataManager.instance
 * and shows one button object. After a successful claim it bumps the local use count and calls
 * back so the content controller refreshes every row and the parent's tip flag.
 */
using System;
using System.Collections.Generic;
using SystemDelegate;

namespace Base
{
    /// <summary>
    /// Instances come from Create, which loads the GUI_PATH prefab and gets this controller through
    /// BaseBehavior.GetControllerObj. The widgets resolved in the constructor are used later
    /// without null checks.
    /// </summary>
    public class MetialExchangePanelController
    {
        private const string GUI_PATH = "ExchangeActivityObj";

        /// <summary>
        /// Holds one object per costTypes entry and is filled the first time RefreshCurCost finds
        /// the grid empty. Later calls walk this array instead of rebuilding it.
        /// </summary>
        private UnityEngine.GameObject[] mExchangeCostItems;

        private LSharpBehavior mBehavior = null;

        private SystemDelegate.BoolIntDelegate mNotifDele = null;

        /// <summary>
        /// Filled from the response's exchangeInfo array in server order, and RefreshExchangePanel
        /// makes one row per entry.
        /// </summary>
        protected List<ActivityExchangeInfo> mItemDatas = new List<ActivityExchangeInfo>();

        /// <summary>
        /// Maps each record's id to its count from the response; a repeated id keeps the last count
        /// read.
        /// </summary>
        public Dictionary<int, int> mExchangeRecord = new Dictionary<int, int>();

        /// <summary>
        /// Lists the distinct cost item types across all exchange entries, in first-seen order. For
        /// example, entries costing [A, B] and [B, C] give [A, B, C].
        /// </summary>
        public List<int> costTypes = new List<int>();

        private UnityEngine.GameObject mExchangeCostItemGrid = null;

        private UnityEngine.GameObject mExchangeCostItem = null;

        protected List<ActivityExchangeItemController> mExchangeItemList = new List<ActivityExchangeItemController>();

        private UnityEngine.GameObject mListGrid = null;

        private UnityEngine.GameObject mPreItem = null;

        private UnityEngine.GameObject mTimeObj = null;

        private UnityEngine.GameObject mSprite1 = null;

        private UnityEngine.GameObject mSprite2 = null;

        /// <summary>
        /// Applied to mTimeObj's local position only for events other than 13, and only on the
        /// first RefreshCurCost.
        /// </summary>
        private UnityEngine.Vector3 pos1 = new UnityEngine.Vector3(235, 0, 0);

        /// <summary>
        /// Cleared after the first RefreshCurCost, so the intro text, sprite choice and time
        /// repositioning are set only once per panel.
        /// </summary>
        private bool isFirst = true;

        private UILabel mPartDayLab = null;

        private UILabel mPartEndLab = null;

        private UILabel mActiveCutOffValLab = null;

        private UILabel mIntroduceLab = null;

        protected long mStartTime;

        /// <summary>
        /// RefreshTime subtracts GameManager's current time from this and passes the result to
        /// TimeSpan.FromSeconds, so both values are read as seconds.
        /// </summary>
        protected long mEndTime;

        /// <summary>
        /// Set by RequestActivityData. It picks the branch in RefreshCurCost and is passed back
        /// through the notify delegate.
        /// </summary>
        public int mEventId;

        public MetialExchangePanelController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
            this.mPartDayLab = this.mBehavior.GetLabel("holiday_act_part_day_time");
            this.mPartEndLab = this.mBehavior.GetLabel("holiday_act_part_time1");
            this.mActiveCutOffValLab = this.mBehavior.GetLabel("active_cutoff_val_lab");
            this.mPreItem = this.mBehavior.GetCtrl("exchangItem");
            this.mListGrid = this.mBehavior.GetCtrl("ExchangeGrid");
            this.mExchangeCostItemGrid = this.mBehavior.GetCtrl("ExchangeCostItemGrid");
            this.mExchangeCostItem = this.mBehavior.GetCtrl("ExchangeCostItem");
            this.mTimeObj = this.mBehavior.GetCtrl("time_obj");
            this.mSprite1 = this.mBehavior.GetCtrl("exchange_sprite_1");
            this.mSprite2 = this.mBehavior.GetCtrl("exchange_sprite_2");
            this.mIntroduceLab = this.mBehavior.GetLabel("activity_introduce_des_lab");
        }

        /// <summary>
        /// Requests event 13 when isMaterial is true and 14 otherwise. The delegate is stored after
        /// the request is sent, and RefreshExchangePanel checks it for null before calling it.
        /// </summary>
        public static MetialExchangePanelController Create(UnityEngine.GameObject parent, bool isMaterial, SystemDelegate.BoolIntDelegate dele)
        {
            UnityEngine.GameObject createObject = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NGUIUtility.SetParent(createObject, parent);
            MetialExchangePanelController tmp = BaseBehavior.GetControllerObj<MetialExchangePanelController>(createObject);
            int _id = isMaterial ? 13 : 14;
            tmp.RequestActivityData(_id);
            tmp.mNotifDele = dele;
            return tmp;
        }

        /// <summary>
        /// Sends holidayType 1 with the event id. The reply goes to RequestActDataSuccess or to the
        /// empty failure handler.
        /// </summary>
        private void RequestActivityData(int eventId)
        {
            this.mEventId = eventId;
            SocketNetCommand cmd = new SocketNetCommand(
                NetProtocol.OTHER_ACTIVITY_GET_VENT_DETAILS,
                new NetDelegate(this.RequestActDataSuccess),
                new NetDelegate(this.RequestActDataFail)
            );
            cmd.AddField("holidayType", 1);
            cmd.AddField("eventId", this.mEventId);
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Parses the reply in a fixed order: date label and timer, then exchange entries and cost
        /// types, then records, then the panel build that needs all of them.
        /// </summary>
        private void RequestActDataSuccess(JsonValue json)
        {
            JsonValue eventJo = json.Get("eventJo");
            // Without eventJo nothing is shown: no dates, no timer and no rows.
            if (eventJo.IsNull())
            {
                return;
            }

            this.mStartTime = eventJo.Get("beginTime").GetLong();
            this.mEndTime = eventJo.Get("endTime").GetLong();

            // Both dates use the localized "normal_time_form" pattern and are joined with a dash
            // on the cutoff label.
            string strBeginTime = BJUtility.ConvertLongDateTime(this.mStartTime).ToString(LanguageManager.GetInstance().GetText("normal_time_form"));
            string strEndTime = BJUtility.ConvertLongDateTime(this.mEndTime).ToString(LanguageManager.GetInstance().GetText("normal_time_form"));

            this.mActiveCutOffValLab.text = String.Format("{0}-{1}", strBeginTime, strEndTime);
            // The timer starts before the rows exist and only needs mEndTime, which is already
            // set.
            InitTimer();

            JsonValue exchangeInfo = eventJo.Get("exchangeInfo");
            for (int i = 0; i < exchangeInfo.GetLength(); i++)
            {
                JsonValue exchangeInfoItem = exchangeInfo.Get(i);
                ActivityExchangeInfo itemInfo = new ActivityExchangeInfo();
                itemInfo.Init(exchangeInfoItem);
                foreach (KnapsackItem item in itemInfo.costItems)
                {
                    // The IndexOf check keeps costTypes free of duplicates.
                    if (this.costTypes.IndexOf(item.GetItemType()) < 0)
                    {
                        this.costTypes.Add(item.GetItemType());
                    }
                }

                this.mItemDatas.Add(itemInfo);
            }

            JsonValue exchangeRecord = eventJo.Get("exchangeRecord");
            for (int i = 0; i < exchangeRecord.GetLength(); i++)
            {
                JsonValue exchangeRecordItem = exchangeRecord.Get(i);
                // Assigning through the indexer overwrites rather than throws when an id repeats.
                this.mExchangeRecord[exchangeRecordItem.Get("id").GetInt()] = exchangeRecordItem.Get("count").GetInt();
            }

            this.RefreshExchangePanel();
        }

        /// <summary>
        /// A failed request is ignored, so the panel keeps the prefab's default labels and has no
        /// rows.
        /// </summary>
        private void RequestActDataFail(JsonValue json)
        {
        }

        /// <summary>
        /// For event 13 this shows how many of each cost item the player owns. Every other event
        /// hides the cost grid. Rows also receive this method as updataCurCostNum so they can
        /// trigger a recount.
        /// </summary>
        private void RefreshCurCost()
        {
            if(this.mEventId == 13)
            {
                if (this.isFirst)
                {
                    this.mIntroduceLab.text = LanguageManager.GetInstance().GetText("mat_introduce_des_lab");
                    this.mSprite1.SetActive(true);
                    this.mSprite2.SetActive(false);
                    this.isFirst = false;
                }
                // An empty grid is the "not built yet" test. After the first build, the else
                // branch only rewrites the count labels.
                if (0 == this.mExchangeCostItemGrid.transform.childCount)
                {
                    int i = 0;
                    // The array is sized to costTypes.Count, so it has exactly one slot per
                    // distinct cost type.
                    this.mExchangeCostItems = new UnityEngine.GameObject[this.costTypes.Count];
                    foreach (int costItemType in this.costTypes)
                    {
                        UnityEngine.GameObject costItemObj = UnityEngine.Object.Instantiate(this.mExchangeCostItem);
                        NGUIUtility.SetParent(costItemObj, this.mExchangeCostItemGrid);
                        costItemObj.SetActive(true);
                        costItemObj.GetComponent<KnapsackIconView>().Refresh(costItemType, false);
                        // The object name stores the item type so the update branch can get it
                        // back with Int32.Parse.
                        costItemObj.name = costItemType.ToString();
                        this.mExchangeCostItems[i] = costItemObj;
                        UILabel itemCountLab = costItemObj.transform.Find("ExchangeCostLab").GetComponent<UILabel>();
                        itemCountLab.text = KnapsackManager.GetInstance().GetItemNum(costItemType).ToString();
                        i++;
                    }

                    // Asks the UIGrid to lay out the newly added children.
                    this.mExchangeCostItemGrid.GetComponent<UIGrid>().repositionNow = true;
                }
                else
                {
                    // Relies on mExchangeCostItems from the earlier build, matched to the grid's
                    // existing children.
                    foreach (UnityEngine.GameObject costItemObj in this.mExchangeCostItems)
                    {
                        UILabel itemCountLab = costItemObj.transform.Find("ExchangeCostLab").GetComponent<UILabel>();
                        itemCountLab.text = KnapsackManager.GetInstance().GetItemNum(Int32.Parse(costItemObj.name)).ToString();
                    }
                }
            }
            else
            {
                if (this.isFirst)
                {
                    this.mIntroduceLab.text = LanguageManager.GetInstance().GetText("exc_introduce_des_lab");
                    this.mSprite1.SetActive(false);
                    this.mSprite2.SetActive(true);
                    this.mTimeObj.transform.localPosition = pos1;
                    this.isFirst = false;
                }
                // For other events the grid is hidden on every call, not just the first.
                this.mExchangeCostItemGrid.SetActive(false);
            }
        }

        /// <summary>
        /// Updates the cost counts on every call but builds exchange rows only while
        /// mExchangeItemList is empty, so a later call cannot duplicate rows.
        /// </summary>
        private void RefreshExchangePanel()
        {
            this.RefreshCurCost();

            if (this.mExchangeItemList.Count == 0)
            {
                // The template stays active while rows are created from it and is hidden again
                // right after.
                this.mPreItem.SetActive(true);
                bool isCanExchange = false;
                foreach (ActivityExchangeInfo itemData in this.mItemDatas)
                {
                    ActivityExchangeItemController entry =
                        ActivityExchangeItemController.Create(this, itemData, this.mPreItem, this.mListGrid);
                    entry.updataCurCostNum = new VoidDelegate(RefreshCurCost);
                    // OR-ing the results makes the notification true if at least one row can
                    // exchange.
                    isCanExchange |= entry.IsCanExchange();
                    this.mExchangeItemList.Add(entry);
                }

                this.mPreItem.SetActive(false);

                if (null != this.mNotifDele)
                {
                    this.mNotifDele(isCanExchange, mEventId);
                }

                // Asks the list grid to lay out the new rows.
                this.mListGrid.GetComponent<UIGrid>().repositionNow = true;
            }
        }

        /// <summary>
        /// Stops at the first row that can exchange and reports true. With no such row, or no rows
        /// at all, it reports false.
        /// </summary>
        public void RefreshNotif()
        {
            for (int i = 0; i < mExchangeItemList.Count; i++)
            {
                if (this.mExchangeItemList[i].IsCanExchange())
                {
                    if (null != this.mNotifDele)
                    {
                        this.mNotifDele(true, mEventId);
                    }
                    return;
                }
            }

            if (null != this.mNotifDele)
            {
                this.mNotifDele(false, mEventId);
            }
        }

        private void InitTimer()
        {
            // The timer is attached to the panel's own game object, and each tick calls
            // RefreshTime.
            Timer timer = Timer.Create(this.mBehavior.gameObject, new Timer.TimeTickDel(this.RefreshTime));
            timer.StartTimer();
        }

        /// <summary>
        /// Splits the remaining seconds into days and a clock time. For example, 90061 seconds
        /// gives 1 day and 01:01:01. ts.Hours excludes whole days, so the two labels do not
        /// overlap. At or after the end time it shows an empty day label and "00:00:00".
        /// </summary>
        private void RefreshTime(float noUse)
        {
            string partDayFormat = LanguageManager.GetInstance().GetText("remain_days_format");

            if (this.mEndTime - GameManager.GetInstance().GetCurrentTime() > 0)
            {
                long nDiff = this.mEndTime - GameManager.GetInstance().GetCurrentTime();
                TimeSpan ts = TimeSpan.FromSeconds(nDiff);

                this.mPartDayLab.text = string.Format(partDayFormat, ts.Days);
                this.mPartEndLab.text = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
            }
            else
            {
                this.mPartDayLab.text = string.Empty;
                this.mPartEndLab.text = "00:00:00";
            }
        }

        /// <summary>
        /// Deactivates the object before destroying it so it disappears at once, and does nothing
        /// if the behavior or its object is gone.
        /// </summary>
        public void Close()
        {
            if (null != this.mBehavior && null != this.mBehavior.gameObject)
            {
                this.mBehavior.gameObject.SetActive(false);
                UnityEngine.Object.Destroy(this.mBehavior.gameObject);
            }
        }

        /// <summary>
        /// Returns null when there is no behavior.
        /// </summary>
        public UnityEngine.GameObject GetGameObject()
        {
            if (null != this.mBehavior)
            {
                return this.mBehavior.gameObject;
            }
            return null;
        }
    }

    /// <summary>
    /// Drives one reward row. Exactly one of four objects ends up visible: the able button, the
    /// gray unable button, the pay ("undone") button or the done marker. The RECHARGE_COUNT case
    /// where all limits are used up is the exception: it shows the done marker and the pay button
    /// together.
    /// </summary>
    public class ActivityHolidayConItemController
    {
        private LSharpBehavior mBehavior = null;

        private UILabel mActivityItemTitle = null;

        private UILabel mAbelBtnLabel = null;

        private UILabel mUnDoneBtnLab = null;

        private UILabel mUnabelBtnLab = null;

        //buypanel
        private UILabel mNowPricrVal = null;

        private UILabel mBeforePricrVal = null;

        /// <summary>
        /// Shows the remaining-use count for BUY_ITEM and RECHARGE_COUNT entries and is hidden for
        /// every other type.
        /// </summary>
        private BJLanguageTextPair mActLimitBuyTime = null;

        private UnityEngine.GameObject mAbelBtn = null;

        private UnityEngine.GameObject mUnabelBtn = null;

        private UnityEngine.GameObject mUnDoneBtn = null;

        private UnityEngine.GameObject mDoneObj = null;

        private UnityEngine.GameObject mGrid = null;

        private UnityEngine.GameObject mPreRewardItem = null;

        private UnityEngine.GameObject mPriceObj = null;

        /// <summary>
        /// Copied from festivalType only in Init, not in Refresh. OnClickAbleBtn compares it with
        /// 2, and RefreshBtns compares it with RECHARGE_COUNT.
        /// </summary>
        private int mType;

        /// <summary>
        /// The price object goes to mPos1 when the reward has more than one item and to mPos2
        /// otherwise.
        /// </summary>
        private UnityEngine.Vector3 mPos1 = new UnityEngine.Vector3(180, 12, 0);
        private UnityEngine.Vector3 mPos2 = new UnityEngine.Vector3(-24, 12, 0);

        private FestivalEventRewardData mData;

        public SystemDelegate.VoidDelegate onClick = null;

        /// <summary>
        /// Resolves the widgets by name and hooks the click handlers once per instance.
        /// </summary>
        public ActivityHolidayConItemController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
            this.mActivityItemTitle = this.mBehavior.GetLabel("activityItemTitle");
            this.mAbelBtnLabel = this.mBehavior.GetLabel("activityContentItemBtnLabel");
            this.mUnDoneBtnLab = this.mBehavior.GetLabel("activityContentItemBtnUnDoneLabel");
            this.mUnabelBtnLab = this.mBehavior.GetLabel("activityContentItemBtnUnDoneGrayLabel");
            this.mGrid = this.mBehavior.GetCtrl("ItemRewardGrid");
            this.mPreRewardItem = this.mBehavior.GetCtrl("activityItemRewardPre");
            this.mAbelBtn = this.mBehavior.GetCtrl("activityContentItemBtnAble");
            this.mUnabelBtn = this.mBehavior.GetCtrl("activityContentItemBtnUnDoneBgGray");
            this.mUnDoneBtn = this.mBehavior.GetCtrl("activityContentItemBtnUnDoneBg");
            this.mDoneObj = this.mBehavior.GetCtrl("activityContentItemBtnDone");

            this.mNowPricrVal = this.mBehavior.GetLabel("nowPricrVal");
            this.mBeforePricrVal = this.mBehavior.GetLabel("beforePricrVal");
            this.mActLimitBuyTime = this.mBehavior.GetTextPair("actLimitBuyTime");
            this.mPriceObj = this.mBehavior.GetCtrl("price_obj");

            this.AddListener();
        }

        /// <summary>
        /// Reparents the given object itself rather than a copy, then initialises it with the data.
        /// </summary>
        public static ActivityHolidayConItemController Create(FestivalEventRewardData data, UnityEngine.GameObject pre, UnityEngine.GameObject parent)
        {
            NGUIUtility.SetParent(pre, parent);
            ActivityHolidayConItemController ctr = BaseBehavior.GetControllerObj<ActivityHolidayConItemController>(pre);
            ctr.Init(data);
            return ctr;
        }

        /// <summary>
        /// Only the able button and the pay button get click handlers; the gray button and the done
        /// marker do not.
        /// </summary>
        private void AddListener()
        {
            UIEventListener.Get(this.mAbelBtn).onClick = OnClickAbleBtn;
            UIEventListener.Get(this.mUnDoneBtn).onClick = OnClickUnDoneBtn;
        }

        /// <summary>
        /// Clicks are ignored while the activity is closed. When mType is 2, the price mData.target
        /// is paid in item 1002. For example, with target 50, holding 30 shows the not-enough tip
        /// and holding 60 opens a confirm dialog that claims on OK. All other types claim directly.
        /// </summary>
        private void OnClickAbleBtn(UnityEngine.GameObject go)
        {
            if (!ActivityDataManager.instance.IsActiveOpen())
            {
                return;
            }

            if (this.mType == 2)
            {
                int ticketNum = KnapsackManager.GetInstance().GetPack().GetItemNum(1002);
                if (ticketNum < mData.target)
                {
                    Currency.CreateNoEnoughCurrencyTip(1002);
                    return;
                }
                else
                {
                    string prompt = LanguageManager.GetInstance().GetText("activity_buy_item_tip");
                    CostDialogController cdc = CostDialogController.Create(prompt, this.mData.target, OnConfirmBuy, 1002);
                    cdc.SetAutoClose(true);
                }
            }
            else
            {
                this.GetActRewardBuyId(mData.id);
            }
        }

        private void OnConfirmBuy(UnityEngine.GameObject go)
        {
            this.GetActRewardBuyId(mData.id);
        }

        /// <summary>
        /// Sends the player's gpId and the reward id. Success and failure go to OnSuccess and
        /// OnFail.
        /// </summary>
        private void GetActRewardBuyId(int id)
        {
            SocketNetCommand cmd = new SocketNetCommand(
                NetProtocol.FESTIVAL_GET_REWARD,
                new NetDelegate(this.OnSuccess),
                new NetDelegate(this.OnFail));
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            cmd.AddField("id", id);
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Applies the currency from the reply first. It then records the use locally, starting at
        /// 1 or adding 1, so the next RefreshBtns and RefreshLab see the claim without refetching.
        /// Finally it fires onClick, which the content controller uses to refresh all rows.
        /// </summary>
        private void OnSuccess(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);

            //record use
            if (ActivityDataManager.instance.festivalUseNum.ContainsKey(this.mData.id))
            {
                ActivityDataManager.instance.festivalUseNum[this.mData.id] += 1;
            }
            else
            {
                ActivityDataManager.instance.festivalUseNum[this.mData.id] = 1;
            }

            if (null != this.onClick)
            {
                this.onClick();
            }
        }

        /// <summary>
        /// A failed claim changes nothing locally.
        /// </summary>
        private void OnFail(JsonValue json)
        {
        }

        /// <summary>
        /// The pay button opens the buy flow for item 1002.
        /// </summary>
        private void OnClickUnDoneBtn(UnityEngine.GameObject go)
        {
            KnapsackBuyFactory.GetInstance().CreateBuyInfo(1002);
        }

        /// <summary>
        /// Only Init rebuilds the reward icons and places the price object; Refresh skips both.
        /// RefreshBtns must run before RefreshObjName because it sets the mData.state that
        /// RefreshObjName reads.
        /// </summary>
        public void Init(FestivalEventRewardData data_)
        {
            this.mData = data_;
            this.mType = this.mData.festivalType;
            this.RefreshReward();
            this.RefreshBtns();
            this.RefreshLab();
            this.RefreshObjName();
            if (mData.reward.GetItems().Count > 1)
            {
                mPriceObj.transform.localPosition = mPos1;
            }
            else
            {
                mPriceObj.transform.localPosition = mPos2;
            }
        }

        /// <summary>
        /// Refresh rebinds the data but keeps mType from Init and leaves the reward icons as they
        /// are.
        /// </summary>
        public void Refresh(FestivalEventRewardData data_)
        {
            this.mData = data_;
            this.RefreshBtns();
            this.RefreshLab();
            this.RefreshObjName();
        }

        /// <summary>
        /// The name is the numeric value of a RewardActIndex entry followed by the data id, with no
        /// separator. The entry is BtnAble for canReceive, BtnDone for cantReceive_received and
        /// BtnUnable for any other state.
        /// </summary>
        public void RefreshObjName()
        {
            string preName = string.Empty;
            if (mData.state == ActRecStateType.canReceive)
            {
                preName = ((int)RewardActIndex.BtnAble).ToString();
            }
            else if (mData.state == ActRecStateType.cantReceive_received)
            {
                preName = ((int)RewardActIndex.BtnDone).ToString();
            }
            else
            {
                preName = ((int)RewardActIndex.BtnUnable).ToString();
            }

            preName += this.mData.id;

            this.mBehavior.gameObject.name = preName;
        }

        /// <summary>
        /// Remaining uses are limite minus the recorded uses, floored at 0, or limite when nothing
        /// is recorded. For example, limite 3 with 1 use shows "2", and 3 or more uses show "0".
        /// </summary>
        private void RefreshLab()
        {
            if (this.mData.festivalType == (int)ActivityIncomeType.BUY_ITEM)
            {
                mActLimitBuyTime.label.gameObject.SetActive(true);
                if (ActivityDataManager.instance.festivalUseNum.ContainsKey(this.mData.id))
                {
                    if (ActivityDataManager.instance.festivalUseNum[this.mData.id] < this.mData.limite)
                    {
                        mActLimitBuyTime.Refresh((this.mData.limite - ActivityDataManager.instance.festivalUseNum[this.mData.id]).ToString());
                    }
                    else
                    {
                        mActLimitBuyTime.Refresh(0.ToString());
                    }
                }
                else
                {
                    this.mActLimitBuyTime.Refresh(this.mData.limite.ToString());
                }

            }
            else if (this.mData.festivalType == (int)ActivityIncomeType.RECHARGE_COUNT)
            {
                mActLimitBuyTime.label.gameObject.SetActive(true);
                if (ActivityDataManager.instance.festivalUseNum.ContainsKey(this.mData.id))
                {
                    if (ActivityDataManager.instance.festivalUseNum[this.mData.id] < this.mData.limite)
                    {
                        mActLimitBuyTime.Refresh((this.mData.limite - ActivityDataManager.instance.festivalUseNum[this.mData.id]).ToString());
                    }
                    else
                    {
                        mActLimitBuyTime.Refresh(0.ToString());
                    }
                }
                else
                {
                    this.mActLimitBuyTime.Refresh(this.mData.limite.ToString());
                }
            }
            else
            {
                this.mActLimitBuyTime.label.gameObject.SetActive(false);
            }

            // BUY_ITEM rows take their title from the first reward item's name and show targetExta
            // as the old price and target as the current price. LOGIN titles fill in target and
            // targetExta. Other types fill in target only, except RECHARGE_COUNT, which shows the
            // localized text unformatted.
            if (this.mData.festivalType == (int)ActivityIncomeType.BUY_ITEM)
            {
                this.mAbelBtnLabel.text = LanguageManager.GetInstance().GetText("guild_title_buy");
                this.mActivityItemTitle.text = KnapsackManager.GetInstance().GetItemName(this.mData.reward.GetItems()[0].GetItemType());
                this.mBeforePricrVal.text = this.mData.targetExta.ToString();
                this.mNowPricrVal.text = this.mData.target.ToString();
            }
            else if (this.mData.festivalType == (int)ActivityIncomeType.LOGIN)
            {
                this.mAbelBtnLabel.text = LanguageManager.GetInstance().GetText("activity_receive_btn");
                string targetContent = LanguageManager.GetInstance().GetText(this.mData.targetContent);
                this.mActivityItemTitle.text = String.Format(targetContent, this.mData.target, this.mData.targetExta);
            }
            else
            {
                this.mAbelBtnLabel.text = LanguageManager.GetInstance().GetText("activity_receive_btn");
                string targetContent = LanguageManager.GetInstance().GetText(this.mData.targetContent);
                if (mData.festivalType != (int)ActivityIncomeType.RECHARGE_COUNT)
                {
                    this.mActivityItemTitle.text = String.Format(targetContent, this.mData.target);
                }
                else
                {
                    mActivityItemTitle.text = targetContent;
                }
            }

            // These two texts are the same for every type.
            this.mUnabelBtnLab.text = LanguageManager.GetInstance().GetText("activity_cant_receive_btn");
            this.mUnDoneBtnLab.text = LanguageManager.GetInstance().GetText("vip_right_pay_btn");
        }

        /// <summary>
        /// Clears the grid and then makes one copy of the template per reward item, named by its
        /// index. An empty or null reward list returns after the clear and leaves the grid empty.
        /// </summary>
        private void RefreshReward()
        {
            BJUtility.PurgeChildren(this.mGrid, false, false);
            List<KnapsackItem> items = this.mData.reward.GetItems();

            if (null == items || 0 == items.Count)
            {
                return;
            }

            this.mPreRewardItem.SetActive(true);
            for (int i = 0; i < items.Count; i++)
            {
                UnityEngine.GameObject rewardItem = UnityEngine.GameObject.Instantiate(this.mPreRewardItem);
                rewardItem.name = i.ToString();
                NGUIUtility.SetParent(rewardItem, this.mGrid);
                KnapsackItemController itemCtr = BaseBehavior.GetControllerObj<KnapsackItemController>(rewardItem);
                itemCtr.Refresh(items[i], false, false);
            }

            this.mPreRewardItem.SetActive(false);
            // Repositions right away so the icons are laid out before the row is shown.
            this.mGrid.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Hides all four objects, works out mData.state from the shared ActivityDataManager
        /// counters for each festival type, and then shows one object in the switch. The BUY_ITEM
        /// branch returns before the switch: when buying is still allowed it shows the able button
        /// without touching state. When the limit is reached it marks the row received and shows
        /// the gray button.
        /// </summary>
        public void RefreshBtns()
        {
            mAbelBtn.SetActive(false);
            mUnabelBtn.SetActive(false);
            mUnDoneBtn.SetActive(false);
            mDoneObj.SetActive(false);

            if (mData.festivalType == (int)ActivityIncomeType.LOGIN)
            {
                if (ActivityDataManager.instance.festivalUseNum.ContainsKey(mData.id))
                {
                    mData.state = ActRecStateType.cantReceive_received;
                }
                else
                {
                    // Builds the key as "targetExta:target", for example "2:1" for targetExta 2
                    // and target 1. A row can be received when that key is found in the
                    // festivalLoginList entry for the taskId.
                    string condition = this.mData.targetExta.ToString() + ":" + this.mData.target.ToString();
                    if (ActivityDataManager.instance.festivalLoginList[this.mData.taskId].IndexOf(condition) >= 0)
                    {
                        mData.state = ActRecStateType.canReceive;
                    }
                    else
                    {
                        mData.state = ActRecStateType.cantReceive_noReach;
                    }
                }
            }
            else if (mData.festivalType == (int)ActivityIncomeType.BUY_ITEM)
            {
                if (ActivityDataManager.instance.festivalUseNum.ContainsKey(mData.id))
                {
                    if (ActivityDataManager.instance.festivalUseNum[mData.id] < mData.limite)
                    {
                        this.WakeUpAbeBtn();
                        return;
                    }
                    else
                    {
                        mData.state = ActRecStateType.cantReceive_received;
                        this.mUnabelBtn.SetActive(true);
                        mUnabelBtnLab.text = mAbelBtnLabel.text;
                        return;
                    }
                }
                else
                {
                    this.WakeUpAbeBtn();
                    return;
                }
            }
            else if (mData.festivalType == (int)ActivityIncomeType.UP_LEVEL)
            {
                // If the row is neither recorded as used nor present in festivalNowValue, its
                // state is left as it was.
                if (ActivityDataManager.instance.festivalUseNum.ContainsKey(mData.id))
                {
                    mData.state = ActRecStateType.cantReceive_received;
                }
                else if (ActivityDataManager.instance.festivalNowValue.ContainsKey(mData.taskId))
                {
                    if (ActivityDataManager.instance.festivalNowValue[mData.taskId] < mData.target)
                    {
                        mData.state = ActRecStateType.cantReceive_noReach;
                    }
                    else
                    {
                        mData.state = ActRecStateType.canReceive;
                    }
                }
            }
            else if (mData.festivalType == (int)ActivityIncomeType.RECHARGE_COUNT)
            {
                // festivalRechargeNum[taskId][target] is compared against the uses of this row.
                // For example, with limite 3 and a recharge count of 2, 1 use gives canReceive and
                // 2 uses give noReach. At 3 uses the branch moves the done marker to (-200, 0, 0),
                // shows it next to the pay button and returns early.
                if (ActivityDataManager.instance.festivalRechargeNum.ContainsKey(mData.taskId))
                {
                    if (ActivityDataManager.instance.festivalRechargeNum[mData.taskId][mData.target] > 0)
                    {
                        if (ActivityDataManager.instance.festivalUseNum.ContainsKey(mData.id))
                        {
                            if (ActivityDataManager.instance.festivalUseNum[mData.id] < mData.limite)
                            {
                                if (ActivityDataManager.instance.festivalRechargeNum[mData.taskId][mData.target] > ActivityDataManager.instance.festivalUseNum[mData.id])
                                {
                                    mData.state = ActRecStateType.canReceive;
                                }
                                else
                                {
                                    mData.state = ActRecStateType.cantReceive_noReach;
                                }
                            }
                            else
                            {

                                mData.state = ActRecStateType.cantReceive_received;
                                mDoneObj.transform.localPosition = new UnityEngine.Vector3(-200, 0, 0);
                                this.mDoneObj.SetActive(true);
                                mUnDoneBtn.SetActive(true);
                                return;
                            }
                        }
                        else
                        {
                            mData.state = ActRecStateType.canReceive;
                        }
                    }
                    else
                    {
                        mData.state = ActRecStateType.cantReceive_noReach;
                    }
                }
                else
                {
                    mData.state = ActRecStateType.cantReceive_noReach;
                }
            }

            // For rows not yet reached, RECHARGE_COUNT shows the pay button and other types show
            // the gray button. Any unlisted state also shows the gray button.
            switch (this.mData.state)
            {
                case ActRecStateType.canReceive:
                    {
                        this.WakeUpAbeBtn();
                    }
                    break;
                case ActRecStateType.cantReceive_noReach:
                    {
                        if (mType == (int)ActivityIncomeType.RECHARGE_COUNT)
                        {
                            mUnDoneBtn.SetActive(true);
                        }
                        else
                        {
                            mUnabelBtn.SetActive(true);
                        }
                    }
                    break;
                case ActRecStateType.cantReceive_received:
                    {
                        this.mDoneObj.SetActive(true);
                    }
                    break;
                default:
                    {
                        mUnabelBtn.SetActive(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Overrides the name set by RefreshObjName until the next Init or Refresh.
        /// </summary>
        public void SetPreName(string name)
        {
            this.mBehavior.gameObject.name = name;
        }

        /// <summary>
        /// Also re-enables the BoxCollider so the button receives clicks.
        /// </summary>
        public void WakeUpAbeBtn()
        {
            mAbelBtn.SetActive(true);
            mAbelBtn.GetComponent<UnityEngine.BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// Builds and refreshes the reward rows for one festival tab and reports to the parent panel
    /// whether any row is claimable.
    /// </summary>
    public class ActivityHolidayContentController
    {
        public const string GUI_PATH = "ActivityHolidayContentObj";

        private LSharpBehavior mBehavior = null;

        private UnityEngine.GameObject mPreBuyItem = null;

        private UnityEngine.GameObject mPreActivityItem = null;

        private UnityEngine.GameObject mActivityItemGrid = null;

        /// <summary>
        /// Holds the list object taken from festivalDic, not a copy of it.
        /// </summary>
        private List<FestivalEventRewardData> mItemDataList = new List<FestivalEventRewardData>();

        private List<ActivityHolidayConItemController> mItemListCtr = new List<ActivityHolidayConItemController>();

        private ActivityHolidayPanelContrroller mParentContr = null;

        /// <summary>
        /// Hides both templates so only their clones appear.
        /// </summary>
        public ActivityHolidayContentController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
            this.mPreActivityItem = this.mBehavior.GetCtrl("activityHolidayItem");
            this.mPreBuyItem = this.mBehavior.GetCtrl("activityHolidayBuyItem");
            this.mActivityItemGrid = this.mBehavior.GetCtrl("activity_item_grid");
            this.mPreBuyItem.SetActive(false);
            this.mPreActivityItem.SetActive(false);

        }

        /// <summary>
        /// If festivalDic has no entry for the id, no rows are built and the parent's tip is left
        /// untouched.
        /// </summary>
        public void Init(string eventId, ActivityHolidayPanelContrroller ctr)
        {
            this.mParentContr = ctr;
            if (ActivityDataManager.instance.festivalDic.ContainsKey(eventId))
            {
                this.mItemDataList = ActivityDataManager.instance.festivalDic[eventId];
                this.InitItemList();
            }
        }

        /// <summary>
        /// Clears the controller list and destroys the active children of the grid, then creates
        /// one row per data entry.
        /// </summary>
        private void InitItemList()
        {
            this.mPreActivityItem.SetActive(false);

            if (null == this.mItemDataList || 0 == this.mItemDataList.Count)
            {
                return;
            }

            this.mItemListCtr.Clear();

            for (int i = 0; i < this.mActivityItemGrid.transform.childCount; ++i)
            {
                UnityEngine.GameObject child = this.mActivityItemGrid.transform.GetChild(i).gameObject;

                // Only active children are removed, so any inactive child of the grid stays. Each
                // one is deactivated first because Destroy takes effect later in the frame.
                if (child.activeSelf)
                {
                    child.SetActive(false);
                    UnityEngine.Object.Destroy(child);
                }
            }

            bool tipBtn = false;

            foreach (FestivalEventRewardData data in this.mItemDataList)
            {
                UnityEngine.GameObject createObject;
                // BUY_ITEM entries use the buy template; every other type uses the generic
                // template.
                if (data.festivalType == (int)ActivityIncomeType.BUY_ITEM)
                {
                    createObject = UnityEngine.Object.Instantiate(this.mPreBuyItem);
                }
                else
                {
                    createObject = UnityEngine.Object.Instantiate(this.mPreActivityItem);
                }

                createObject.SetActive(true);

                ActivityHolidayConItemController ctr = ActivityHolidayConItemController.Create(data, createObject, this.mActivityItemGrid);
                // A successful claim in any row refreshes the whole list.
                ctr.onClick = this.RefreshList;
                this.mItemListCtr.Add(ctr);

                // The state read here has just been set by RefreshBtns during Create.
                if (data.state == ActRecStateType.canReceive)
                {
                    tipBtn = true;
                }
            }

            this.mActivityItemGrid.GetComponent<UIGrid>().Reposition();

            // The first entry's tab identifies the whole list. The empty check above ensures an
            // entry exists.
            this.mParentContr.SetBtnTip(this.mItemDataList[0].tab, tipBtn);
        }

        /// <summary>
        /// Pairs controllers with data by position, which relies on both lists keeping the order
        /// InitItemList built them in. It then recomputes the parent's tip from the refreshed
        /// states.
        /// </summary>
        public void RefreshList()
        {
            int index = 0;
            bool tipBtn = false;
            foreach (ActivityHolidayConItemController ctr in this.mItemListCtr)
            {
                ctr.Refresh(this.mItemDataList[index]);
                if (this.mItemDataList[index].state == ActRecStateType.canReceive)
                {
                    tipBtn = true;
                }
                index++;
            }
            this.mActivityItemGrid.GetComponent<UIGrid>().Reposition();
            this.mParentContr.SetBtnTip(this.mItemDataList[0].tab, tipBtn);
        }
    }
}
