/*
 * Keeps the client-side state of in-game activities and turns it into red-dot ("notif_ui") and
 * button open/close broadcasts keyed by nav ids. The Init coroutine loads the pay-event, festival
 * and extra-activity config tables. Notification-center listeners, added in the constructor, then
 * drive refreshes and server requests over SocketManager. UpdateData requests NP data and rebuilds
 * four extra activities from player-info data and the extra config. It then runs a coroutine that
 * requests new-player and normal activities one after the other and merges them into
 * AllTimeActDataList and AllActEventDataList before refreshing buttons. Festival times come from
 * any RESPONSE_EVENT through SyncTime, and SetPartId plus a timer track the current part. The
 * extra-activity builders read mExtraActivyInfo and mExtraActConfigJson, so player info and
 * InitExtraActConfig must come before the first UpdateData.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace Base
{
    /// <summary>
    /// Registered with MonitorManager in Init and removed again in Clear; the static instance is
    /// the most recently constructed manager.
    /// </summary>
    public class ActivityDataManager : IBaseManager
    {
        /// <summary>
        /// Host behaviour used to start the UpdateAllType coroutine and as the game object that
        /// owns the festival part timer.
        /// </summary>
        private LSharpBehavior mBehavior;
        /// <summary>
        /// Created by InitActNPConfig and handed to every ActivityNPData built from an NP reply.
        /// </summary>
        private ActivityNPConfig mNPConfig;
        /// <summary>
        /// Stays null until the first NP reply with sc 0; UpdateActNPData returns early while it is
        /// null, and IsOpenNpAct reads it directly, so it must be set before IsOpenNpAct is called.
        /// </summary>
        private ActivityNPData mActNPData;        
        private Dictionary<int, List<AchievementConfig>> mActNPMap = new Dictionary<int, List<AchievementConfig>>();

        /// <summary>
        /// Added to the current time to give the four locally built extra activities an end time;
        /// with second-based times 1000000000 is roughly 31.7 years ahead.
        /// </summary>
        public const long FOR_EVER_ACT_ADD_TIME = 1000000000;//活动时间过长相加了就出粗,折中取10E9
        private const int GROWTH_FUND_ACT_ID = 40;//成长基金活动id
        private const int PLAYER_LEVEL_ACT_ID = 41;//冒险者成长活动id
        private const int LOGIN_ACT_ID = 42;//新手登录活动id
        private const int EVERY_BODY_ACTIVITY = 43;//全民购物活动

        /// <summary>
        /// Membership list read by IsExtraAct; it holds exactly the four extra-activity ids 40 to
        /// 43.
        /// </summary>
        private List<int> mExtraActIdList = new List<int>(){
            GROWTH_FUND_ACT_ID,
            PLAYER_LEVEL_ACT_ID,
            LOGIN_ACT_ID,
            EVERY_BODY_ACTIVITY
        };

        /// <summary>
        /// Names of JSON config tables passed to BJUtility.LoadJsonConfig; each table is read
        /// through its "root" array.
        /// </summary>
        private const string PAY_EVENT = "GameConfigPayEvent";
        private const string EXTRA_ACT_REWARD_PLAYER = "GameConfigRewardPlayer";
        public const string GAMECONFIGFESTIVALEVENT = "GameConfigFestivalEvent";
        public const string GAMECONFIGFESTIVALEXCHANE = "GameConfigFestivalEventExchange";

        //首充活动相关
        private bool isFirstPayOpen;
        /// <summary>
        /// True when no first-pay target reports cant_receive or can_receive; an empty target list
        /// also leaves it true.
        /// </summary>
        private bool isFirstPayReceive;
        /// <summary>
        /// First-pay target status keyed by target index; each reply overwrites the entries it
        /// lists and nothing removes old ones.
        /// </summary>
        public Dictionary<int, FirsPayActState> firstItemsState = new Dictionary<int, FirsPayActState>();

        /// <summary>
        /// Read from "hasBuyPayBackReward" in player info or set by SetIsBuyGrowthFun; while false
        /// every growth-fund item is built as cantReceive_noReach.
        /// </summary>
        private bool mIsPurchasedGrowthFund;//已购成长基金标志位
        /// <summary>
        /// Recomputed as "open and not yet fully received"; IsFirstPayShow returns it and
        /// CheckRecive only re-requests first-pay info while it is true.
        /// </summary>
        private bool isFirstPayShow;

        public bool IsNotif { get; set; }
        public ActivityType IsNotifType { get; set; }

        /// <summary>
        /// Pay-event config keyed by eventId, filled by InitActivityConfig, read by
        /// GetActivityConfig and emptied by Clear; on a duplicate id the first row stays and a
        /// warning is logged.
        /// </summary>
        private Dictionary<int, ActivityRewardData> s_lst = new Dictionary<int, ActivityRewardData>();
        /// <summary>
        /// Activities from the normal-type request; GetDataListByRecType filters only this list.
        /// </summary>
        public List<ActivityEventData> EventDataList = new List<ActivityEventData>();
        /// <summary>
        /// Activities from the new-player request, cleared at the start of each UpdateAllType.
        /// </summary>
        public List<ActivityEventData> NewPlayerEventDataList = new List<ActivityEventData>();
        /// <summary>
        /// Merged list in the order extra, new-player, normal; GetDataByEventId searches it, so for
        /// a repeated id the extra activity is found first.
        /// </summary>
        public List<ActivityEventData> AllActEventDataList = new List<ActivityEventData>();
        /// <summary>
        /// Merged list of server-sent activities only (new-player then normal); an empty list is
        /// what lets CheckSummerActBtnOpen and OpenDefaultPanel fall back to the open-id list.
        /// </summary>
        public List<ActivityEventData> AllTimeActDataList = new List<ActivityEventData>();
        /// <summary>
        /// Extra activities built locally by HandlerExtraActData; the growth fund is always added,
        /// the others only while unfinished.
        /// </summary>
        public List<ActivityEventData> mExtraActEventDataList = new List<ActivityEventData>();

        /// <summary>
        /// Set true when an activity reply carries iha == 1 and not reset here; once true, the
        /// open-id checks close nav 10064, 10100 and 10102 whatever ids are open.
        /// </summary>
        public bool IsHideSpecAct = false;
        /// <summary>
        /// Festival reward rows grouped by the key "festivalId_part_tab", for example "3_2_1" for
        /// festival 3, part 2, tab 1; UpdataFestivalTip rebuilds the same key for tabs 1 to 3 of
        /// the current part.
        /// </summary>
        public Dictionary<string, List<FestivalEventRewardData>> festivalDic = new Dictionary<string, List<FestivalEventRewardData>>();
        /// <summary>
        /// Exchange entries from config; festivalExchangeNum holds the matching counts keyed by
        /// each entry's id.
        /// </summary>
        public List<FestivalExchangeInfo> festivalExchangeData = new List<FestivalExchangeInfo>();
        /// <summary>
        /// Festival window in current-time units, written by SyncTime; IsActiveOpen needs the
        /// current time strictly between start and end.
        /// </summary>
        public long mFestivalStartTime;
        public long mFestivalEndTime;
        public int mFestivalId;
        /// <summary>
        /// Current festival part, chosen by SetPartId; stays 0 until a part has been chosen.
        /// </summary>
        public int mFestivalPartId =0;
        /// <summary>
        /// Login task id to the list of login keys sent by the server; festivalType 1 rows match
        /// against it with "targetExta:target".
        /// </summary>
        public Dictionary<int, List<string>> festivalLoginList = new Dictionary<int, List<string>>();
        /// <summary>
        /// Task id to current progress for taskType 3 tasks.
        /// </summary>
        public Dictionary<int, int> festivalNowValue = new Dictionary<int, int>();
        /// <summary>
        /// Reward id to claimed count: 1 for taskType 1 and 3, the server's num for taskType 2 and
        /// 4; the tip check treats any entry as claimed at least once.
        /// </summary>
        public Dictionary<int, int> festivalUseNum = new Dictionary<int, int>();
        /// <summary>
        /// Task id to (target to recharge count), pre-seeded with 0 from festivalType 4 config
        /// rows; SuccessRequest only updates targets seeded here.
        /// </summary>
        public Dictionary<int, Dictionary<int, int>> festivalRechargeNum = new Dictionary<int, Dictionary<int, int>>();
        /// <summary>
        /// Part number to beginAfterDays and, below, to durationDays; the first config row seen for
        /// a part sets both.
        /// </summary>
        public Dictionary<int, int> partStartTime = new Dictionary<int, int>();
        public Dictionary<int, int> partDurationTime = new Dictionary<int, int>();
        public Dictionary<int, int> festivalExchangeNum = new Dictionary<int, int>();
        public bool hasDarkCaveReward = false;
        private bool mIsFirstNormalUpdate = true;                             //是否第一次刷新Normal协议活动数据
        private bool mIsFirstNPUpdate = true;                                 //是否第一次刷新新手登录活动数据
        /// <summary>
        /// Static reference replaced by each new constructor call after the old instance's
        /// listeners are removed.
        /// </summary>
        private static ActivityDataManager instance_ = null;

        /// <summary>
        /// True after Init finishes; while true the extra builders take receivedId from player
        /// info, otherwise from the previously built data. HandlerExtraActData clears it, so only
        /// the first build after Init reads the server records.
        /// </summary>
        private bool mIsUpdateExtra = false;                                  //额外活动的数据刷新标志
        /// <summary>
        /// Last built extra-activity data; besides being listed, each one supplies receivedId for
        /// the next rebuild while mIsUpdateExtra is false.
        /// </summary>
        private ActivityEventData mNpLoginActRecList;
        private ActivityEventData mPlayerLevelActRecList;
        private ActivityEventData mGrowthFundActRecList;
        private ActivityEventData mEveryBoyBuyRewardRecList;

        /// <summary>
        /// Returns the most recently constructed manager, or null before the first constructor
        /// call.
        /// </summary>
        public static ActivityDataManager instance
        {
            get
            {
                return instance_;
            }
        }
        public const string ACTIVITY_RECEIVE_STATE_CHANGE = "activity_receive_state_change";//活动本地推送的标识
        /// <summary>
        /// Nav id of the panel to open after login, from "loginDefaultOpenPanel"; 0 when missing,
        /// which opens nothing.
        /// </summary>
        private int mLoginDefaultOpenPanel;
        /// <summary>
        /// Set by LoadIsDefaultOPenPanel; when true the nav 10058 panel is not opened
        /// automatically.
        /// </summary>
        public bool isCloseDefault { get; set;}
        /// <summary>
        /// Festival part timer, created once by SetPartId while the festival is open and stopped
        /// when it is not.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// End of the current festival part; RefreshPartTime re-runs SetPartId once the current
        /// time passes it.
        /// </summary>
        public long mPartEndTime = 0;
        /// <summary>
        /// Ids from "ppRewardRecvInfo", appended on each player-info load; RefresnBtn only tests
        /// membership for ids 296 to 298, so repeats do not change the result.
        /// </summary>
        public List<int> mDailyFoodREceiveIds = new List<int>();
        /// <summary>
        /// 前段展示的按钮不开活动 关闭按钮
        /// </summary>
        public List<int> closeActNavIds = new List<int>();
        /// <summary>
        /// Replaced in full whenever player info carries "recvBCERRecord", otherwise left as it
        /// was.
        /// </summary>
        public List<int> recvBCERRecord = new List<int>();
        /// <summary>
        /// Holiday type to event ids that still have something to claim; UpdateOtherActNotif turns
        /// this into nav red dots through GetNavId.
        /// </summary>
        private Dictionary<int, List<int>> mOtherActNotifListId = new Dictionary<int, List<int>>();
        /// <summary>
        /// Event ids from the last successful open-activity reply; it decides whether nav 10064,
        /// 10100, 10102 and 10058 are shown.
        /// </summary>
        protected List<int> mOpenActIdList = new List<int>();
        /// <summary>
        /// True from RequestOpenActIdList until either callback fires; UpdateAllType waits on it
        /// before refreshing buttons.
        /// </summary>
        private bool mIsWaitOpenActIds = false;
        /// <summary>
        /// The old instance's listeners are removed first so that only one manager reacts to each
        /// event; the listeners added here must match Destroy one for one.
        /// </summary>
        public ActivityDataManager(LSharpBehavior behavior)
        {
            if (instance_ != null)
            {
                instance_.Destroy();
            }

            mBehavior = behavior;
            instance_ = this;

            IsNotif = false;

            //Event单一数据类型列表，用于记录状态
            EventDataList = new List<ActivityEventData>();
            NewPlayerEventDataList = new List<ActivityEventData>();
            mExtraActEventDataList = new List<ActivityEventData>();
            AllActEventDataList = new List<ActivityEventData>();
            AllTimeActDataList = new List<ActivityEventData>();
            // TASK_INIT, upgrade_level and request_activity_update all run the full UpdateData
            // refresh.
            EventNotificationCenter.GetInstance().AddListener("TASK_INIT", UpdateData);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", LoadActivityExtraInfo);

            EventNotificationCenter.GetInstance().AddListener<JsonValue>("Activity_Manager_First_pay", FirstPayReceiveState);
            EventNotificationCenter.GetInstance().AddListener("upgrade_level", UpdateData);
            EventNotificationCenter.GetInstance().AddListener("first_pay_act_close", FirstPayRecived);
            EventNotificationCenter.GetInstance().AddListener("request_activity_update", UpdateData);
            EventNotificationCenter.GetInstance().AddListener<string>(ACTIVITY_RECEIVE_STATE_CHANGE, UpdateActRecState);
            EventNotificationCenter.GetInstance().AddListener<string>("other_activity_notif_update",UpdateSingleEventNotif);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("np_activity_cur_value_update", UpdateActNPData);
            // Two handlers share RESPONSE_EVENT and run on every socket response; SyncTime may
            // unsubscribe itself later while CheckOffersGift stays.
            EventNotificationCenter.GetInstance().AddListener<int, JsonValue>("RESPONSE_EVENT",SyncTime);
            EventNotificationCenter.GetInstance().AddListener<int, JsonValue>("RESPONSE_EVENT", CheckOffersGift);
            EventNotificationCenter.GetInstance().AddListener("call_btn_state", RequestOpenActIdList);
            EventNotificationCenter.GetInstance().AddListener("charge_success", CheckRecive);
        }

        /// <summary>
        /// Mirrors the constructor's subscriptions with the same delegates; a listener added there
        /// has to be removed here as well, or an old instance keeps receiving events.
        /// </summary>
        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("TASK_INIT", UpdateData);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", LoadActivityExtraInfo);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("Activity_Manager_First_pay", FirstPayReceiveState);
            EventNotificationCenter.GetInstance().RemoveListener("upgrade_level", UpdateData);
            EventNotificationCenter.GetInstance().RemoveListener("first_pay_act_close", FirstPayRecived);
            EventNotificationCenter.GetInstance().RemoveListener("request_activity_update", UpdateData);
            EventNotificationCenter.GetInstance().RemoveListener<string>(ACTIVITY_RECEIVE_STATE_CHANGE, UpdateActRecState);
            EventNotificationCenter.GetInstance().RemoveListener<string>("other_activity_notif_update", UpdateSingleEventNotif);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("np_activity_cur_value_update", UpdateActNPData);
            EventNotificationCenter.GetInstance().RemoveListener<int, JsonValue>("RESPONSE_EVENT", SyncTime);
            EventNotificationCenter.GetInstance().RemoveListener<int, JsonValue>("RESPONSE_EVENT", CheckOffersGift);
            EventNotificationCenter.GetInstance().RemoveListener("call_btn_state", RequestOpenActIdList);
            EventNotificationCenter.GetInstance().RemoveListener("charge_success", CheckRecive);
        }

        private ActivityExtraInfo mExtraActivyInfo;
        /// <summary>
        /// Null until the first fetch_player_info event has been handled.
        /// </summary>
        public ActivityExtraInfo GetExtraActInfo()
        {
            return mExtraActivyInfo;
        }

        /// <summary>
        /// -100 marks "time zone not received": GetNetTimeDate then uses the system zone,
        /// CheckOffersGift skips computing SPTZero, and Clear restores the marker.
        /// </summary>
        public int NetTimeZone = -100;
        //load活动信息(玩家额外信息的接口返回数据)
        private void LoadActivityExtraInfo(JsonValue json)
        {
            // Handles fetch_player_info: stores the server time zone and extra info, then the
            // growth-fund flag, default panel, daily food records, login records and the
            // other-activity claim lists.
            NetTimeZone = json.Get("timeZone").GetInt();
            mExtraActivyInfo = new ActivityExtraInfo(json);
            // Only the value 1 counts as purchased; any other number leaves the flag false.
            mIsPurchasedGrowthFund = json.Get("hasBuyPayBackReward").GetInt() == 1 ? true : false;
            if (!json.Get("loginDefaultOpenPanel").IsNull())
            {
                mLoginDefaultOpenPanel = json.Get("loginDefaultOpenPanel").GetInt();
            }
            else
            {
                mLoginDefaultOpenPanel = 0;
            }
            if (!json.Get("ppRewardRecvInfo").IsNull())
            {
                for(int i = 0; i < json.Get("ppRewardRecvInfo").GetLength(); i++)
                {
                    mDailyFoodREceiveIds.Add(json.Get("ppRewardRecvInfo").Get(i).GetInt());
                }
            }
            //累积登录领取记录
            if (json.HasKey("recvBCERRecord"))
            {
                // The list is emptied only when the key is present, so a reply without it keeps
                // the previous records.
                recvBCERRecord.Clear();
                for (int i = 0; i < json.Get("recvBCERRecord").GetLength(); i++)
                {
                    recvBCERRecord.Add(json.Get("recvBCERRecord").Get(i).GetInt());
                }
            }
            //活动开放时间数据
            HanderOtherActNotifData(json);
        }
        public int GetLogDefOpPanelID()
        {
            return mLoginDefaultOpenPanel;
        }


        /// <summary>
        /// Handles NP progress pushes: applies the change, tells listeners the NP data changed, and
        /// only while the NP activity is still running sets the nav 10062 dot on or off.
        /// </summary>
        private void UpdateActNPData(JsonValue json)
        {
            if(mActNPData == null)
            {
                return;
            }
            mActNPData.ChangeTaskCurValue(json);
            EventNotificationCenter.GetInstance().Broadcast("np_activity_data_update");
            if (IsOpenNpAct())
            {
                if (mActNPData.IsHaveCanReceive() || mActNPData.IsAllRewardHaveCanReceive())
                {
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10062, true);
                }
                else
                {
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10062, false);
                }
            }
        }

        protected const string HOLIDAY_TYPE_KEY = "holidayType";
        //打开其它活动通知相关
        private void UpdateSingleEventNotif(string j)
        {
            // The payload is a JSON string holding holidayType and eventId; after the id is
            // recorded, listeners are told to refresh tab dots.
            JsonValue json = JsonUtility.ToObjectFromJS(j);
            int holidayType = json.Get(HOLIDAY_TYPE_KEY).GetInt();
            int eventId = json.Get("eventId").GetInt();
            RefreshSingleEventNotif(holidayType, eventId);
            EventNotificationCenter.GetInstance().Broadcast("other_activity_tab_notif_update");
        }

        /// <summary>
        /// Adds the event id to its holiday type's list without duplicates, then re-broadcasts
        /// dots. UpdataFestivalTip also calls it with mFestivalId as the type and a tab number as
        /// the id; since GetNavId maps only type 1, such entries only show a nav dot when the
        /// festival id is 1.
        /// </summary>
        public void RefreshSingleEventNotif(int holidayType,int eventId)
        {
            if (!mOtherActNotifListId.ContainsKey(holidayType))
            {
                mOtherActNotifListId.Add(holidayType, new List<int>());
            }
            if (mOtherActNotifListId[holidayType].IndexOf(eventId) < 0)
            {
                mOtherActNotifListId[holidayType].Add(eventId);
            }
            UpdateOtherActNotif();
        }

        //其它活动通知数据解析，请求活动已开放列表(目前只有月卡活动列表)返回数据也包含该数据
        private void HanderOtherActNotifData(JsonValue json)
        {
            // Reads "holidayRecvActiveJa", an array of {holidayType, canRecvEventIdJa}, and
            // rebuilds the claim map from it; used for player info and for open-activity replies.
            JsonValue otherActNotifJa = json.Get("holidayRecvActiveJa");
            for (int i = 0; i < otherActNotifJa.GetLength(); i++)
            {
                if(mOtherActNotifListId == null)
                {
                    mOtherActNotifListId = new Dictionary<int, List<int>>();
                }
                // The clear runs only on the first entry, so every holidayType's ids remain.
                // An empty array leaves the old data as it was.
                if (i == 0)
                {
                    mOtherActNotifListId.Clear();
                }
                JsonValue actJson = otherActNotifJa.Get(i);
                int holidayType = actJson.Get(HOLIDAY_TYPE_KEY).GetInt();
                JsonValue eventIdListJa = actJson.Get("canRecvEventIdJa");
                // A holiday type gets a list even when its id array is empty; UpdateOtherActNotif
                // skips empty lists.
                if (!mOtherActNotifListId.ContainsKey(holidayType))
                {
                    mOtherActNotifListId.Add(holidayType, new List<int>());
                }
                for (int j = 0; j < eventIdListJa.GetLength(); j++)
                {
                    int eventId = eventIdListJa.Get(j).GetInt();
                    if (mOtherActNotifListId[holidayType].IndexOf(eventId) < 0)
                    {
                        mOtherActNotifListId[holidayType].Add(eventId);
                    }
                }
            }
        }
        //刷新其它活动开放时间列表
        private void RefreshOtherActNotif(JsonValue json)
        {
            // A reply with a non-zero sc leaves both the open-id list and the claim map unchanged.
            if(json.Get("sc").GetInt() != 0)
            {
                return;
            }
            JsonValue eventIds = json.Get("eventIds");
            mOpenActIdList.Clear();
            for (int j = 0; j < eventIds.GetLength(); j++)
            {
                mOpenActIdList.Add(eventIds.Get(j).GetInt());
            }
            // Event id 5 missing from the open list, or the hide flag set, closes nav 10064.
            if (IsHideSpecAct || mOpenActIdList.IndexOf(5) < 0)
            {
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10064);
            }
            HanderOtherActNotifData(json);
            UpdateOtherActNotif();
        }

        public List<int> GetOpenActIdList()
        {
            return mOpenActIdList;
        }

        //请求开放的活动列表（目前策划需要求月卡、喂食宠物、每周签到、夏日活动）
        public void RequestOpenActIdList()
        {
            // The waiting flag is set before sending so UpdateAllType cannot run past its wait
            // before this request has gone out; holiday type is always 1. Also runs on
            // call_btn_state.
            mIsWaitOpenActIds = true;
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_OPEN_EVENT_ID, RequestActIdCallBack, RequestActIdFailCallBack);
            cmd.AddField(HOLIDAY_TYPE_KEY, 1);
            cmd.SetIsBlock(false);
            SocketManager.GetInstance().Send(cmd);
        }
        private void RequestActIdFailCallBack(JsonValue json)
        {
            mIsWaitOpenActIds = false;
        }

        /// <summary>
        /// Both outcomes clear the waiting flag; on a non-zero sc the previous open list is kept
        /// and the button checks below still run on it.
        /// </summary>
        protected void RequestActIdCallBack(JsonValue json) 
        {
            mIsWaitOpenActIds = false;
            int sc = json.Get("sc").GetInt();
            if (sc == 0)
            {
                JsonValue eventIds = json.Get("eventIds");
                mOpenActIdList.Clear();
                for (int j = 0; j < eventIds.GetLength(); j++)
                {
                    mOpenActIdList.Add(eventIds.Get(j).GetInt());
                }
            }

            // Open ids map to buttons: 5 to nav 10064 (close only), 9 to 10100 and 10 to 10102
            // (open or close); every closed nav id is appended to closeActNavIds.
            if (IsHideSpecAct || mOpenActIdList.IndexOf(5) < 0)
            {
                closeActNavIds.Add(10064);
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10064);
            }
            if (IsHideSpecAct || mOpenActIdList.IndexOf(9) < 0)
            {
                closeActNavIds.Add(10100);
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10100);
            }
            else
            {
                EventNotificationCenter.GetInstance().Broadcast<int>("open_button", 10100);
            }
            if (IsHideSpecAct || mOpenActIdList.IndexOf(10) < 0)
            {
                closeActNavIds.Add(10102);
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10102);
            }
            else
            {
                EventNotificationCenter.GetInstance().Broadcast<int>("open_button", 10102);
            }
            // An empty open list closes nav 10064 as well.
            if (mOpenActIdList.Count <= 0)
            {
                closeActNavIds.Add(10064);
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10064);
            }

        }

        /// <summary>
        /// Only turns dots on: each holiday type with at least one id and a non-zero nav id gets
        /// "true". Turning a dot off is left to HideOtherActNotif.
        /// </summary>
        private void UpdateOtherActNotif()
        {
            foreach (KeyValuePair<int, List<int>> pair in mOtherActNotifListId)
            {
                List<int> v = pair.Value;
                if (v.Count > 0)
                {
                    int navId = GetNavId(pair.Key);
                    if (navId == 0)
                    {
                        continue;
                    }
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", navId, true);
                }
            }
        }

        //判断该活动的单个按钮是否有提示
        public bool IsOtherEvenitNotif(int holidayType,int eventId)
        {
            // True only when the holiday type is known and its list contains the event id.
            if(mOtherActNotifListId.ContainsKey(holidayType) && mOtherActNotifListId[holidayType].IndexOf(eventId) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Broadcasts "off" for the mapped nav id (0 for unmapped types) without touching the
        /// stored ids, so a later UpdateOtherActNotif turns the dot on again unless
        /// SetOtherActReceive removed them.
        /// </summary>
        public void HideOtherActNotif(int holidayType)
        {
            int navId = GetNavId(holidayType);
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", navId, false);
        }

        /// <summary>
        /// Only holiday type 1 has a nav id (10058); every other type gives 0, which callers treat
        /// as "no button".
        /// </summary>
        private int GetNavId(int holidayType)
        {
            switch (holidayType)
            {
                case 1:
                    return 10058;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Removes one claimed event id; the holiday type keeps its list even when it becomes
        /// empty.
        /// </summary>
        public void SetOtherActReceive(int holidayId, int eventid)
        {
            if (mOtherActNotifListId.ContainsKey(holidayId) && mOtherActNotifListId[holidayId].IndexOf(eventid) >= 0)
            {
                mOtherActNotifListId[holidayId].Remove(eventid);
            }
        }

        /// <summary>
        /// The payload is a JSON string with eventId and targetIndexs. Items of that event whose
        /// targetIndex is listed become canReceive; an event not in AllActEventDataList is ignored,
        /// and no dot is broadcast here.
        /// </summary>
        private void UpdateActRecState(string content)
        {
            JsonValue jv = JsonUtility.ToObjectFromJS(content);
            int actId = jv.Get("eventId").GetInt();
            List<int> idlist = new List<int>();
            for (int i = 0; i < jv.Get("targetIndexs").GetLength(); i++)
            {
                idlist.Add(jv.Get("targetIndexs").Get(i).GetInt());
            }
            ActivityEventData ae = GetDataByEventId(actId);
            if (ae != null)
            {
                for (int i = 0; i < ae.ItemLst.Count; i++)
                {
                    if (idlist.IndexOf(ae.ItemLst[i].targetIndex) >= 0)
                    {
                        ae.ItemLst[i].recState = ActRecStateType.canReceive;
                    }
                }
            }
        }
        /// <summary>
        /// Marking the first pay received makes the show flag false whether or not the activity is
        /// open.
        /// </summary>
        private void FirstPayRecived()
        {
            isFirstPayReceive = true;
            isFirstPayShow = !isFirstPayReceive && isFirstPayOpen ? true : false;
        }

        //创角后首次充值成功后重新请求一次首充活动数据


        private void CheckRecive()
        {
            // Runs on charge_success; only while the first-pay button is shown is info request
            // 23004 re-sent, with one callback for success and failure.
            if (isFirstPayShow)
            {
                SocketNetCommand cmd = new SocketNetCommand(23004, RequestInfoCallBack, RequestInfoCallBack);
                cmd.SetIsBlock(false);
                SocketManager.GetInstance().Send(cmd);
            }
        }

        /// <summary>
        /// 请求首充活动信息回调.
        /// </summary>
        /// <param name="json">Json.</param>
        private void RequestInfoCallBack(JsonValue json)
        {
            // Same status scan as FirstPayReceiveState but keeps the current open flag; a non-zero
            // sc changes nothing.
            int index = json.Get("sc").GetInt();
            switch (index)
            {
                case 0:
                    JsonValue items = json.Get("firstPayInfo").Get("targetInfo");
                    isFirstPayReceive = true;
                    bool value = false;
                    // Example: statuses [can_receive, another status] leave received false and
                    // turn the nav 10042 dot on; if every target reports a status other than
                    // cant_receive and can_receive, received stays true and the button is hidden.
                    for (int i = 0; i < items.GetLength(); i++)
                    {
                        int k = items.Get(i).Get("index").GetInt();
                        firstItemsState[k] = (FirsPayActState)items.Get(i).Get("status").GetInt();
                        if (firstItemsState[k] == FirsPayActState.cant_receive)
                        {
                            isFirstPayReceive = false;
                        }
                        else if (firstItemsState[k] == FirsPayActState.can_receive)
                        {
                            isFirstPayReceive = false;
                            value = true;
                        }
                    }
                    isFirstPayShow = !isFirstPayReceive && isFirstPayOpen ? true : false;
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10042, value);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 首充活动领取状态.
        /// </summary>
        /// <param name="json">Json.</param>
        private void FirstPayReceiveState(JsonValue json)
        {
            // "sp" equal to 1 opens the first-pay activity; any other value closes it.
            if (json.Get("sp").GetInt() == 1)
            {
                isFirstPayOpen = true;
            }
            else
            {
                isFirstPayOpen = false;
            }
            // Targets are read from gameProfile.firstPayInfo.targetInfo; the received flag starts
            // true and any unfinished target clears it.
            JsonValue items = json.Get("gameProfile").Get("firstPayInfo").Get("targetInfo");
            isFirstPayReceive= true;
            bool value = false;
            for (int i = 0; i < items.GetLength(); i++)
            {
                int k = items.Get(i).Get("index").GetInt();
                firstItemsState[k] = (FirsPayActState)items.Get(i).Get("status").GetInt();
                if (firstItemsState[k] == FirsPayActState.cant_receive)
                {
                    isFirstPayReceive = false;
                }
                else if (firstItemsState[k] == FirsPayActState.can_receive) 
                {
                    isFirstPayReceive = false;
                    value = true;
                }
            }
            isFirstPayShow = !isFirstPayReceive && isFirstPayOpen ? true : false;
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10042, value);
        }

        /// <summary>
        /// 是否显示首充按钮.
        /// </summary>
        public bool IsFirstPayShow()
        {
            return isFirstPayShow;
        }

        /// <summary>
        /// Resets the per-session values: pay config, SPTZero, the time-zone marker and the
        /// battle-pass flag, so the next CheckOffersGift recomputes the day start. Listeners and
        /// festival tables stay; GetActivityConfig returns null until the pay config is loaded
        /// again.
        /// </summary>
        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);

            s_lst.Clear();
            SPTZero = -1;
            NetTimeZone = -100;
            isBPActOpen = true;
        }

        private void InitActivityConfig()
        {
            // Loads the pay-event table into s_lst, then the festival reward table and the
            // festival exchange table into the festival dictionaries.
            JsonValue jsonValue = BJUtility.LoadJsonConfig(PAY_EVENT).Get("root");
            for (int i = 0; i < jsonValue.GetLength(); i++)
            {
                ActivityRewardData activityData = new ActivityRewardData(jsonValue.Get(i));
                if (!s_lst.ContainsKey(activityData.eventId))
                {
                    s_lst.Add(activityData.eventId, activityData);
                }
                else
                {
                    BJDebug.LogWarning("配置异常，重复添加payActivityId:" + activityData.eventId);
                }
            }

            #region 庆典活动相关
            JsonValue festivalEventJson = BJUtility.LoadJsonConfig(GAMECONFIGFESTIVALEVENT).Get("root");
            for (int i = 0; i < festivalEventJson.GetLength(); i++)
            {
                FestivalEventRewardData festivalData = new FestivalEventRewardData();
                festivalData.Init(festivalEventJson.Get(i));
                // Login rows (festivalType 1) get an empty list per task id so that
                // UpdataFestivalTip can index festivalLoginList for them before any server data
                // arrives.
                if(festivalData.festivalType ==1&& !festivalLoginList.ContainsKey(festivalData.taskId))
                    festivalLoginList[festivalData.taskId] = new List<string>();
                if (festivalData.festivalType ==4)
                {
                    if (!festivalRechargeNum.ContainsKey(festivalData.taskId))
                        festivalRechargeNum[festivalData.taskId] = new Dictionary<int, int>();
                    // Recharge rows (festivalType 4) seed one zero counter per target; these keys
                    // decide which targets SuccessRequest later reads from the server value.
                    festivalRechargeNum[festivalData.taskId][festivalData.target] = 0;
                }

                if (!partStartTime.ContainsKey(festivalData.part))
                {
                    partStartTime.Add(festivalData.part, festivalData.beginAfterDays);
                }
                if (!partDurationTime.ContainsKey(festivalData.part))
                {
                    partDurationTime.Add(festivalData.part, festivalData.durationDays);
                }
                // Rows sharing festival id, part and tab share one list; a new key starts a new
                // list.
                string key = festivalData.festivalId + "_" + festivalData.part+"_"+festivalData.tab;
                if (festivalDic.ContainsKey(key))
                    festivalDic[key].Add(festivalData);
                else
                {
                    List<FestivalEventRewardData> list = new List<FestivalEventRewardData>();
                    list.Add(festivalData);
                    festivalDic.Add(key, list);
                }
            }
            JsonValue festivalExchangeJson = BJUtility.LoadJsonConfig(GAMECONFIGFESTIVALEXCHANE).Get("root");
            for (int i = 0; i < festivalExchangeJson.GetLength(); i++)
            {
                FestivalExchangeInfo item = new FestivalExchangeInfo();
                item.Init(festivalExchangeJson.Get(i));
                festivalExchangeData.Add(item);
                // Exchange counts start at 0 and only change when an exchange reply mentions the
                // id.
                festivalExchangeNum[item.id] = 0;
            }

            #endregion

        }

        private JsonValue mExtraActConfigJson;
        /// <summary>
        /// Keeps the whole "root" array; each extra builder scans it and picks rows whose "type"
        /// equals its own event id.
        /// </summary>
        private void InitExtraActConfig()
        {
            mExtraActConfigJson = BJUtility.LoadJsonConfig(EXTRA_ACT_REWARD_PLAYER).Get("root");
        }

        /// <summary>
        /// Spreads loading over several frames with a yield between steps; mIsUpdateExtra becomes
        /// true only at the end, so the next extra rebuild reads claim records from player info.
        /// </summary>
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            LoadIsDefaultOPenPanel();
            yield return 1;
            InitActivityConfig();
            yield return 1;
            InitExtraActConfig();
            yield return 1;
            InitActNPConfig();
            yield return 1;
            mIsUpdateExtra = true;
        }
        
        /// <summary>
        /// Reads the saved "IsShowDefaultPanel" file, keyed by day of month. For example, on the
        /// 15th a file holding {"15":15} sets isCloseDefault; a file that matches no key leaves it
        /// false.
        /// </summary>
        private void LoadIsDefaultOPenPanel()
        {
            JsonValue js = BJUtility.ReadJsonFromFile("IsShowDefaultPanel");
            if (js != null)
            {
                int day = DateTime.Now.Day;
                if (js.Get(day.ToString()) != null)
                {
                    // A present key whose value differs from today's day leaves isCloseDefault as
                    // it was.
                    if (js.Get(day.ToString()).GetInt() == day)
                    {
                        isCloseDefault = true;
                    }
                }
                else
                {
                    isCloseDefault = false;
                }
            }
            else
            {
                isCloseDefault = false;
            }
        }

        //初始化NP配置表
        private void InitActNPConfig()
        {
            mNPConfig = new ActivityNPConfig();
        }

        public ActivityNPConfig GetActNPConfig()
        {
            return mNPConfig;
        }

        /// <summary>
        /// True only for the four extra-activity ids held in mExtraActIdList.
        /// </summary>
        public bool IsExtraAct(int eventId)
        {
            return mExtraActIdList.IndexOf(eventId) >= 0 ? true : false;
        }
        /// <summary>
        /// 刷新奖励小红点状态的主控函数.
        /// </summary>
        /// <param name="actType">Act Type.</param>
        public void RefresnBtn(ActivityType actType)
        {
            // Rebuilds red dots in a fixed order: other-activity dots, the nav 10058 dot for any
            // claimable server activity (only ever turned on here), then nav 10029 from extra
            // activities, VIP cards and daily food windows. The first reason found for 10029
            // returns at once, so CheckSummerActBtnOpen only runs when no 10029 dot is set.
            UpdateOtherActNotif();
            //夏日活动显示控制
            if (AllTimeActDataList != null)
            {
                for(int i = 0; i < AllTimeActDataList.Count; i++)
                {
                    if (AllTimeActDataList[i].IsAtLeastOneCanReceive())
                    {
                        EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10058, true);
                    }
                }
            }
            if (mExtraActEventDataList != null)
            {
                for (int i = 0; i < mExtraActEventDataList.Count; i++)
                {
                    // A claimable extra activity stops the scan; an unclaimable one broadcasts
                    // "off" and the loop moves on to the next.
                    if (mExtraActEventDataList[i].IsAtLeastOneCanReceive())
                    {
                        EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10029, true);
                        return;
                    }
                    else
                    {
                        EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10029, false);
                    }
                }
            }
            if (VipManager.GetInstance().CanReciveCard(CardType.monthCard) || VipManager.GetInstance().CanReciveCard(CardType.finalCard))
            {
                EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10029, true);
                return;
            }
            else
            {
                EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10029, false);
            }
            // Checks daily food ids 296, 297 and 298, skipping any already received.
            for (int g = 296; g < 299; ++g)
            {
                if (instance.mDailyFoodREceiveIds.IndexOf(g) >= 0)
                {
                    continue;
                }
                string strkey = string.Format(PpGetFoodItemController.KEY_STRING, g);
                JsonValue timeJson = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey(strkey));
                // The window from global config is [start, end) in server-zone hours. For example
                // [11, 13] lights the dot at 11:xx and 12:xx but not at 13:00.
                if(GetNetTimeDate().Hour >= timeJson.Get(0).GetInt() && GetNetTimeDate().Hour< timeJson.Get(1).GetInt())
                {
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10029, true);
                    return;
                }
            }
            CheckSummerActBtnOpen();
        }

        /// <summary>
        /// Decides the nav 10058 button. If there are server activities it is opened. With none, it
        /// is opened only when an id in SummerActPanelController.mCanOpenList is open, and it is
        /// closed when the open-id list is empty or holds none of them.
        /// </summary>
        private void CheckSummerActBtnOpen()
        {
            if (IsHideSpecAct)
            {
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10058);
            }
            #region 打开/关闭夏日活动按钮
            if (AllTimeActDataList != null && AllTimeActDataList.Count == 0)
            {
                foreach (int item in SummerActPanelController.mCanOpenList)
                {
                    if (mOpenActIdList != null && mOpenActIdList.Count > 0)
                    {
                        if (mOpenActIdList.Contains(item))
                        {
                            EventNotificationCenter.GetInstance().Broadcast<int>("open_button", 10058);
                            return;
                        }
                    }
                    else
                    {
                        EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10058);
                        return;
                    }
                }
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10058);
            }
            else
            {
                EventNotificationCenter.GetInstance().Broadcast<int>("open_button", 10058);
            }
            #endregion
        }

        /// <summary>
        /// 通过evetid取得一个event.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public ActivityEventData GetDataByEventId(int id)
        {
            // Linear search of the merged list; null before the first merge or for an unknown id.
            ActivityEventData ae = AllActEventDataList.Find((ActivityEventData a) =>
            {
                if (a.eventId == id)
                {
                    return true;
                }
                return false;
            });
            return ae;
        }

        /// <summary>
        /// 通过类型取得一个eventlist.
        /// </summary>
        /// <param name="type">Type.</param>
        public List<ActivityEventData> GetDataListByRecType(int type)
        {
            // Returns a new list each call, holding only normal activities whose receiveType
            // matches.
            List<ActivityEventData> aeList = new List<ActivityEventData>();
            for (int i = 0; i < EventDataList.Count; i++)
            {
                if (EventDataList[i].receiveType == type)
                {
                    aeList.Add(EventDataList[i]);
                }
            }
            return aeList;
        }

        /// <summary>
        /// 更新活动数据在这里.
        /// </summary>
        private void UpdateData()
        {
            // Sends NP and festival requests without waiting, builds the extra activities
            // synchronously before the coroutine starts so its merge picks them up, then requests
            // server activities in order. The festival requests send only once SyncTime has opened
            // the festival window.
            UpdateNPData();
            HandlerExtraActData();
            mBehavior.StartCoroutine(UpdateAllType());
            RequestFestivalData();
            RequestExchangeData();
        }
        
        /// <summary>
        /// 更新NP活动记录
        /// </summary>
        private void UpdateNPData()
        {
            // Only a success callback is given, so a failed request leaves the previous NP data in
            // place.
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ACTIVITY_NP_DATA, GetNPDataCallBack);
            cmd.SetIsBlock(false);
            SocketManager.GetInstance().Send(cmd);
        }

        private void GetNPDataCallBack(JsonValue json)
        {
            // A reply with sc 0 replaces the NP data; an ended activity closes nav 10062,
            // otherwise the dot follows whether any reward can be claimed.
            int sccode = json.Get("sc").GetInt();
            if (sccode == 0)
            {
                mActNPData = new ActivityNPData(json, mNPConfig);
                long npTimes = mActNPData.GetEndTime() - GameManager.GetInstance().GetCurrentTime();
                if (npTimes <= 0)//活动结束
                {
                    EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10062);
                }
                else if (mActNPData.IsHaveCanReceive() || mActNPData.IsAllRewardHaveCanReceive())
                {
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10062, true);
                }
                else
                {
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10062, false);
                }
            }
        }

        public bool IsOpenNpAct()
        {
            // Open while the NP end time is still ahead of the current time; an end time equal to
            // now counts as closed.
            long npTimes = mActNPData.GetEndTime() - GameManager.GetInstance().GetCurrentTime();
            if (npTimes <= 0)
            {
                return false;
            }
            return true;
        }

        public ActivityNPData GetActNPData()
        {
            return mActNPData;
        }

        /// <summary>
        /// Rebuilds the four extra activities and keeps them in the list as follows: login only
        /// while unfinished (otherwise nav 10063 closes), level and every-body purchase only while
        /// some item is unclaimed, and growth fund always. For example, a login activity with 7
        /// items and 7 received ids is dropped.
        /// </summary>
        private void HandlerExtraActData()
        {
            mNpLoginActRecList = GetNewPlayerLoginActData();
            mPlayerLevelActRecList = GetPlayerLevelActData();
            mGrowthFundActRecList = GetGrowthFundActData();
            mEveryBoyBuyRewardRecList = GetEveryBodyActData();
            mExtraActEventDataList.Clear();
            // endTime is now plus FOR_EVER_ACT_ADD_TIME, so in practice the received count decides
            // this test.
            if (mNpLoginActRecList.endTime > GameManager.GetInstance().GetCurrentTime() && mNpLoginActRecList.receivedId.Count < mNpLoginActRecList.ItemLst.Count)
            {
                mExtraActEventDataList.Add(mNpLoginActRecList);
            }
            else
            {
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10063);
            }
            if (mPlayerLevelActRecList.receivedId.Count < mPlayerLevelActRecList.ItemLst.Count)
            {
                mExtraActEventDataList.Add(mPlayerLevelActRecList);
            }
            mExtraActEventDataList.Add(mGrowthFundActRecList);
            if (mEveryBoyBuyRewardRecList.receivedId.Count < mEveryBoyBuyRewardRecList.ItemLst.Count)
            {
                mExtraActEventDataList.Add(mEveryBoyBuyRewardRecList);
            }
            // Later rebuilds take receivedId from the previous build instead of player info.
            mIsUpdateExtra = false;
        }

        /// <summary>
        /// Login rewards: progress is the total login count. For a config row of type 42, reaching
        /// its target gives canReceive unless the row id is in receivedId (then received); below
        /// the target it is noReach. With 3 logins and targets 1 to 7, rows 1 to 3 are reached.
        /// </summary>
        private ActivityEventData GetNewPlayerLoginActData()
        {
            ActivityEventData ev = new ActivityEventData();
            ev.eventId = LOGIN_ACT_ID;
            // GetActivityConfig returns null, and logs, when the pay-event table has no row for
            // this id.
            ev.config = instance.GetActivityConfig(LOGIN_ACT_ID);
            ev.type = ActivityType.newPlayer;
            ev.beginTime = SessionManager.GetInstance().GetCreateTime();
            ev.endEventTime = GameManager.GetInstance().GetCurrentTime() + FOR_EVER_ACT_ADD_TIME;
            ev.endTime = GameManager.GetInstance().GetCurrentTime() + FOR_EVER_ACT_ADD_TIME;
            ev.eventName = LanguageManager.GetInstance().GetText("day_reward_title");
            ev.receivedId = mIsUpdateExtra ? mExtraActivyInfo.LoginRewaradRecState : mNpLoginActRecList.receivedId;
            ev.receiveType = 0;
            ev.value = mExtraActivyInfo.TotalLoginCount.ToString();//总登录
            ev.ItemLst = new List<ActivityRewardItemData>();
            for (int i = 0; i < mExtraActConfigJson.GetLength(); i++)
            {
                if(mExtraActConfigJson.Get(i).Get("type").GetInt() == ev.eventId)
                {
                    ActRecStateType state;
                    if (int.Parse(ev.value) >= mExtraActConfigJson.Get(i).Get("target").GetInt())
                    {
                        if (ev.receivedId.IndexOf(mExtraActConfigJson.Get(i).Get("id").GetInt()) == -1)
                        {
                            state = ActRecStateType.canReceive;
                        }
                        else
                        {
                            state = ActRecStateType.cantReceive_received;
                        }
                    }
                    else
                    {
                        state = ActRecStateType.cantReceive_noReach;
                    }
                    ActivityRewardItemData aid = new ActivityRewardItemData(mExtraActConfigJson.Get(i), ev.config, ev.value, state);
                    ev.ItemLst.Add(aid);
                }
            }
            return ev;
        }


        /// <summary>
        /// Level rewards use the same target rule as the login builder, with the hero's current
        /// level as progress.
        /// </summary>
        private ActivityEventData GetPlayerLevelActData()
        {
            ActivityEventData ev = new ActivityEventData();
            ev.eventId = PLAYER_LEVEL_ACT_ID;
            ev.config = instance.GetActivityConfig(PLAYER_LEVEL_ACT_ID);
            ev.type = ActivityType.newPlayer;
            ev.beginTime = SessionManager.GetInstance().GetCreateTime();
            ev.endEventTime = GameManager.GetInstance().GetCurrentTime() + FOR_EVER_ACT_ADD_TIME;
            ev.endTime = GameManager.GetInstance().GetCurrentTime() + FOR_EVER_ACT_ADD_TIME;
            ev.eventName = LanguageManager.GetInstance().GetText("level_reward_title");
            ev.receivedId = mIsUpdateExtra ? mExtraActivyInfo.LevelRewaradRecState : mPlayerLevelActRecList.receivedId;
            ev.receiveType = 0;
            ev.value = HeroManager.GetInstance().GetLevel().ToString();//当前等级
            ev.ItemLst = new List<ActivityRewardItemData>();
            for (int i = 0; i < mExtraActConfigJson.GetLength(); i++)
            {
                if (mExtraActConfigJson.Get(i).Get("type").GetInt() == ev.eventId)
                {
                    ActRecStateType state;
                    if (int.Parse(ev.value) >= mExtraActConfigJson.Get(i).Get("target").GetInt())
                    {
                        if (ev.receivedId.IndexOf(mExtraActConfigJson.Get(i).Get("id").GetInt()) == -1)
                        {
                            state = ActRecStateType.canReceive;
                        }
                        else
                        {
                            state = ActRecStateType.cantReceive_received;
                        }
                    }
                    else
                    {
                        state = ActRecStateType.cantReceive_noReach;
                    }
                    ActivityRewardItemData aid = new ActivityRewardItemData(mExtraActConfigJson.Get(i), ev.config, ev.value, state);
                    ev.ItemLst.Add(aid);
                }
            }
            return ev;
        }
        /// <summary>
        /// Growth fund uses hero level as progress, but every item stays noReach until the fund is
        /// purchased, whatever the level.
        /// </summary>
        private ActivityEventData GetGrowthFundActData() //成长基金
        {
            ActivityEventData ev = new ActivityEventData();
            ev.eventId = GROWTH_FUND_ACT_ID;
            ev.config = instance.GetActivityConfig(GROWTH_FUND_ACT_ID);
            ev.type = ActivityType.newPlayer;
            ev.beginTime = SessionManager.GetInstance().GetCreateTime();
            ev.endEventTime = GameManager.GetInstance().GetCurrentTime() + FOR_EVER_ACT_ADD_TIME;
            ev.endTime = GameManager.GetInstance().GetCurrentTime() + FOR_EVER_ACT_ADD_TIME;
            ev.eventName = LanguageManager.GetInstance().GetText("growth_fund_title");
            ev.receivedId = mIsUpdateExtra ? mExtraActivyInfo.GrowthFundRewaradRecState : mGrowthFundActRecList.receivedId;
            ev.receiveType = 0;
            ev.value = HeroManager.GetInstance().GetLevel().ToString();//当前等级
            ev.ItemLst = new List<ActivityRewardItemData>();
            for (int i = 0; i < mExtraActConfigJson.GetLength(); i++)
            {
                if (mExtraActConfigJson.Get(i).Get("type").GetInt() == ev.eventId)
                {
                    ActRecStateType state;
                    if(mIsPurchasedGrowthFund){
                        if (int.Parse(ev.value) >= mExtraActConfigJson.Get(i).Get("target").GetInt())
                        {
                            if (ev.receivedId.IndexOf(mExtraActConfigJson.Get(i).Get("id").GetInt()) == -1)
                            {
                                state = ActRecStateType.canReceive;
                            }
                            else
                            {
                                state = ActRecStateType.cantReceive_received;
                            }
                        }
                        else
                        {
                            state = ActRecStateType.cantReceive_noReach;
                        }
                    }
                    else
                    {
                        state = ActRecStateType.cantReceive_noReach;
                    }
                    ActivityRewardItemData aid = new ActivityRewardItemData(mExtraActConfigJson.Get(i), ev.config, ev.value, state);
                    ev.ItemLst.Add(aid);
                }
            }
            return ev;
        }

        /// <summary>
        /// Every-body purchase rewards use EveryBodyBuyCount as progress with the same target rule.
        /// </summary>
        private ActivityEventData GetEveryBodyActData()
        {
            ActivityEventData ev = new ActivityEventData();
            ev.eventId = EVERY_BODY_ACTIVITY;
            ev.config = instance.GetActivityConfig(EVERY_BODY_ACTIVITY);
            ev.type = ActivityType.newPlayer;
            ev.beginTime = SessionManager.GetInstance().GetCreateTime();
            ev.endEventTime = GameManager.GetInstance().GetCurrentTime() + FOR_EVER_ACT_ADD_TIME;
            ev.endTime = GameManager.GetInstance().GetCurrentTime() + FOR_EVER_ACT_ADD_TIME;
            ev.eventName = LanguageManager.GetInstance().GetText("every_body_buy_reward_title");
            ev.receivedId = mIsUpdateExtra ? mExtraActivyInfo.EveryBodyBuyRecState : mEveryBoyBuyRewardRecList.receivedId;
            ev.receiveType = 0;
            ev.value = mExtraActivyInfo.EveryBodyBuyCount.ToString();//已购钻石
            ev.ItemLst = new List<ActivityRewardItemData>();
            for (int i = 0; i < mExtraActConfigJson.GetLength(); i++)
            {
                if (mExtraActConfigJson.Get(i).Get("type").GetInt() == ev.eventId)
                {
                    ActRecStateType state;
                    if (int.Parse(ev.value) >= mExtraActConfigJson.Get(i).Get("target").GetInt())
                    {
                        if (ev.receivedId.IndexOf(mExtraActConfigJson.Get(i).Get("id").GetInt()) == -1)
                        {
                            state = ActRecStateType.canReceive;
                        }
                        else
                        {
                            state = ActRecStateType.cantReceive_received;
                        }
                    }
                    else
                    {
                        state = ActRecStateType.cantReceive_noReach;
                    }
                    ActivityRewardItemData aid = new ActivityRewardItemData(mExtraActConfigJson.Get(i), ev.config, ev.value, state);
                    ev.ItemLst.Add(aid);
                }
            }
            return ev;
        }

        //当已经开启活动时，临时更新
        public void UpdataGrowthFundData()
        {
            // Swaps the first growth-fund entry of the merged list for a fresh build;
            // mExtraActEventDataList keeps its old object until the next HandlerExtraActData.
            for (int i = 0; i < AllActEventDataList.Count; i++)
            {
                if (AllActEventDataList[i].eventId == GROWTH_FUND_ACT_ID)
                {
                    AllActEventDataList[i] = GetGrowthFundActData();
                    return;
                }
            }
        }

        //当已经开启活动时，临时更新
        public void UpdataEveryBodyActData()
        {
            // Replaces the first entry with id 43 among the leading mExtraActEventDataList.Count
            // entries of AllActEventDataList; the merge places the extra activities first in that
            // list.
            for (int i = 0; i < mExtraActEventDataList.Count; i++)
            {
                if (AllActEventDataList[i].eventId == EVERY_BODY_ACTIVITY)
                {
                    AllActEventDataList[i] = GetEveryBodyActData();
                    return;
                }
            }
        }

        /// <summary>
        /// Takes effect on the next growth-fund build, not on data already built.
        /// </summary>
        public void SetIsBuyGrowthFun(bool isBuy)
        {
            mIsPurchasedGrowthFund = isBuy;
        }

        public bool GetIsBuyGrowthFun()
        {
            return mIsPurchasedGrowthFund;
        }

        /// <summary>
        /// Set by SendGetActivityDataRequest and cleared by ActicityDataHandler on either callback;
        /// it makes the two activity requests run one after the other.
        /// </summary>
        private bool isWaitSeverCallBack;
        //更新活动主函数
        private ActivityType mNowRequestType;
        /// <summary>
        /// mNowRequestType tells ActicityDataHandler which list a reply belongs to, which is why
        /// the two requests must not overlap.
        /// </summary>
        private IEnumerator UpdateAllType()
        {
            NewPlayerEventDataList.Clear();
            //先请求新手协议
            mNowRequestType = ActivityType.newPlayer;
            SendGetActivityDataRequest(ActivityType.newPlayer);
            // Polls once a frame until the reply arrives; if neither callback fires, the coroutine
            // keeps waiting here.
            while (isWaitSeverCallBack)
                yield return 0;
            //再请求普通活动
            EventDataList.Clear();
            mNowRequestType = ActivityType.normal;
            SendGetActivityDataRequest(ActivityType.normal);
            while (isWaitSeverCallBack)
                yield return 0;
            mIsFirstNormalUpdate = false;
            // Both merged lists are rebuilt from scratch, extra activities first in
            // AllActEventDataList.
            AllActEventDataList.Clear();
            AllTimeActDataList.Clear();
            AllTimeActDataList.AddRange(NewPlayerEventDataList);
            AllTimeActDataList.AddRange(EventDataList);
            AllActEventDataList.AddRange(mExtraActEventDataList);
            AllActEventDataList.AddRange(NewPlayerEventDataList);
            AllActEventDataList.AddRange(EventDataList);

            //需要请求其它一些由活动动态开启的按钮列表
            RequestOpenActIdList();

            UpdateOtherActNotif();
            // These frames, and the loop after them, wait for the open-activity-id reply before
            // buttons refresh.
            yield return 0;
            yield return 0;
            yield return 0;
            yield return 0;
            yield return 0;
            yield return 0;
            yield return 0;
            while (mIsWaitOpenActIds)
                yield return 0;
            // Buttons refresh only after the open-id reply, so the summer and default-panel checks
            // see the new open list.
            RefresnBtn(ActivityType.normal);
            EventNotificationCenter.GetInstance().Broadcast("refresh_activity");

            OpenDefaultPanel();
            CheckSummerActBtnOpen();
        }

        /// <summary>
        /// Opens the login default panel while no guide is running, either when forced or right
        /// after login. Panel 10058 also needs a server activity or an open summer id, and
        /// isCloseDefault false; any other non-zero id opens directly.
        /// </summary>
        private void OpenDefaultPanel(bool isForceOpen = false)
        {
            if((isForceOpen && !GuideManager.Instance.IsGuiding()) || (!GuideManager.Instance.IsGuiding() && GuideDataManager.GetInstance().IsJustLogin))
            {
                if (mLoginDefaultOpenPanel == 10058)
                {
                    bool isOpen = false;
                    if (AllTimeActDataList.Count > 0)
                    {
                        isOpen = true;
                    }
                    if (!isOpen)
                    {
                        for (int i = 0; i < SummerActPanelController.mCanOpenList.Count; i++)
                        {
                            if (mOpenActIdList.IndexOf(SummerActPanelController.mCanOpenList[i]) >= 0)
                            {
                                isOpen = true;
                                break;
                            }
                        }
                    }


                    if (isOpen && !isCloseDefault)
                    {
                        int navId = mLoginDefaultOpenPanel;
                        NavigationStepData item = NavigationDataManager.instance.GetNavPathConfig(navId);
                        if (item != null)
                        {
                            // The nav path is a JSON array whose first element is the class name
                            // used to create the panel object.
                            JsonValue pathJson = JsonUtility.ToObjectFromJS(item.path);
                            string className = pathJson.Get(0).GetString();
                            AssetBundleLoad.Instance.CreateGameObject(className);//直接用类名创建
                        }
                    }
                }
                else if(mLoginDefaultOpenPanel != 0)
                {
                    int navId = mLoginDefaultOpenPanel;
                    NavigationStepData item = NavigationDataManager.instance.GetNavPathConfig(navId);
                    if (item != null)
                    {
                        JsonValue pathJson = JsonUtility.ToObjectFromJS(item.path);
                        string className = pathJson.Get(0).GetString();
                        AssetBundleLoad.Instance.CreateGameObject(className);//直接用类名创建
                    }
                }
            }
            // Cleared whatever happened above, so only the first refresh after login can open the
            // panel.
            GuideDataManager.GetInstance().IsJustLogin = false;
        }

        //类型1，新手登陆 3累加充值，
        private void SendGetActivityDataRequest(ActivityType type)
        {
            // One handler serves success and failure so the waiting flag is cleared on either
            // outcome.
            isWaitSeverCallBack = true;
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ACTIVITY_LOAD, ActicityDataHandler, ActicityDataHandler);
            cmd.SetIsBlock(false);
            cmd.AddField("eventType", (int)type);
            cmd.SetBlockType(BlockType.no_mask);
            SocketManager.GetInstance().Send(cmd);
        }
        
        /// <summary>
        /// 更新活动数据返回处理.
        /// </summary>
        /// <param name="json">Json.</param>
        private void ActicityDataHandler(JsonValue json)
        {
            //是否需要屏蔽指定活动
            if(json.Get("iha").GetInt() == 1)
            {
                IsHideSpecAct = true;
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10029);
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10058);
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10063);
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10064);
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10100);
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10102);
            }
            int sccode = json.Get("sc").GetInt();
            // Each parsed event that has something claimable turns the nav 10058 dot on; non-zero
            // sc adds nothing but still ends the wait.
            if (sccode == 0)
            {
                JsonValue eventList = json.Get("eventList");
                for (int i = 0; i < eventList.GetLength(); i++)
                {
                    ActivityEventData je = new ActivityEventData(eventList.Get(i));

                    if (je.IsAtLeastOneCanReceive())
                    {
                        EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10058, true);
                    }
                    if (mNowRequestType == ActivityType.newPlayer)
                    {
                        NewPlayerEventDataList.Add(je);
                    }
                    else
                    {
                        EventDataList.Add(je);
                    }
                }
                UpdateOtherActNotif();
            }
            isWaitSeverCallBack = false;
        }

        /// <summary>
        /// The dictionary indexer throws for a missing id; the catch logs the requested id and
        /// every known key, then returns null.
        /// </summary>
        public ActivityRewardData GetActivityConfig(int id)
        {
            try
            {
                return s_lst[id];
            }
            catch 
            {
                BJDebug.LogError("【id:】" + id);
                foreach (int key in s_lst.Keys)
                {
                    BJDebug.Log("【Key:】" + key);
                }
            }
            return null;
        }




        


        //更新庆典活动数据
        private void UpdataFestivalData(JsonValue json)
        {
        }

        /// <summary>
        /// Sends only while the festival window is open; one callback handles success and failure.
        /// </summary>
        public void RequestExchangeData()
        {
            if (IsActiveOpen())
            {
                SocketNetCommand cmd = new SocketNetCommand(NetProtocol.FESTIVAL_EXCHANGE_DATA, SuccessRequestExchangeData, SuccessRequestExchangeData);
                cmd.SetIsBlock(false);
                SocketManager.GetInstance().Send(cmd);
            }
        }
        /// <summary>
        /// "exchangeInfoJo" maps id strings to counts; only configured ids are read, and ids the
        /// reply leaves out keep their old count. For example {"101":2} sets the count of
        /// configured id 101 to 2.
        /// </summary>
        private void SuccessRequestExchangeData(JsonValue json)
        {
            if (!json.Get("exchangeInfoJo").IsNull())
            {
                JsonValue items = json.Get("exchangeInfoJo");
                foreach (FestivalExchangeInfo item in festivalExchangeData)
                {
                    if (!items.Get(item.id.ToString()).IsNull())
                    {
                        festivalExchangeNum[item.id] = items.Get(item.id.ToString()).GetInt();
                    }
                }
            }
        }

        /// <summary>
        /// Sends only while the festival window is open; the reply fills the login, progress,
        /// recharge and claim tables, then refreshes tips.
        /// </summary>
        public void RequestFestivalData()
        {
            if (IsActiveOpen())
            {
                SocketNetCommand cmd = new SocketNetCommand(NetProtocol.FESTIVAL_REQUEST_DATA, SuccessRequest, SuccessRequest);
                cmd.SetIsBlock(false);
                SocketManager.GetInstance().Send(cmd);
            }  
        }
        private void SuccessRequest(JsonValue json)
        {
            // A reply without "operateEventJa" leaves all festival tables unchanged and skips the
            // tip refresh.
            if (json.Get("operateEventJa").IsNull())
            {
                return;
            }
            JsonValue items = json.Get("operateEventJa");
            for (int i = 0; i < items.GetLength(); i++)
            {
                JsonValue item = items.Get(i);
                int taskType = item.Get("taskType").GetInt();
                int taskId = item.Get("taskId").GetInt();
                //taskType=1登录
                if (taskType == 1)
                {
                    // For login tasks "value" is a JSON string holding a list of login keys; they
                    // are appended to the task's list without clearing it.
                    JsonValue values = JsonUtility.ToObjectFromJS(item.Get("value").GetString());
                    for (int j = 0; j < values.GetLength(); j++)
                    {
                        if (!festivalLoginList.ContainsKey(taskId))
                            festivalLoginList[taskId]= new List<string>();
                        string key = values.Get(j).GetString();
                        festivalLoginList[taskId].Add(key);
                    }
                    JsonValue fetchIndexJa = item.Get("fetchIndexJa");
                    for (int w = 0; w < fetchIndexJa.GetLength(); w++)
                    {
                        // Claimed login rewards are recorded with count 1.
                        festivalUseNum[fetchIndexJa.Get(w).GetInt()] = 1;
                    }
                }
                else if(taskType == 2)
                {
                    //没有通用获取值
                    JsonValue fetchIndexJa = item.Get("fetchIndexJa");
                    for (int w = 0; w < fetchIndexJa.GetLength(); w++)
                    {
                        JsonValue indexJo = fetchIndexJa.Get(w);
                        int id = indexJo.Get("id").GetInt();
                        int num = indexJo.Get("num").GetInt();
                        festivalUseNum[id] = num;
                    }
                }
                //taskType = 3累计登录、预抽
                else if (taskType == 3)
                {
                    // An empty value string means zero progress; otherwise the value is read as a
                    // number.
                    if (item.Get("value").GetString() == string.Empty)
                    {
                        int value = 0;
                        festivalNowValue[taskId] = value;
                    }
                    else
                    {
                        int value = item.Get("value").GetInt();
                        festivalNowValue[taskId] = value ;
                    }
                    JsonValue fetchIndexJa = item.Get("fetchIndexJa");
                    for (int w = 0; w < fetchIndexJa.GetLength(); w++)
                    {
                        festivalUseNum[fetchIndexJa.Get(w).GetInt()] = 1;
                    }
                }
                //taskType 4累计充值
                else if (taskType == 4)
                {
                    JsonValue values = JsonUtility.ToObjectFromJS(item.Get("value").GetString());
                    // The target ids are copied to an array so the loop writes counts while
                    // stepping over a fixed copy of the keys; the task id must be one seeded from
                    // a festivalType 4 config row.
                    int[] target = new int[festivalRechargeNum[taskId].Count];
                    festivalRechargeNum[taskId].Keys.CopyTo(target, 0);
                    foreach(var targetId in target)
                        if (festivalRechargeNum.ContainsKey(taskId))
                        {
                            if(!values.Get(targetId.ToString()).IsNull())
                                festivalRechargeNum[taskId][targetId] = values.Get(targetId.ToString()).GetInt();
                        }
                    JsonValue fetchIndexJa = item.Get("fetchIndexJa");
                    for (int w = 0; w < fetchIndexJa.GetLength(); w++)
                    {
                        JsonValue indexJo = fetchIndexJa.Get(w);
                        int id = indexJo.Get("id").GetInt();
                        int num = indexJo.Get("num").GetInt();
                        festivalUseNum[id] = num;
                    }
                }
            }
            // Tips are recomputed after every reply so the red dots follow the new counts.
            UpdataFestivalTip();
        }

        /// <summary>
        /// Before SyncTime has set the times both are 0, so this stays false and no festival
        /// request is sent.
        /// </summary>
        public bool IsActiveOpen()
        {
            if (mFestivalStartTime < GameManager.GetInstance().GetCurrentTime() && mFestivalEndTime > GameManager.GetInstance().GetCurrentTime())
                return true;
            return false;
        }

        /// <summary>
        /// Walks parts from 1 upward: part i is current when part i+1 starts in the future, and the
        /// last part is used when none does. Example: part 1 begins day 0 and lasts 3, part 2
        /// begins day 3 and lasts 4. At start+1 day, part 1 ends at start+3 days; at start+5 days,
        /// part 2 ends at start+7 days.
        /// </summary>
        private void SetPartId()
        {
            long partstart;
            for (int i = 1; i < partStartTime.Count + 1; i++)
            {
                if (partStartTime.ContainsKey(i + 1))
                {
                    int days = partStartTime[i + 1];
                    partstart = days * 24 * 3600;
                    if (mFestivalStartTime + partstart - GameManager.GetInstance().GetCurrentTime() > 0)
                    {
                        mFestivalPartId = i;
                        mPartEndTime = mFestivalStartTime + (partStartTime[i] + partDurationTime[i]) * 24 * 3600;
                        break;
                    }
                }
                else
                {
                    mFestivalPartId = i;
                    mPartEndTime = mFestivalStartTime + (partStartTime[i] + partDurationTime[i]) * 24 * 3600;
                }
            }
            // Only one timer is ever created; when the festival is not open an existing timer is
            // stopped.
            if (IsActiveOpen())
            {
                if(timer == null)
                {
                    timer = Timer.Create(mBehavior.gameObject, RefreshPartTime);
                    timer.StartTimer();
                }
            }
            else if(timer !=null)
            {
                timer.StopTimer();
            }
        }
        /// <summary>
        /// Timer callback; recomputes the part only after the current part's end has passed.
        /// </summary>
        private void RefreshPartTime(float time)
        {
            if(mPartEndTime - GameManager.GetInstance().GetCurrentTime() < 0)
            {
                SetPartId();
            }
        }

        /// <summary>
        /// Runs on every socket response; when all three festival fields are present it updates the
        /// festival. While open it picks the part; once closed it stops the timer and unsubscribes
        /// itself, so later responses no longer move the festival window.
        /// </summary>
        private void SyncTime(int code, JsonValue json)
        {
            if (json.Get("curEventStoryId") != null && json.Get("eventStoryBeginTime") != null && json.Get("eventStoryEndTime") != null)
            {
                mFestivalId = json.Get("curEventStoryId").GetInt();
                mFestivalStartTime = json.Get("eventStoryBeginTime").GetLong();
                mFestivalEndTime = json.Get("eventStoryEndTime").GetLong();
                if (IsActiveOpen())
                {
                    SetPartId();
                }
                else
                {
                    if(timer !=null)
                    timer.StopTimer();
                    EventNotificationCenter.GetInstance().RemoveListener<int, JsonValue>("RESPONSE_EVENT", SyncTime);
                }
            };
        }
        /// <summary>
        /// Once false, CheckOffersGift skips the battle-pass checks until Clear sets it back to
        /// true.
        /// </summary>
        private bool isBPActOpen = true;
        public int BPActValue { get; set; }
        public long BPActEndT;
        /// <summary>
        /// -1 marks "not computed"; set once from the first "spt" seen after the time zone is
        /// known.
        /// </summary>
        public long SPTZero = -1;
        /// <summary>
        /// Opens or closes nav 10091 from "operate_promotion", then decides nav 10128 from the day
        /// start of "spt". With end day 7 and show day 2, the button stays open until 9 days after
        /// that day start, and BPActEndT is day start plus 7 days.
        /// </summary>
        private void CheckOffersGift(int code, JsonValue json)
        {
            if (!json.Get("operate_promotion").IsNull())
            {
                if(json.Get("operate_promotion").GetInt() <= 0)
                {
                    EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10091);
                }
                else
                {
                    EventNotificationCenter.GetInstance().Broadcast<int>("open_button", 10091);
                }
            }

            if (isBPActOpen && json.HasKey("spt"))
            {
                if(SPTZero == -1)
                {
                    long spt = json.Get("spt").GetLong();
                    // Without the server time zone the day start cannot be computed, so the check
                    // waits for a later response.
                    if (NetTimeZone == -100) return;
                    SPTZero = GetSPTZero(spt);
                }
                int days = GlobalConfig.GetInstance().GetGameIntByKey("battleComabatEventEndDay", 0);
                int showdays = GlobalConfig.GetInstance().GetGameIntByKey("battleComabatEventEndShowDay", 0);
                BPActEndT = SPTZero + days * 24 * 3600;
                if (GameManager.GetInstance().GetCurrentTime() - SPTZero > (days + showdays) * 24 * 3600)
                {
                    isBPActOpen = false;
                    EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10128);
                }
                else
                {
                    EventNotificationCenter.GetInstance().Broadcast<int>("open_button", 10128);
                }
            }
        }

        /// <summary>
        /// Shifts spt into the server zone, truncates to midnight, then shifts back. Example: spt
        /// 90000 (Jan 2, 01:00 UTC) with zone 8 gives Jan 2, 09:00, so midnight is Jan 2, and minus
        /// 8 hours the result is 57600.
        /// </summary>
        public long GetSPTZero(long spt)
        {
            DateTime tNowTime = DateTime.MinValue;
            
            tNowTime = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(spt + NetTimeZone * 3600); //转换为真正的方式时区
            DateTime tZeroTime = new DateTime(tNowTime.Year, tNowTime.Month, tNowTime.Day, 0, 0, 0).AddSeconds(-NetTimeZone * 3600);//转换为世界0点时间（标准时区０点）
            TimeSpan ts = tZeroTime - new DateTime(1970, 1, 1, 0, 0, 0);
            long zeroTimeStamp = Convert.ToInt64(ts.TotalSeconds); //世界0点时间戳，中国时间为8点
            return zeroTimeStamp;
        }

        /// <summary>
        /// Current time as a calendar date in the server's zone when known; otherwise the epoch is
        /// converted with the system's local zone.
        /// </summary>
        public DateTime GetNetTimeDate()
        {
            DateTime tNowTime = DateTime.MinValue;
            DateTime tTimeStamp = new System.DateTime(1970, 1, 1, 0, 0, 0);
            if (NetTimeZone != -100)
            {
                tNowTime = tTimeStamp.AddSeconds(GameManager.GetInstance().GetCurrentTime() + NetTimeZone * 3600); //转换为真正的方式时区
            }
            else
            {
                //利用系统默认的时区来获得本地时间
                tTimeStamp = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0));
                tNowTime = tTimeStamp.AddSeconds(GameManager.GetInstance().GetCurrentTime());
            }
            return tNowTime;
        }

        /// <summary>
        /// For tabs 1 to 3 of the current part, the first claimable row in each tab records
        /// (festival id, tab) through RefreshSingleEventNotif. Nav 10092 shows whether any tab
        /// matched; no 10092 broadcast happens while the festival is closed.
        /// </summary>
        public void UpdataFestivalTip()
        {
            if (IsActiveOpen())
            {
                bool target = false;
                for (int part = 1; part < 4; part++)
                {
                    string key = mFestivalId + "_" + mFestivalPartId + "_" + part;
                    if (festivalDic.ContainsKey(key))
                    {
                        foreach (FestivalEventRewardData item in festivalDic[key])
                        {
                            if (item.festivalType == 1)
                            {
                                // Login rows match when "targetExta:target" is among the task's
                                // login keys and the row has no claim yet.
                                string need = item.targetExta + ":" + item.target;
                                if (festivalUseNum.ContainsKey(item.id))
                                    continue;
                                if (festivalLoginList[item.taskId].IndexOf(need) >= 0)
                                {
                                    RefreshSingleEventNotif(mFestivalId, part);
                                    target = true;
                                    break;
                                }
                            }
                            else if (item.festivalType == 4)
                            {
                                if (festivalUseNum.ContainsKey(item.id))
                                {
                                    // A recharge row claimed before needs more recharges than
                                    // claims and claims under its limit; for example count 3,
                                    // claimed 1, limit 5 lights the tab.
                                    if (festivalRechargeNum[item.taskId][item.target] > festivalUseNum[item.id] && festivalUseNum[item.id] < item.limite)
                                    {
                                        RefreshSingleEventNotif(mFestivalId, part);
                                        target = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (festivalRechargeNum[item.taskId][item.target] > 0)
                                    {
                                        RefreshSingleEventNotif(mFestivalId, part);
                                        target = true;
                                        break;
                                    }

                                }
                            }
                            else if (item.festivalType == 3)
                            {
                                // Progress rows need progress at or above the target and no claim
                                // yet.
                                if (festivalNowValue.ContainsKey(item.taskId) && item.target <= festivalNowValue[item.taskId] && !festivalUseNum.ContainsKey(item.id))
                                {
                                    RefreshSingleEventNotif(mFestivalId, part);
                                    target = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10092, target);
            }
            else
            {

            }
            //刷新图标
            if (loadFestivalPanel != null)
            {
                loadFestivalPanel();
            }
        }

        /// <summary>
        /// Optional callback run at the end of every UpdataFestivalTip, whether or not the festival
        /// is open.
        /// </summary>
        public SystemDelegate.VoidDelegate loadFestivalPanel;
    }
}
