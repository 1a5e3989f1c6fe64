/*
 * Builds and runs the content panel of a daily-charge activity. Create loads the panel object,
 * attaches it to a parent and requests the activity data for a fixed event id. Only a successful
 * reply creates mConfig and calls RefreshUI, which fills labels, starts a countdown timer, shows
 * the extra reward icons and builds one SummerDayChargeContentItem per entry in the total pay
 * info. Row clicks come back through ItemBtnCallBack, which sends reward claims; each successful
 * claim updates the config's received list and refreshes the rows. After each row refresh, the
 * optional notification delegate is told whether any row can be claimed, together with mEventId.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Base
{
    public class SummerDayChargeContentControl
    {
        private const string GUI_PATH = "SummerDayChargeContentObj";

        private LSharpBehavior mBehavior;

        private UILabel SummerDayChargeTitleLabel;
        private UILabel SummerDayChargeActTimeTip;
        private UILabel mActiveCutOffValLab;

        private UILabel SummerDayChargetTimeBon;
        
        private UILabel SummerDayChargeTimeBonLabel;
        
        private UILabel SummerDayChargeTimeBonMinLabel;

        private UILabel SummerDayChargetCurLabel;

        private UILabel SummerDayChargeFiveTitleLabel;

        private GameObject mRewardIconPrefab;

        private GameObject mItemPreGo;

        private UIGrid mGrid;

        private GameObject mFiveGrid;

        private GameObject mSummerDayChargeFiveBtnDone;

        /// <summary>
        /// Optional callback from Create; it receives true when at least one row can be claimed,
        /// plus mEventId.
        /// </summary>
        private SystemDelegate.BoolIntDelegate mNotifDelegate;

        /// <summary>
        /// Rows created on the first RefreshItemList call and reused afterwards.
        /// </summary>
        protected List<SummerDayChargeContentItem> mCurItemContr = new List<SummerDayChargeContentItem>();

        /// <summary>
        /// Extra reward entries shown in mFiveGrid, filled by GetOtherReward.
        /// </summary>
        private List<KnapsackItem> mItemIconDatas = new List<KnapsackItem>();

        public int mEventId;

        private const int DAY_TIME = 24 * 3600;

        /// <summary>
        /// Activity end time copied from the config and read by RefreshTime on each timer tick.
        /// </summary>
        private long mPartEndTime;

        private SummerDayChargeConfig mConfig;

        /// <summary>
        /// Looks up labels, grids and templates by name; the icon template and the done marker
        /// start hidden.
        /// </summary>
        public SummerDayChargeContentControl(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            SummerDayChargeTitleLabel = mBehavior.GetLabel("SummerDayChargeTitleLabel");
            SummerDayChargeActTimeTip = mBehavior.GetLabel("SummerDayChargeActTimeTip");
            mActiveCutOffValLab = mBehavior.GetLabel("SummerDayChargeActTimeLabelTip");

            SummerDayChargetTimeBon = mBehavior.GetLabel("SummerDayChargetTimeBon");
            SummerDayChargeTimeBonLabel = mBehavior.GetLabel("SummerDayChargeTimeBonLabel");            
            SummerDayChargeTimeBonMinLabel = mBehavior.GetLabel("SummerDayChargeTimeBonMinLabel");

            SummerDayChargetCurLabel = mBehavior.GetLabel("SummerDayChargetCurLabel");

            SummerDayChargeFiveTitleLabel = mBehavior.GetLabel("SummerDayChargeFiveTitleLabel");

            mFiveGrid = mBehavior.GetCtrl("SummerDayChargeFiveItemGrid");

            mRewardIconPrefab = mBehavior.GetCtrl("SummerDayChargeFiveKnapsackItem");
            mRewardIconPrefab.SetActive(false);

            mSummerDayChargeFiveBtnDone = mBehavior.GetCtrl("SummerDayChargeFiveBtnDone");
            mSummerDayChargeFiveBtnDone.SetActive(false);

            mItemPreGo = mBehavior.GetCtrl("activityContentItem");

            mGrid = mBehavior.GetGrid("activitContentGrid");
        }

        public static SummerDayChargeContentControl Create(GameObject parent, SystemDelegate.BoolIntDelegate notifDelegate = null)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NGUIUtility.SetParent(go, parent);
            SummerDayChargeContentControl control = BaseBehavior.GetControllerObj<SummerDayChargeContentControl>(go);
            control.mNotifDelegate = notifDelegate;
            // The request is sent with this fixed event id; the id in the reply replaces it.
            int eventId = 12;
            control.RequestActivityData(eventId);
            return control;
        }

        /// <summary>
        /// Sends the data request with holidayType 1; the reply arrives in RequestActDataSuccess or
        /// RequestActDataFail.
        /// </summary>
        private void RequestActivityData(int eventId)
        {
            mEventId = eventId;

            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ACTIVITY_SUMMER_DAY_CHARGE, RequestActDataSuccess, RequestActDataFail);
            cmd.AddField("holidayType", 1);
            cmd.AddField("eventId", mEventId);
            SocketManager.GetInstance().Send(cmd);
        }

        private void RequestActDataSuccess(JsonValue json)
        {
            // The activity payload is read from the eventJo field, and the event id it holds
            // overrides the one that was sent.
            mConfig = new SummerDayChargeConfig(json.Get("eventJo"));
            mEventId = mConfig.GetEventId();

            RefreshUI();
        }

        /// <summary>
        /// A failed request leaves mConfig null and the panel unfilled.
        /// </summary>
        private void RequestActDataFail(JsonValue json)
        {

        }

        private void RefreshUI()
        {
            // Start and end times are converted and formatted with the localized normal_time_form
            // pattern, then joined with a hyphen.
            string startTime = BJUtility.ConvertLongDateTime(mConfig.GetStartTime()).ToString(LanguageManager.GetInstance().GetText("normal_time_form"));
            string endTime = BJUtility.ConvertLongDateTime(mConfig.GetEndTime()).ToString(LanguageManager.GetInstance().GetText("normal_time_form"));
            mActiveCutOffValLab.text = string.Format("{0}-{1}", startTime, endTime);

            SummerDayChargeTitleLabel.text = LanguageManager.GetInstance().GetText("SummerDayChargeTitleLabel");

            SummerDayChargeActTimeTip.text = LanguageManager.GetInstance().GetText("SummerDayChargeActTimeTip");

            SummerDayChargetTimeBon.text = LanguageManager.GetInstance().GetText("SummerDayChargetTimeBon");

            // The countdown runs toward the end time; the timer lives on the panel's own game
            // object and calls RefreshTime.
            mPartEndTime = mConfig.GetEndTime();
            Timer timer = Timer.Create(mBehavior.gameObject, RefreshTime);
            timer.StartTimer();

            SummerDayChargetCurLabel.text = LanguageManager.GetInstance().GetText("SummerDayChargetCurLabel");

            // The title format receives the number of pay targets and the day count from the
            // config.
            SummerDayChargeFiveTitleLabel.text = string.Format(LanguageManager.GetInstance().GetText("SummerDayChargeFiveTitleLabel"), mConfig.GetTotalPayInfo().GetLength(), mConfig.GetDayCount());
            
            GetOtherReward(mConfig.GetExtraInfo());
            // The extra reward's done marker shows when the received list holds the target one
            // past the last pay entry, e.g. 6 when there are 5 entries; that is the target claimed
            // by the second request in ItemBtnCallBack.
            mSummerDayChargeFiveBtnDone.SetActive(mConfig.GetEcvRecordList().Contains(mConfig.GetTotalPayInfo().GetLength() + 1));

            RefreshItemList();
        }

        /// <summary>
        /// Adds one KnapsackItem per entry of the extra reward JSON to mItemIconDatas, skipping a
        /// null or JSON-null value, then redraws the icons.
        /// </summary>
        private void GetOtherReward(JsonValue rewardJson)
        {
            if (rewardJson != null && !rewardJson.IsNull())
            {
                for (int i = 0; i < rewardJson.GetLength(); i++)
                {
                    KnapsackItem itemData = new KnapsackItem();
                    itemData.Init(rewardJson.Get(i));
                    mItemIconDatas.Add(itemData);
                }
            }

            RefreshRewards();
        }

        /// <summary>
        /// Removes the existing icons from mFiveGrid, creates one icon per stored item from the
        /// hidden template and asks the grid to reposition.
        /// </summary>
        private void RefreshRewards()
        {
            BJUtility.ClearChild(mFiveGrid);
            for (int i = 0; i < mItemIconDatas.Count; i++)
            {
                GameObject itemObj = KnapsackItemController.Create(mRewardIconPrefab, mFiveGrid, mItemIconDatas[i], false, false);
                KnapsackIconView icon = itemObj.GetComponentInChildren<KnapsackIconView>();
                RefreshEquipStar(mItemIconDatas[i], itemObj);
            }

            mFiveGrid.GetComponent<UIGrid>().repositionNow = true;
        }

        /// <summary>
        /// Only equipment types with a known equipment config get a star display, using that
        /// config's star value.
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
        /// The first call creates a row for each pay entry, using its target field as the row's
        /// target; later calls keep the rows and pass the current config to Refresh. Either way the
        /// grid is repositioned and the notification recomputed.
        /// </summary>
        private void RefreshItemList()
        {
            if (mCurItemContr.Count == 0)
            {
                for (int i = 0; i < mConfig.GetTotalPayInfo().GetLength(); i++)
                {
                    SummerDayChargeContentItem cction = SummerDayChargeContentItem.Create(mConfig, mConfig.GetTotalPayInfo().Get(i).Get("target").GetInt(),
                        new RewardInfo(mConfig.GetTotalPayInfo().Get(i)), mGrid.gameObject, mItemPreGo, ItemBtnCallBack);
                    mCurItemContr.Add(cction);
                }
            }
            else
            {
                for (int j = 0; j < mCurItemContr.Count; j++)
                {
                    mCurItemContr[j].Refresh(mConfig);
                }
            }

            mGrid.repositionNow = true;

            RefreshNotif();
        }

        /// <summary>
        /// Stops at the first row whose IsCanReceive is true; with no rows the delegate gets false.
        /// </summary>
        private void RefreshNotif()
        {
            bool sta = false;
            foreach (SummerDayChargeContentItem con in mCurItemContr)
            {
                if (con.IsCanReceive())
                {
                    sta = true;
                    break;
                }
            }
            if (mNotifDelegate != null)
            {
                mNotifDelegate(sta, mEventId);
            }
        }

        /// <summary>
        /// A click on the row whose target equals the number of pay entries sends two claims: one
        /// for that target and one for target plus one, and the success of the second also shows
        /// the extra reward's done marker. Example: with 5 entries, clicking target 5 claims 5 and
        /// 6, while clicking target 3 claims only 3.
        /// </summary>
        private void ItemBtnCallBack(int mTarget)
        {
            if (mTarget == mConfig.GetTotalPayInfo().GetLength())
            {
                SocketNetCommand cmd = new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_REWARD, GetRewardSuccess, GetRewardFail);
                cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
                cmd.AddField("holidayType", 1);
                cmd.AddField("eventId", mConfig.GetEventId());
                cmd.AddField("target", mTarget);
                SocketManager.GetInstance().Send(cmd);

                SocketNetCommand cmdSix = new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_REWARD, GetRewardSuccessSix, GetRewardFail);
                cmdSix.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
                cmdSix.AddField("holidayType", 1);
                cmdSix.AddField("eventId", mConfig.GetEventId());
                cmdSix.AddField("target", mTarget+1);
                SocketManager.GetInstance().Send(cmdSix);
            }
            else
            {
                SocketNetCommand cmd = new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_REWARD, GetRewardSuccess, GetRewardFail);
                cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
                cmd.AddField("holidayType", 1);
                cmd.AddField("eventId", mConfig.GetEventId());
                cmd.AddField("target", mTarget);
                SocketManager.GetInstance().Send(cmd);
            }
        }

        /// <summary>
        /// Status code 0 credits the reward, stores the received list from the reply and refreshes
        /// the rows; any other code shows the localized activity_ message for that code.
        /// </summary>
        private void GetRewardSuccess(JsonValue json)
        {
            RewardInfo rewardInfo = new RewardInfo(json);
            int sc = json.Get("sc").GetInt();
            if (sc == 0)
            {
                RewardManager.GetInstance().ProcessCurrency(rewardInfo, true, false);
                mConfig.SetEcvRecordList(json);
                RefreshItemList();
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("activity_" + sc), true);
            }
        }

        /// <summary>
        /// Same as GetRewardSuccess, but on status code 0 it also shows the extra reward's done
        /// marker.
        /// </summary>
        private void GetRewardSuccessSix(JsonValue json)
        {
            RewardInfo rewardInfo = new RewardInfo(json);
            int sc = json.Get("sc").GetInt();
            if (sc == 0)
            {
                RewardManager.GetInstance().ProcessCurrency(rewardInfo, true, false);
                mConfig.SetEcvRecordList(json);
                RefreshItemList();
                mSummerDayChargeFiveBtnDone.SetActive(true);
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("activity_" + sc), true);
            }
        }

        private void GetRewardFail(JsonValue json)
        {

        }
        /// <summary>
        /// Timer callback whose float argument is ignored. The seconds left until mPartEndTime
        /// become days plus hh:mm:ss, e.g. 90061 seconds shows 1 day and 01:01:01; at or after the
        /// end, the day label is emptied and 00:00:00 is shown.
        /// </summary>
        private void RefreshTime(float noUse)
        {
            string strFormat = LanguageManager.GetInstance().GetText("remain_days_format");
            if (mPartEndTime - GameManager.GetInstance().GetCurrentTime() > 0)
            {
                long remainTime = mPartEndTime - GameManager.GetInstance().GetCurrentTime();
                System.TimeSpan ts = System.TimeSpan.FromSeconds(remainTime);
                SummerDayChargeTimeBonLabel.text = string.Format(strFormat, ts.Days);
                SummerDayChargeTimeBonMinLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
            }
            else
            {
                SummerDayChargeTimeBonLabel.text = string.Empty;
                SummerDayChargeTimeBonMinLabel.text = "00:00:00";
            }
        }

        /// <summary>
        /// Hides and then destroys the panel object, but only when the behavior and its object
        /// still exist.
        /// </summary>
        public void Close()
        {
            if (mBehavior != null && mBehavior.gameObject != null)
            {
                mBehavior.gameObject.SetActive(false);
                Object.Destroy(mBehavior.gameObject);
            }
        }

        /// <summary>
        /// Returns null when no behavior is set.
        /// </summary>
        public GameObject GetGameObject()
        {
            if (mBehavior != null)
                return mBehavior.gameObject;

            return null;
        }
    }
}
