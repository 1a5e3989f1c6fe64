/*
 * Runs a timed snap-up activity screen. It asks the server for the activity, builds a
 * SnapUpGoodConfig per good, and shows one current good with its score progress, a buy button and
 * countdowns. RequestActDataSuccess is the hub: it replaces the good configs, picks the current
 * good, starts the per-tick timer once, redraws labels and the good icon, and merges exchange
 * entries and records. A score purchase re-requests the whole activity on reply. The timer watches
 * the current good's end time; when it passes, it either switches to another showable good by
 * requesting data again or works out when the next one starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Base
{
    /// <summary>
    /// One snap-up good parsed from JSON: its reward item, its window from groundTime to
    /// unGroundTime, its count, and its current and required progress.
    /// </summary>
    public class SnapUpGoodConfig
    {
        public int goodId;
        public KnapsackItem goodItem;
        public int goodType;
        public long startTime;
        public long endTime;
        public int goodNum;

        public int goodState;
        public int curScore;
        public int needScore;


        public SnapUpGoodConfig(JsonValue json)
        {
            goodId = json.Get("id").GetInt();
            goodType = json.Get("goodType").GetInt();
            goodNum = json.Get("count").GetInt();
            startTime = json.Get("groundTime").GetLong();
            endTime = json.Get("unGroundTime").GetLong();
            curScore = json.Get("curSchdule").GetInt();
            needScore = json.Get("schdule").GetInt();
            int rewardtype = json.Get("type").GetInt();
            int rewardNum = json.Get("num").GetInt();
            
            // goodState is 1 once progress reaches the target: curSchdule 100 against schdule 100
            // gives 1, and 99 gives 0.
            goodState = (curScore >= needScore) ? 1 : 0;

            rewardtype = KnapsackItem.ConvertEquipType(rewardtype);
            goodItem = KnapsackItem.Create(rewardtype, rewardNum, 0);
        }

        /// <summary>
        /// A good shows only while unfinished and inside its window, with the start included and
        /// the end excluded. With startTime 100 and endTime 200, time 100 shows and time 200 does
        /// not.
        /// </summary>
        public bool IsShow()
        {
            if(goodState == 1)
                return false;
            if(GameManager.GetInstance().GetCurrentTime() >= startTime && GameManager.GetInstance().GetCurrentTime() < endTime)
                return true;
            return false;

        }
    }

    public class SnapUpPanelController
    {
        private const string EXPLAIN_PANEL_PATH = "ActivityExplainPanel";
        int mEventId;
        long mActStartTime;
        long mActEndTime;
        int mActScore;
        /// <summary>
        /// Public so exchange rows can read it and lower it after a successful exchange.
        /// </summary>
        public int mExchangeScore;

        LSharpBehavior mBehavior;
        UIComponent mRoot;
        UISlider mSlider;
        GameObject mBaseContentItem;
        GameObject mGrid;
        Timer mTimer;

        GameObject mExchangePanel;
        GameObject mExchangeGrid;
        GameObject mExchangeRewardItem;

        UILabel mPartDayLab;
        UILabel mPartEndLab;
        UILabel mGoodEndLab;
        UILabel mActiveCutOffValLab;
        UILabel mSnapUpScoreValueLab;
        UILabel mSnapTypeGoodsNumberLab;
        UILabel mSnapUpCanReceiveLab;
        UILabel mSnapUpCanReceiveLab1;
        UILabel mSnapUpCanReceiveValLab;
        UILabel mSliderValLab;
        UILabel mTitleLab;
        UILabel mExchangeScoreLab;
        UILabel mSnapUpNoGoodsLab;
        UILabel mSnapUpItemPartTimeLab;
        UILabel mSnapUpProgressLab;
        UILabel mSnapUpScoreLab;

        GameObject mSnapUpShowAllBtn;
        GameObject mSnapUpBuyBtn;
        GameObject mSnapUpExchangeBtn;
        GameObject mExitBtn;
        GameObject mExcahngeCloseZone;

        GameObject mSnapUpDetailBtn;

        /// <summary>
        /// Keyed by good id and rebuilt on every activity reply. A SnapUpShowPanelController
        /// receives the dictionary present when it opens.
        /// </summary>
        Dictionary<int, SnapUpGoodConfig> mGoodConfigs = new Dictionary<int, SnapUpGoodConfig>();
        /// <summary>
        /// Exchange entries and redemption counts are keyed by exchange id. Unlike the good
        /// configs, they are filled by index assignment and never cleared, so entries from earlier
        /// replies persist and are overwritten by id; exchange rows read and write mExchangeRecord
        /// directly.
        /// </summary>
        Dictionary<int, SnapUpExchangeInfo> mExchangeInfo = new Dictionary<int, SnapUpExchangeInfo>();
        public Dictionary<int, int> mExchangeRecord = new Dictionary<int, int>();

        List<SnapUpExchangeItemController> mExchangeItemList = new List<SnapUpExchangeItemController>();

        /// <summary>
        /// -1 means no good is currently showable; nextGoodTime at -1 means no later start time is
        /// known.
        /// </summary>
        int mCurGoodId = -1;
        long nextGoodTime = -1;

        public SnapUpPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mSnapUpScoreLab = mBehavior.GetLabel("SnapUpScoreLab");
            mSnapUpProgressLab = mBehavior.GetLabel("SnapUpProgressLab");
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            // The time table is laid out again after the open animation ends, as
            // RequestActDataSuccess also does once its labels are filled.
            mRoot.openAction.onFinish.Add(new EventDelegate(() => 
            {
                GameObject timeTable = mBehavior.GetCtrl("timeTable");
                if(timeTable)
                {
                    timeTable.GetComponent<UITable>().Reposition();
                }
            }));

            mExchangePanel = mBehavior.GetCtrl("ExchangeRewardPanel");
            mExchangeGrid = mBehavior.GetCtrl("ExchangeGrid");
            mExchangeRewardItem = mBehavior.GetCtrl("ExchangeRewardItem");
            mExcahngeCloseZone = mBehavior.GetCtrl("CloseLuckyRewardZone");

            mPartDayLab = mBehavior.GetLabel("holiday_act_part_day_time");
            mPartEndLab = mBehavior.GetLabel("holiday_act_part_time1");
            mGoodEndLab = mBehavior.GetLabel("good_item_part_time");
            mActiveCutOffValLab = mBehavior.GetLabel("active_cutoff_val_lab");
            mSnapUpScoreValueLab = mBehavior.GetLabel("SnapUpScoreValueLab");
            mExchangeScoreLab = mBehavior.GetLabel("ExchangeScoreLab");
            mSnapUpItemPartTimeLab = mBehavior.GetLabel("snap_up_item_part_time");
            mSnapUpNoGoodsLab = mBehavior.GetLabel("SnapUpNoGoodsLab");
            mSnapTypeGoodsNumberLab = mBehavior.GetLabel("SnapTypeGoodsNumberLab");
            mSnapUpCanReceiveLab = mBehavior.GetLabel("SnapUpCanReceiveLab");
            mSnapUpCanReceiveLab1 = mBehavior.GetLabel("SnapUpCanReceiveLab1");
            mSnapUpCanReceiveValLab = mBehavior.GetLabel("SnapUpCanReceiveValLab");
            mSliderValLab = mBehavior.GetLabel("snap_up_progress_val_label");
            mTitleLab = mBehavior.GetLabel("base_standtitle_label");
            mTitleLab.text = LanguageManager.GetInstance().GetText("snapUpTitleLab");

            mSnapUpShowAllBtn = mBehavior.GetCtrl("SnapUpShowAllBtn");
            mSnapUpBuyBtn = mBehavior.GetCtrl("SnapUpBuyBtn");
            mSnapUpExchangeBtn = mBehavior.GetCtrl("SnapUpExchangeBtn");
            mExitBtn = mBehavior.GetCtrl("base_standclose_btn");
            mBaseContentItem = mBehavior.GetCtrl("baseContentItem");
            mSlider = mBehavior.GetSlider("snap_up_slider");
            mGrid = mBehavior.GetCtrl("Grid");
            mSnapUpDetailBtn = mBehavior.GetCtrl("SnapUpDetailBtn");
            AddListener();
            Init();
        }

        void AddListener()
        {
            UIEventListener.Get(mSnapUpBuyBtn).onClick = OnBuy;
            UIEventListener.Get(mSnapUpShowAllBtn).onClick = OnShowAllGoods;
            UIEventListener.Get(mSnapUpExchangeBtn).onClick = OnExchange;
            // The close zone shares the toggle handler, so a click there hides the panel while it
            // is open.
            UIEventListener.Get(mExcahngeCloseZone).onClick = OnExchange;
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mSnapUpDetailBtn).onClick = OnSnapUpDetailBtn;
        }

        void Init()
        {
            RequestActivityData();
        }

        void OnBuy(GameObject go)
        {
            if(mCurGoodId == -1)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("SnapUpCantBuyTip"),true);
                return;
            }
            // These are the points still missing for the current good. Zero or less means the
            // target is already met, and the purchase is refused.
            int buyScore = mGoodConfigs[mCurGoodId].needScore - mGoodConfigs[mCurGoodId].curScore;
            if(buyScore <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("SnapUpScoreEnoughTip"),true);
                return;
            }
            // The purchase cap is needScore times the configured ratio, divided by goodNum, and
            // raised to the configured default when lower. For example, needScore 1000, ratio 0.5
            // and goodNum 10 give 50, which a default of 80 lifts to 80.
            int defaultMax = (int)(mGoodConfigs[mCurGoodId].needScore * float.Parse(GlobalConfig.GetInstance().GetGameValueByKey("rushPayMaxNumRatio")) / mGoodConfigs[mCurGoodId].goodNum);
            if(defaultMax < GlobalConfig.GetInstance().GetGameIntByKey("rushPayDefaultMaxNum",0))
            {
                defaultMax = GlobalConfig.GetInstance().GetGameIntByKey("rushPayDefaultMaxNum",0);
            }
            // mActScore, read from the reply's exchangeScore, is compared with the cap; at or
            // above it no dialog opens.
            if(mActScore >= defaultMax)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("SnapUpScoreDefaultMaxNumTip"),true);
                return;
            }
            SnapUpBuyDialogController ctr = SnapUpBuyDialogController.Create(1002, OnBuyScore, "SnapUpDesLab", true, "snap_up_cost_confirm", 1);

            // The dialog allows the smaller of the room left under the cap and the missing points:
            // cap 80, mActScore 30 and 10 missing points give 10.
            ctr.MaxNum = (defaultMax - mActScore) > buyScore ? buyScore : defaultMax - mActScore;
        }

        void OnShowAllGoods(GameObject go)
        {
            SnapUpShowPanelController.Create(mGoodConfigs);
        }

        void OnExchange(GameObject go)
        {
            // Rows are built only when the toggle shows the panel; hiding it leaves them in place.
            mExchangePanel.SetActive(!mExchangePanel.activeSelf);
            if(mExchangePanel.activeSelf)
                RefreshExchangePanel();
        }

        void OnExit(GameObject go)
        {
            mRoot.End();
        }

        void OnSnapUpDetailBtn(GameObject go)
        {
            string titlestr = LanguageManager.GetInstance().GetText("snap_explain_explain_title");
            string desstr = LanguageManager.GetInstance().GetText("snap_explain_desc");
            ArenaExplainController.Create(titlestr, desstr,EXPLAIN_PANEL_PATH);
        }

        void RefreshExchangePanel()
        {
            // Rows are created from mExchangeInfo only on the first opening; later openings keep
            // the existing rows.
            if(mExchangeItemList.Count == 0)
            {
                foreach(KeyValuePair<int, SnapUpExchangeInfo> data in mExchangeInfo)
                {
                    SnapUpExchangeItemController ctr = SnapUpExchangeItemController.Create(this, data.Value, mExchangeRewardItem, mExchangeGrid);
                    mExchangeItemList.Add(ctr);
                }
                // The template is hidden once the rows are cloned, and the grid is told to
                // reposition its new children.
                mExchangeRewardItem.SetActive(false);
                mExchangeGrid.GetComponent<UIGrid>().repositionNow = true;
            }
        }

        void OnBuyScore(int num)
        {
            // Guards against the current good having been cleared, for example by the timer, after
            // the dialog opened.
            if(mCurGoodId == -1)
                return;
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.SNAP_UP_BUY,OnbuySuccess,OnbuyFail);
            cmd.AddField("holidayType", 1);
            cmd.AddField("eventId", 10);
            cmd.AddField("rushPayId", mCurGoodId);
            cmd.AddField("num", num);
            SocketManager.GetInstance().Send(cmd);
        }


        void RequestActivityData()
        {
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_VENT_DETAILS, RequestActDataSuccess, RequestActDataFail);
            cmd.AddField("holidayType", 1);
            cmd.AddField("eventId", 10);
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Success and failure both re-request the activity, so scores and the current good are
        /// redrawn from server data rather than patched locally.
        /// </summary>
        void OnbuySuccess(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true,false);
            RequestActivityData();
        }

        void OnbuyFail(JsonValue json)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("SnapUpOnBuyFailTip"),true);
            RequestActivityData();
        }

        void RequestActDataSuccess(JsonValue json)
        {
            JsonValue act = json.Get("eventJo");
            // A reply without eventJo leaves every field and label unchanged.
            if (act.IsNull())
                return;
            // Configs are replaced, not merged, so items the server dropped disappear; mCurGoodId
            // is reset here and chosen again from the new list.
            mGoodConfigs = new Dictionary<int, SnapUpGoodConfig>();
            mCurGoodId = -1;

            mEventId = act.Get("eventId").GetInt();
            mActStartTime = act.Get("beginTime").GetLong();         // 活动开始时间
            mActEndTime = act.Get("endTime").GetLong();             // 活动结束时间

            string strForm = LanguageManager.GetInstance().GetText("normal_time_form");
            string strBegin = BJUtility.ConvertLongDateTime(mActStartTime).ToString(strForm);
            string strEnd = BJUtility.ConvertLongDateTime(mActEndTime).ToString(strForm);
            mActiveCutOffValLab.text = string.Format("{0}-{1}", strBegin, strEnd);
            mActScore = act.Get("exchangeScore").GetInt();
            JsonValue goodsJo = act.Get("rushPayInfo");

            // Each showable good overwrites mCurGoodId, so when several are showable the last one
            // in the server's list becomes current.
            for(int i = 0;i<goodsJo.GetLength();++i)
            {
                SnapUpGoodConfig conf = new SnapUpGoodConfig(goodsJo.Get(i));
                if(conf.IsShow())
                    mCurGoodId = conf.goodId;
                mGoodConfigs[conf.goodId] = conf;
            }
            // Refresh and ShowCurGood read the mCurGoodId and mGoodConfigs set just above. The
            // timer is created once here and keeps ticking across later replies.
            InitTimer();
            Refresh();
            ShowCurGood();
            ProcessExchangeData(act);

            GameObject timeTable = mBehavior.GetCtrl("timeTable");
            if(timeTable)
            {
                timeTable.GetComponent<UITable>().Reposition();
            }
        }

        void RequestActDataFail(JsonValue json)
        {

        }

        void ProcessExchangeData(JsonValue json)
        {
            // The exchange score comes from the activity's score field, separate from the
            // exchangeScore kept in mActScore.
            mExchangeScore = json.Get("score").GetInt();

            JsonValue exchangeinfo = json.Get("exchangeInfo");
            JsonValue exchangerecord = json.Get("exchangeRecord");

            for(int i = 0;i<exchangeinfo.GetLength();++i)
            {
                JsonValue d = exchangeinfo.Get(i);
                SnapUpExchangeInfo info = new SnapUpExchangeInfo();
                info.Init(d);
                mExchangeInfo[info.id] = info;
            }
            for(int i = 0;i<exchangerecord.GetLength();i++)
            {
                JsonValue r = exchangerecord.Get(i);
                mExchangeRecord[r.Get("id").GetInt()] = r.Get("count").GetInt();
            }
        }

        /// <summary>
        /// Exchange rows call this after lowering mExchangeScore; it only rewrites the score label.
        /// </summary>
        public void RefreshExchange()
        {
            mExchangeScoreLab.text = mExchangeScore.ToString();
        }

        void Refresh()
        {
            mExchangeScoreLab.text = mExchangeScore.ToString();
            // With a current good, every progress widget is filled and shown. Without one they are
            // blanked and hidden, and the next-part label appears only when nextGoodTime is known.
            if(mCurGoodId != -1)
            {
                mSnapUpNoGoodsLab.gameObject.SetActive(false);
                mSnapUpItemPartTimeLab.text = LanguageManager.GetInstance().GetText("snap_up_item_part_time");
                mSnapTypeGoodsNumberLab.text = string.Format(LanguageManager.GetInstance().GetText("SnapTypeGoodsNumberLab"), 
                                                            KnapsackManager.GetInstance().GetItemName(mGoodConfigs[mCurGoodId].goodItem.GetItemType())
                                                            , mGoodConfigs[mCurGoodId].goodNum);
                mSnapUpScoreValueLab.text = mActScore.ToString();
                string des = LanguageManager.GetInstance().GetText("SnapUpCanReceiveLab");
                string strID = LanguageManager.GetInstance().GetText("SnapUpCanReceiveRewardLab");
                mSnapUpCanReceiveLab.text = des;
                mSnapUpCanReceiveLab1.text = strID;
                mSnapUpCanReceiveValLab.text = mGoodConfigs[mCurGoodId].needScore.ToString();
                mSliderValLab.text = mGoodConfigs[mCurGoodId].curScore + "/" + mGoodConfigs[mCurGoodId].needScore;
                // The progress fraction is computed as a float, so 25 of 100 gives 0.25 on the
                // slider.
                mSlider.value = mGoodConfigs[mCurGoodId].curScore / (float)mGoodConfigs[mCurGoodId].needScore;
                mSnapUpProgressLab.gameObject.SetActive(true);
                mSlider.gameObject.SetActive(true);
                mSnapUpBuyBtn.SetActive(true);
                mSnapUpScoreLab.gameObject.SetActive(true);
            }
            else
            {
                mSnapUpNoGoodsLab.gameObject.SetActive(true);
                mSnapUpNoGoodsLab.text = LanguageManager.GetInstance().GetText("SnapUpNoGoodsLab");
                if(nextGoodTime != -1)
                {
                    mSnapUpItemPartTimeLab.gameObject.SetActive(true);
                    mSnapUpItemPartTimeLab.text = LanguageManager.GetInstance().GetText("snap_up_next_part_time");
                }
                else
                    mSnapUpItemPartTimeLab.gameObject.SetActive(false);
                mSnapTypeGoodsNumberLab.text = string.Empty;
                mSnapUpScoreValueLab.text = string.Empty;
                mSnapUpCanReceiveLab.text = string.Empty;
                mSnapUpCanReceiveLab1.text = string.Empty;
                mSnapUpCanReceiveValLab.text = string.Empty;
                mSnapUpProgressLab.gameObject.SetActive(false);
                mSlider.gameObject.SetActive(false);
                mSnapUpBuyBtn.SetActive(false);
                mSnapUpScoreLab.gameObject.SetActive(false);

                mSliderValLab.text = "-/-";
            }
        }

        void ShowCurGood()
        {
            if(mCurGoodId != -1)
            {
                // The grid is emptied first so that only the current good's icon, or nothing,
                // remains; the template is hidden afterwards.
                BJUtility.PurgeChildren(mGrid, false, false);
                KnapsackItemController.Create(mBaseContentItem, mGrid, mGoodConfigs[mCurGoodId].goodItem, true, false);
            }
            else
            {
                BJUtility.PurgeChildren(mGrid, false, false);
            }
            mBaseContentItem.SetActive(false);
        }
        void InitTimer()
        {
            // Created at most once per controller, so repeated activity replies do not stack
            // timers.
            if (mTimer == null)
            {
                mTimer = Timer.Create(mBehavior.gameObject, RefreshTime);
                mTimer.StartTimer();
            }
        }

        /// <summary>
        /// Each tick updates the activity countdown, then the good countdown. The good countdown
        /// runs against the current good's end time, or against the next start time when there is
        /// no current good.
        /// </summary>
        void RefreshTime(float noUse)
        {
            string strForm = LanguageManager.GetInstance().GetText("remain_days_format");
            // With 90061 seconds left, the span is 1 day and 01:01:01, shown as the day text plus
            // that clock.
            if (mActEndTime - GameManager.GetInstance().GetCurrentTime() > 0)
            {
                long passtime = mActEndTime - GameManager.GetInstance().GetCurrentTime();
                TimeSpan span = TimeSpan.FromSeconds (passtime);

                mPartDayLab.text = string.Format(strForm, span.Days);
                mPartEndLab.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
            }
            else
            {
                mPartDayLab.text = string.Empty;
                mPartEndLab.text = "00:00:00";
            }

            // With neither a current good nor a known next start, the target stays 0, so every
            // tick takes the rescan branch below.
            long goodTimeSpan = 0;
            if (mCurGoodId != -1)
                goodTimeSpan = mGoodConfigs[mCurGoodId].endTime;
            else if (nextGoodTime != -1)
                goodTimeSpan = nextGoodTime;

            if (goodTimeSpan - GameManager.GetInstance().GetCurrentTime() > 0)
            {
                long passtime = goodTimeSpan - GameManager.GetInstance().GetCurrentTime();
                TimeSpan span = TimeSpan.FromSeconds (passtime);
                mGoodEndLab.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
            }
            else
            {
                BJDebug.LogCG("===");
                nextGoodTime = -1;
                // The first showable good found becomes current, and Init requests fresh data.
                // Otherwise the earliest future start among the goods is kept in nextGoodTime:
                // starts of 500 and 300 at time 100 leave 300.
                foreach (KeyValuePair<int, SnapUpGoodConfig> kvp in mGoodConfigs)
                {
                    BJDebug.LogCG("===--");
                    if (kvp.Value.IsShow())
                    {
                        BJDebug.LogCG("===-0--");
                        mCurGoodId = kvp.Value.goodId;
                        Init();
                        return;
                    }
                    else if(kvp.Value.startTime > GameManager.GetInstance().GetCurrentTime())
                    {
                        if(nextGoodTime == -1)
                            nextGoodTime = kvp.Value.startTime;
                        else if(kvp.Value.startTime < nextGoodTime)
                            nextGoodTime = kvp.Value.startTime;
                    }
                    
                }
                // No good is showable, so the screen switches to its empty state, with the
                // next-part label driven by nextGoodTime.
                mCurGoodId = -1;
                Refresh();
                
                mGoodEndLab.text = "00:00:00";
            }
        }
    }
}
