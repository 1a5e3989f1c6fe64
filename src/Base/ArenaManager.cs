/*
 * Keeps the client's arena state: the player's arena snapshot, a battle log list merged from a
 * local cache file and server data, the lucky reward config, and the previous-day and today lucky
 * rank lists. Init registers with MonitorManager, listens for fetch_player_info to reload cached
 * logs, and loads the lucky config; Clear undoes this and empties the collections.
 * SendGetHeroInfoDataRequest asks the server for arena info, and InitArenaHeroInfo handles the
 * reply by rebuilding the lucky lists and logs, building ArenaHeroInfo, calling the stored
 * callback and refreshing the tip state. ArenaNotifUi starts a coroutine that clears the recover
 * countdown when it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text;
namespace Base
{
    /// <summary>
    /// 竞技场管理器
    /// </summary>
    public class ArenaManager : IBaseManager
    {

        /// <summary>
        /// 单例
        /// </summary>
        private static ArenaManager instance_;
        //幸运英雄榜
        private const string GAME_CONFIG_ARENA_LUCKY_RANK = "GameConfigArenaLuckyReward";

        /// <summary> 数据类型:ArenaHeroInfoU3d   </summary>
        private ArenaHeroInfo arenaHeroInfo = null;

        /// <summary> 接受请求监听方法  </summary>
        private SystemDelegate.VoidDelegate requestSucessFun = null;

        /// <summary>
        /// Holds at most GetArenaLogsShowCount entries and is re-sorted by ArenaLogsInfo's own
        /// ordering after each add.
        /// </summary>
        private List<ArenaLogsInfo> mLogsInfoList = new List<ArenaLogsInfo>();

        /// <summary>
        /// Sent as lastLogTime; 0 means none is known, so the configured default is sent instead.
        /// </summary>
        private long mLastLogTime;

        private LSharpBehavior mBehavior;

        /// <summary>
        /// Running total built up by SetTotalFightting and reset by ClearTotalFightting.
        /// </summary>
        private int defenseFightting;

        /// <summary>
        /// Keyed by config id; a later row with the same id replaces the earlier one.
        /// </summary>
        private Dictionary<int, ArenaLuckyConfig> mLuckyConfig = new Dictionary<int,ArenaLuckyConfig>();
        private List<ArenaLuckyInfo> lastDayLuckyInfo = new List<ArenaLuckyInfo>();
        private List<ArenaLuckyInfo> todayLuckyInfo = new List<ArenaLuckyInfo>();

        /// <summary>
        /// Each new manager becomes the singleton, calling Destroy on the previous one first.
        /// </summary>
        public ArenaManager(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;
        }

        public static ArenaManager GetInstance()
        {
            return instance_;
        }


        /// <summary>
        /// Set when a newly received log has a battleGpId other than the player's; it keeps the
        /// arena tip on in ArenaNotifUi until a caller resets IsShowTip.
        /// </summary>
        private bool mIsShowTip;

        private bool isTip;
        public bool IsTip
        {
            get { return isTip; }
            set { isTip = value; }
        }

        private void Destroy()
        {

        }

        /// <summary>
        /// Middle part of the cache file name, which is built as login id + this string + gpId.
        /// </summary>
        private string ARENALOGS_DATA = "ArenaLogs_Cache";
        private void NetLoad(JsonValue jsonData)
        {
            LoadLogsInfoCache();
        }

        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoad);
            InitConfig();
            // Yields once so Init can run as a coroutine step.
            yield return 1;
        }

        public void Clear() 
        {
            MonitorManager.GetInstance().Remove(this);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoad);
            mLogsInfoList.Clear();
            mLuckyConfig.Clear();
            lastDayLuckyInfo.Clear();
            todayLuckyInfo.Clear();

        }

        private void InitConfig()
        {
            JsonValue jv = BJUtility.LoadJsonConfig(GAME_CONFIG_ARENA_LUCKY_RANK);
            // If the config fails to load, mLuckyConfig stays empty and any later
            // GetLuckyRewardById call throws KeyNotFoundException.
            if (JsonUtility.IsNull(jv))
            {
                return;
            }
            jv = jv.Get("root");
            for (int i = 0; i < jv.GetLength(); i++)
            {
                ArenaLuckyConfig config = new ArenaLuckyConfig(jv.Get(i));
                mLuckyConfig[config.id] = config;
            }
        }

        /// <summary> *ArenaHeroInfoU3d请求* </summary>
        public void SendGetHeroInfoDataRequest(SystemDelegate.VoidDelegate fun = null)
        {
            // Only one callback is kept; a second request before the reply replaces the first
            // callback.
            requestSucessFun = fun;
            SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_LOAD_ARENA_INFO, InitArenaHeroInfo);
            command.SetIsConfigRequest(true);
            command.AddField("count", GlobalConfig.GetInstance().GetArenaLogsShowCount());
            // Uses the newest cached log time when one is known, otherwise the configured default.
            if (mLastLogTime != 0)
            {
                command.AddField("lastLogTime", mLastLogTime);
            }
            else
            {
                command.AddField("lastLogTime", GlobalConfig.GetInstance().GetArenaLastLogTime());
            }
            SocketManager.GetInstance().Send(command);
        }

        public  void InitArenaHeroInfo(JsonValue json)
        {
            // The lucky lists are rebuilt first; each ArenaLuckyInfo looks up its reward in
            // mLuckyConfig, so Init must have run.
            GetInstance().InitLuckyRankInfo(json);

            // rank and myTopRank are kept as the string form of their JSON values, not parsed as
            // numbers.
            string rank = json.Get("rank").ToString();
            int battleTimes = json.Get("battleTimes").GetInt();
            // Read as int seconds and later passed to WaitForSeconds by RefreshTime.
            int arenaRecoverTime = json.Get("arenaRecoverTime").GetInt();
            string myTopRank = json.Get("myTopRank").ToString();
            int hasBuy = json.Get("hasBuyTimes").GetInt();
            int streakingNum = json.Get("streakingNum").GetInt();
            JsonValue rankList = json.Get("ranks");
            JsonValue arenaLogs = json.Get("arenaLogs");
            //解决修复页面重复问题，1.在打开竞技场的时候，就把数据都清空，使用下发数据
            mLogsInfoList.Clear();
            // Cached logs are added with isCache true, so they set mLastLogTime and never raise
            // the tip; the received logs that follow can raise it.
            LoadLogsInfoCache();
            AddLogsInfo(arenaLogs);//先添加缓存，再添加接受到的这部分，使其界面刷新后展示顺序一致
            arenaHeroInfo = new ArenaHeroInfo(rank,myTopRank, battleTimes,hasBuy, arenaRecoverTime, streakingNum, rankList, arenaLogs);
            if (requestSucessFun != null)
            {
                requestSucessFun();
            }
            // Runs after arenaHeroInfo is built, because ArenaNotifUi reads it.
            ArenaNotifUi();
        }

        /// <summary> 获得:ArenaHeroInfoU3d数据 </summary>
        public ArenaHeroInfo GetArenaHeroInfo()
        {
            return arenaHeroInfo;
        }

        private void LoadLogsInfoCache()
        {
            try
            {
                // The cache is used only if its stored gpId matches the current player and its
                // array is no longer than the show count.
                JsonValue jvLogs = BJUtility.ReadJsonFromFile(SessionManager.GetInstance().GetLoginId().ToString() + ARENALOGS_DATA + PlayerInfo.GetInstance().GetGpId());
                if (jvLogs != null && jvLogs.Get("gpId").GetString().Equals(PlayerInfo.GetInstance().GetGpId()) &&
                    jvLogs.Get("arenaLogs").GetLength() <= GlobalConfig.GetInstance().GetArenaLogsShowCount())
                {
                    AddLogsInfo(jvLogs.Get("arenaLogs"), true);
                }
            }
            catch (System.Exception e)
            {
                // Any read or parse failure is logged and leaves the log list unchanged.
                BJDebug.Log("Exception:mail local data json is not exsist," + e.Message);
            }
        }

        /// <summary>
        /// Entries created before GetArenaLastLogTime are skipped. When the list is full, one entry
        /// is removed before each new one is appended, and the whole list is sorted at the end.
        /// </summary>
        public void AddLogsInfo(JsonValue json, bool isCache = false)
        {
            if (json == null)
            {
                return;
            }
            int count = GetArenaLogsInfoCount();
            JsonValue l = null;
            for (int i = 0; i < json.GetLength(); i++)
            {
                l = json.Get(i);
                ArenaLogsInfo log = new ArenaLogsInfo(l);
                if (log.createdAt < GlobalConfig.GetInstance().GetArenaLastLogTime())
                {
                    continue;
                }
                if (GetArenaLogsInfoCount() >= GlobalConfig.GetInstance().GetArenaLogsShowCount())
                {
                    // Removes the element at count - 1; count starts at the list size on entry and
                    // drops by one after each removal.
                    mLogsInfoList.RemoveAt(count - 1);
                    count = count - 1;
                }
                mLogsInfoList.Add(log);
                // Only live server logs can raise the tip, and only when the battle came from
                // another gpId.
                if (isCache == false && log.battleGpId != PlayerInfo.GetInstance().GetGpId())
                {
                    mIsShowTip = true;
                }
            }
            mLogsInfoList.Sort();
            if (isCache && mLogsInfoList.Count > 0)
            {
                // For cached input, mLastLogTime takes createdAt of the first element after
                // sorting.
                mLastLogTime = mLogsInfoList[0].createdAt;
            }
        }

        public void ArenaNotifUi()
        {
            // A positive recover time restarts the countdown coroutine.
            if (arenaHeroInfo.GetRecoverTime() > 0)
            {
                PlayCoroutine();
            }
            // The tip is on when battles remain and no countdown is running, or when a new
            // opponent log arrived: battleTimes 3 with recoverTime 0 gives true, and battleTimes 3
            // with recoverTime 120 gives false unless mIsShowTip is set.
            if ((arenaHeroInfo.GetBattleTimes() > 0 && arenaHeroInfo.GetRecoverTime() <= 0) || mIsShowTip)
            {
                isTip = true;
            }
            else
            {
                isTip = false;
            }
            // Broadcasts 1 together with the tip flag, then has EidolonGrappleManager recompute
            // its own notice.
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("arena_eidolon_notif",1,isTip);
            EidolonGrappleManager.GetInstance().CheckHasNotif();
        }

        private Coroutine mPlayCorountine;
        private void PlayCoroutine()
        {
            // Stops any earlier countdown so that only one runs at a time.
            if (mPlayCorountine != null)
            {
                mBehavior.StopCoroutine(mPlayCorountine);
            }
            long time = long.Parse(arenaHeroInfo.GetRecoverTime().ToString());
            mPlayCorountine = mBehavior.StartCoroutine(RefreshTime(time));
        }

        public void SetRemoveCDState()
        {
            // Stops the countdown without clearing the recover time, so RefreshTime never reaches
            // its ArenaNotifUi call.
            mBehavior.StopCoroutine(mPlayCorountine);
        }
        private float mTime;
        IEnumerator RefreshTime(long time)
        {
            // Waits the recover time in seconds, then sets it to 0 and recomputes the tip; because
            // the time is now 0, no new coroutine starts.
            yield return new WaitForSeconds(time);
            arenaHeroInfo.SetRecoverTime(0);
            ArenaNotifUi();
        }
        public ArenaLogsInfo GetArenaLogsInfoByIndex(int index)
        {
            if (mLogsInfoList[index] != null)
            {
                return mLogsInfoList[index];
            }
            return null;
        }
        public bool IsShowTip
        {
            get { return mIsShowTip; }
            set { mIsShowTip = value; }
        }
        public int GetArenaLogsInfoCount()
        {
            return mLogsInfoList.Count;
        }

        public List<ArenaLogsInfo> GetLogsInfoList()
        {
            return mLogsInfoList;
        }

        public void SetLastLongTime(long time)
        {
            mLastLogTime = time;
        }
        public long GetLastLongTime()
        {
            return mLastLogTime;
        }

        public void SetTotalFightting(int val)
        {
            // Adds to the total instead of replacing it.
            defenseFightting += val;
        }

        public void ClearTotalFightting()
        {
            defenseFightting = 0;
        }

        public int GetTotalFightting()
        {
            return defenseFightting;
        }

        /// <summary>
        /// Both lists are ordered by ascending rank.
        /// </summary>
        private void SortMyLuckyInfo()
        {
            lastDayLuckyInfo.Sort((ArenaLuckyInfo a, ArenaLuckyInfo b) =>
            {
                if (a.rank > b.rank)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            });
            todayLuckyInfo.Sort((ArenaLuckyInfo a, ArenaLuckyInfo b) =>
            {
                if (a.rank > b.rank)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            });
        }

        public KnapsackItem GetLuckyRewardById(int id)
        {
            // Throws KeyNotFoundException if the id is not in the loaded config.
            return mLuckyConfig[id].GetReward();
        }

        public void InitLuckyRankInfo(JsonValue json)
        {
            // Both lists are emptied first, so a missing or null array leaves its list empty
            // rather than holding old entries.
            lastDayLuckyInfo.Clear();
            todayLuckyInfo.Clear();
            JsonValue jvLast = json.Get("luckyRankLastInfoJa");
            if (jvLast != null && !jvLast.IsNull())
            {
                for (int i = 0; i < jvLast.GetLength(); i++)
                {
                    ArenaLuckyInfo info = new ArenaLuckyInfo(jvLast.Get(i));
                    lastDayLuckyInfo.Add(info);
                }
            }
            JsonValue jvToday = json.Get("luckyRankInfoJa");
            if (jvToday != null && !jvToday.IsNull())
            {
                for (int i = 0; i < jvToday.GetLength(); i++)
                {
                    ArenaLuckyInfo info = new ArenaLuckyInfo(jvToday.Get(i));
                    todayLuckyInfo.Add(info);
                }
            }

            SortMyLuckyInfo();
        }

        public bool CheckLuckyIsHasLastDay()
        {
            if (lastDayLuckyInfo.Count == 0)
            {
                return false;
            }
            return true;
        }

        public int GetLuckyScrollerTotalCount()
        {
            return lastDayLuckyInfo.Count > todayLuckyInfo.Count ? lastDayLuckyInfo.Count : todayLuckyInfo.Count;
        }

        /// <summary>
        /// Returns null when the index is past the end of the chosen list; the row UI treats null
        /// as an empty side.
        /// </summary>
        public ArenaLuckyInfo GetLuckyInfoByTypeAndIndex(int index, bool isToday)
        {
            if (isToday)
            {
                if (index < todayLuckyInfo.Count)
                {
                    return todayLuckyInfo[index];
                }
            }
            else
            {
                if (index < lastDayLuckyInfo.Count)
                {
                    return lastDayLuckyInfo[index];
                }
            }
            return null;
        }

        /// <summary>
        /// Checks only today's list.
        /// </summary>
        public bool CheckRankLuckyOrNot(int rank)
        {
            foreach (var info in todayLuckyInfo)
            {
                if (info.rank == rank)
                {
                    return true;
                }
            }
            return false;
        }

        public List<ArenaLuckyInfo> GetTodayLuckyInfos()
        {
            // Returns the live list, so callers see later refreshes, and any change they make also
            // changes the manager's data.
            return todayLuckyInfo;
        }
    }
}
