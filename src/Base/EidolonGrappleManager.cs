/*
 * Holds the grapple mode's client state as one shared instance. It loads buff, reward and level
 * tables from JSON config at start-up, fetches the player's grapple info and fight logs from the
 * server, and derives red-dot flags from that info. Init must run before the table lookups, since
 * they read what it fills. Init also subscribes to the player-info event, whose handler
 * re-requests data and recomputes the flags. Both request replies store the data through
 * SetGrappleInfo, which the flag check and the screens read back through GetGrappleInfo. The
 * tuning getters parse GlobalConfig values on each call.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace Base
{
    public class EidolonGrappleManager : IBaseManager
    {
        /// <summary>
        /// Config asset names passed to BJUtility.LoadJsonConfig; each load reads the file's "root"
        /// array.
        /// </summary>
        private const string FIGHTING_BUFF_PATH = "GameConfigFightingBuff";
        private const string FIGHTING_REWARD_PATH = "GameConfigFightingReward";
        private const string FIGHTINT_LEVEL_PATH = "GameConfigFightingLevel";
        /// <summary>
        /// Used both as the local file name in ShowShopBug and as a key inside that file.
        /// </summary>
        protected const string CONFIG_DAY_PATH = "DayTime";

        /// <summary>
        /// Upper bounds of the two counters scanned by GetFightLevelByScore; the (MAX_LEVEL,
        /// MAX_STEP) entry is also its floor case.
        /// </summary>
        private const int MAX_LEVEL = 5;
        private const int MAX_STEP = 5;
        /// <summary>
        /// Slots per attack team when CheckNumEidolonFull totals the available places.
        /// </summary>
        private const int CAN_IN_BATTLE_NUM = 3;

        private bool mIsTipArenaNotif = false;		//竞技icon的小红点（神域的请求红点也用这个）
        private bool mIsArenaEidolonNotif = false;		//神域和抢夺的png红点显示
        private bool mIsEidolonGrappleNotif = false;		//神域请求红点显示
        /// <summary>
        /// Red dot for adjusting the defence team; CheckHasNotif derives the three flags above from
        /// this one.
        /// </summary>
        private bool mIsGrappleAdjustDefendNotif = false;

        /// <summary>
        /// The last constructed manager; the constructor detaches and replaces any earlier one.
        /// </summary>
        private static EidolonGrappleManager instance_;

        private GrappleInfo grappleInfo;
        private Dictionary<int, GrappleBuffConfig> buffConfigMap_ = new Dictionary<int, GrappleBuffConfig>();
        /// <summary>
        /// Keyed first by level, then by step * 10 + level; every level key points at one shared
        /// inner map built by LoadFightAwardConfig.
        /// </summary>
        private Dictionary<int, Dictionary<int, GrappleFightConfig>> fightConfig_ = new Dictionary<int, Dictionary<int, GrappleFightConfig>>();
        /// <summary>
        /// Same layout as fightConfig_, filled by LoadFightLevelConfig.
        /// </summary>
        private Dictionary<int, Dictionary<int, GrappleFightLevel>> levelConfig_ = new Dictionary<int, Dictionary<int, GrappleFightLevel>>();
        /// <summary>
        /// This and the battle fields below are only stored and returned by setter/getter pairs;
        /// nothing in this class reads them.
        /// </summary>
        private int battleIndex;
        private JsonValue resultJson;
        private JsonValue targetJson;
        private JsonValue battleEndJson;
        /// <summary>
        /// Callback for the latest SendGetGrappleInfoDataRequest; a second call before the reply
        /// overwrites it, so only the newest callback runs.
        /// </summary>
        private SystemDelegate.VoidDelegate requestSucessFun;
        /// <summary>
        /// Fight log cache, rebuilt by InitArenaGrappleInfo and capped by AddLogsInfo at the
        /// configured show count.
        /// </summary>
        private List<GrappleLogsInfo> mLogsInfoList = new List<GrappleLogsInfo>();
        /// <summary>
        /// Callback for SendLoadCommand, overwritten by each call in the same way.
        /// </summary>
        private SystemDelegate.VoidDelegate funOk;
        private JsonValue paramsJson;
        private bool isRever;
        private bool isRecord;
        /// <summary>
        /// The world boss fields are public and are neither read nor written by this class; 5 is
        /// only their starting value.
        /// </summary>
        public int worldBossChallengeCount = 5;
        public bool hasWorldBossReward;
        public int wolrdRank;
        public int wolrdSocre;


        public EidolonGrappleManager(LSharpBehavior behaviour)
        {
            // Only one manager is kept: constructing a new one first removes the old one's
            // player-info listener, so the old instance stops reacting to those events.
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;
        }

        public static EidolonGrappleManager GetInstance()
        {
            return instance_;
        }

        /// <summary>
        /// Removes only the player-info listener; unlike Clear, it leaves the monitor registration
        /// and the log cache in place.
        /// </summary>
        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", LoadGrappleLogs);
        }

        /// <summary>
        /// Each yield hands control back to whatever steps this enumerator, which splits the three
        /// config loads across steps. The listener is added last, so LoadGrappleLogs cannot fire
        /// before the tables exist.
        /// </summary>
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            LoadBuffConfig();
            yield return 1;
            LoadFightAwardConfig();
            yield return 1;
            LoadFightLevelConfig();
            yield return 1;
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", LoadGrappleLogs);
        }

        public bool IsTipArenaNotif()
        {
            return mIsTipArenaNotif;
        }

        public bool IsArenaEidolonNotif()
        {
            return mIsArenaEidolonNotif;
        }

        public bool IsEidolonGrappleNotif()
        {
            return mIsEidolonGrappleNotif;
        }

        public bool IsGrappleAdjustDefendNotif()
        {
            return mIsGrappleAdjustDefendNotif;
        }

        /// <summary>
        /// The three local flags all end up equal to the full-team check. Only the arena tip flag
        /// can differ, because it also ORs in the arena and rob managers' tips. The
        /// non-short-circuit | evaluates every operand, so both of those getters run on each call.
        /// The tip flag is broadcast under id 10011, and then the shop flag is refreshed from the
        /// local file.
        /// </summary>
        public void CheckHasNotif()
        {
            mIsGrappleAdjustDefendNotif = ShowNotifEidolonFull();

            mIsEidolonGrappleNotif = mIsGrappleAdjustDefendNotif;
            mIsArenaEidolonNotif = mIsEidolonGrappleNotif | mIsGrappleAdjustDefendNotif;
            mIsTipArenaNotif = mIsEidolonGrappleNotif | mIsGrappleAdjustDefendNotif | mIsArenaEidolonNotif | ArenaManager.GetInstance().IsTip | RobManager.GetInstance().GetRobIsTip();

            EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10011, mIsTipArenaNotif);

            ShowShopBug(false);
        }

        /// <summary>
        /// With false, mirrors the stored "Boo" value to notification 10054: 1 turns it on, 0 turns
        /// it off, and any other value broadcasts nothing. With true, rewrites the file with only
        /// the DayTime entry plus Boo = 0, dropping any other keys, and turns the notification off.
        /// </summary>
        public void ShowShopBug(bool SetNotif)
        {
            if (SetNotif == false)
            {
                JsonValue JLocalInformation = BJUtility.ReadJsonFromFile(CONFIG_DAY_PATH);
                if (JLocalInformation.Get("Boo").GetInt() == 1)
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10054, true);
                else if (JLocalInformation.Get("Boo").GetInt() == 0)
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10054, false);
            }
            else if (SetNotif == true)
            {
                JsonValue JLocalInformation = BJUtility.ReadJsonFromFile(CONFIG_DAY_PATH);
                JsonValue JNewInformation = new JsonValue();
                JNewInformation.Add(CONFIG_DAY_PATH, JLocalInformation.Get(CONFIG_DAY_PATH));
                JNewInformation.Add("Boo", 0);
                BJUtility.WriteJsonToFile(JNewInformation, CONFIG_DAY_PATH);
                EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10054, false);
            }
        }

        public void CheckArenaEidolonNotif(int arenaOrEidolon)
        {
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("arena_eidolon_notif", arenaOrEidolon, mIsArenaEidolonNotif);
        }

        public void CheckEidolonGrappleNotif()
        {
            EventNotificationCenter.GetInstance().Broadcast<bool>("eidolon_grapple_notif", mIsEidolonGrappleNotif);
        }

        /// <summary>
        /// Handler for the fetch_player_info event; the json argument is not read. The request is
        /// asynchronous, so CheckHasNotif here works on the info already stored. The reply path,
        /// InitArenaGrappleInfo, does not recompute the flags.
        /// </summary>
        public void LoadGrappleLogs(JsonValue jsonData)
        {
            SendGetGrappleInfoDataRequest();
            CheckHasNotif();
        }

        /// <summary>
        /// Sends a load only when the navigation condition for path 10053 holds and no info is
        /// stored yet. Nothing in this class clears grappleInfo, so once info is stored, later
        /// calls send nothing.
        /// </summary>
        public void OpenGrappleEidolon()
        {
            NavigationStepData navData = NavigationDataManager.instance.GetNavPathConfig(10053);
            if (null != navData && GuideCondition.IsFulfil(navData.conditionConfig, false))
            {
                GrappleInfo tempInfo = GetGrappleInfo();
                if (null == tempInfo)
                {
                    SendLoadCommand();
                }
            }
        }

        /// <summary>
        /// Sends the info request whose reply goes to LoadSuccess. Without a callback the command
        /// is made non-blocking; with one, SetIsBlock is left untouched. Unlike
        /// SendGetGrappleInfoDataRequest, it skips the navigation check and leaves the log cache
        /// alone.
        /// </summary>
        public void SendLoadCommand(SystemDelegate.VoidDelegate fun = null)
        {
            funOk = fun;
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.GRAPPLE_LOAD_INFO, this.LoadSuccess);
            cmd.AddField("count", GlobalConfig.GetInstance().GetArenaLogsShowCount());
            cmd.AddField("lastLogTime", GlobalConfig.GetInstance().GetArenaLastLogTime());
            cmd.SetIsConfigRequest(true);
            if (null == fun)
            {
                cmd.SetIsBlock(false);
            }
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// 网络消息处理函数 
        /// </summary>
        /// <param name="jsonData"></param>
        private void LoadSuccess(JsonValue jsonData)
        {
            // The info is stored first, so both CheckHasNotif and the callback see the new data.
            SetGrappleInfo(jsonData);
            CheckHasNotif();
            if (null != funOk)
            {
                funOk();
            }
        }

        //请求数据
        public void SendGetGrappleInfoDataRequest(SystemDelegate.VoidDelegate fun = null)
        {
            // Stored even when the navigation check below fails; in that case no request goes out
            // and this callback is not run.
            requestSucessFun = fun;

            NavigationStepData navData = NavigationDataManager.instance.GetNavPathConfig(10053);
            if (null != navData && GuideCondition.IsFulfil(navData.conditionConfig, false))
            {
                GrappleInfo tempInfo = GetGrappleInfo();
                SocketNetCommand cmd = new SocketNetCommand(NetProtocol.GRAPPLE_LOAD_INFO, this.InitArenaGrappleInfo);
                if (null == fun)
                {
                    cmd.SetIsBlock(false);
                }
                cmd.AddField("count", GlobalConfig.GetInstance().GetArenaLogsShowCount());
                cmd.AddField("lastLogTime", GlobalConfig.GetInstance().GetArenaLastLogTime());
                cmd.SetIsConfigRequest(true);
                SocketManager.GetInstance().Send(cmd);
            }
        }

        /// <summary>
        /// Reply handler: replaces grappleInfo, rebuilds the log cache from the reply's
        /// fightingLogs array, then runs the stored callback.
        /// </summary>
        public void InitArenaGrappleInfo(JsonValue json)
        {
            SetGrappleInfo(json);
            //history log
            JsonValue logInfo = json.Get("fightingLogs");
            // Clearing first means the cache ends up holding only logs from this reply.
            mLogsInfoList.Clear();
            AddLogsInfo(logInfo);

            if (null != requestSucessFun)
            {
                requestSucessFun();
            }
        }

        /// <summary>
        /// When the attack teams still have room and no guide is running, the player gets a confirm
        /// dialog that carries yesB. Otherwise yesB(null) is called straight away, so the
        /// continuation runs without a prompt.
        /// </summary>
        public void CheckHasFreeEidolon(UIEventListener.VoidDelegate yesB)
        {
            if (CheckNumEidolonFull() && !GuideManager.Instance.IsGuiding())
            {
                string mConstWord = LanguageManager.GetInstance().GetText("has_free_eidolon_is_carry_on_battle");
                TalraTo.ConfirmDlg.CreateConfirm(yesB, null, mConstWord);
            }
            else
            {
                if (null != yesB)
                {
                    yesB(null);
                }
            }
        }

        public bool ShowNotifEidolonFull()
        {
            return CheckNumEidolonFull();
        }

        /// <summary>
        /// Counts filled slots (ids above 0) across all attack teams, while stepCan ends as 3 times
        /// the team count. Returns true when some slot is empty and the owned eidolon count exceeds
        /// filled slots minus one. Example: teams [5,0,7] and [0,0,0] give stepCan 6 and 2 filled;
        /// with 4 owned eidolons, 6 - 2 &gt; 0 and 4 &gt; 1, so true. With no stored info it
        /// returns false.
        /// </summary>
        private bool CheckNumEidolonFull()
        {
            GrappleInfo tempInfo = GetGrappleInfo();
            if (null == tempInfo)
            {
                return false;
            }

            JsonValue atkTeams = tempInfo.GetAttackTeam();
            int curCanInBattleNum = 0;
            int stepCan = CAN_IN_BATTLE_NUM;
            for (int i = 0; i < atkTeams.GetLength(); ++i)
            {
                stepCan = CAN_IN_BATTLE_NUM * (i+1);
                JsonValue oneTeam = atkTeams.Get(i);
                for(int j=0; j<oneTeam.GetLength(); ++j)
                {
                    if (oneTeam.Get(j).GetInt() > 0)
                    {
                        ++curCanInBattleNum;
                    }
                }
            }

            if (stepCan - curCanInBattleNum > 0 && EidolonManager.GetInstance().GetEidolonInfoMap().Values.Count > curCanInBattleNum - 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends logs in array order and skips any created before the configured last log time.
        /// Once the cache reaches the show count, each new log first removes an entry, counting
        /// down from the last one present on entry. Example: 10 cached with a limit of 10, so the
        /// first new log removes index 9 and the next removes index 8.
        /// </summary>
        public void AddLogsInfo(JsonValue json, bool isCache = false)
        {
            if (null == json)
            {
                return;
            }

            // A snapshot of the size before this batch; because the removal index walks down from
            // it, older cached entries are dropped while logs appended in this batch stay.
            int logInCache = GetGrappleLogsInfoCount();
            JsonValue summaryInfo = null;
            for (int i = 0; i < json.GetLength(); ++i)
            {
                summaryInfo = json.Get(i);
                GrappleLogsInfo tempInfo = new GrappleLogsInfo(summaryInfo);

                if (tempInfo.GetCreatedAt() < GlobalConfig.GetInstance().GetArenaLastLogTime())
                {
                    continue;
                }

                if (GetGrappleLogsInfoCount() >= GlobalConfig.GetInstance().GetArenaLogsShowCount())
                {
                    mLogsInfoList.RemoveAt(logInCache - 1);
                    --logInCache;
                }
                mLogsInfoList.Add(tempInfo);
            }
        }

        public int GetGrappleLogsInfoCount()
        {
            return (mLogsInfoList.Count);
        }

        /// <summary>
        /// List indexing throws ArgumentOutOfRangeException for an index outside 0..count-1; the
        /// null check only covers null entries.
        /// </summary>
        public GrappleLogsInfo GetGrappleLogsInfoByIndex(int index)
        {
            if (null != mLogsInfoList[index])
            {
                return mLogsInfoList[index];
            }
            return null;
        }

        /// <summary>
        /// Wraps the reply in a new GrappleInfo, replaces the stored one and returns it.
        /// </summary>
        public GrappleInfo  SetGrappleInfo(JsonValue  JsonData)
        {
            grappleInfo = new GrappleInfo(JsonData);
            return grappleInfo;
        }

        /// <summary>
        /// All rows go into one inner map keyed step * 10 + level (step 2, level 3 gives 23). Each
        /// row's level key in levelConfig_ points at that same map. A lookup succeeds whenever the
        /// level appears in some row and that step/level pair exists, and later rows with the same
        /// key overwrite earlier ones.
        /// </summary>
        private void LoadFightLevelConfig()
        {
            JsonValue config = BJUtility.LoadJsonConfig(FIGHTINT_LEVEL_PATH).Get("root");
            Dictionary<int, GrappleFightLevel> configLevel = new Dictionary<int, GrappleFightLevel>();
            for (int i = 0; i < config.GetLength(); i++)
            {
                GrappleFightLevel gfCfg = new GrappleFightLevel(config.Get(i));
                configLevel[gfCfg.GetStep() * 10 + gfCfg.GetLevel()] = gfCfg;
                levelConfig_[gfCfg.GetLevel()] = configLevel;
            }
        }

        /// <summary>
        /// Scores at or below the (MAX_LEVEL, MAX_STEP) entry's score return that entry. Otherwise
        /// the loop passes its outer counter 1..5 as the first argument and its inner counter 1..5
        /// as the second. It returns the first entry whose score the given score reaches, so the
        /// result follows scan order, not the closest threshold. If none matches, the (5, 5) entry
        /// is returned. Any missing pair throws KeyNotFoundException.
        /// </summary>
        public GrappleFightLevel GetFightLevelByScore(int score)
        {
            int curScore = 0;
            if (score <= GetFightLevelConfigById(MAX_LEVEL, MAX_STEP).GetScore())
            {
                return GetFightLevelConfigById(MAX_LEVEL, MAX_STEP);
            }

            for (int step = 1; step <= MAX_STEP; ++step)
            {
                for (int level = 1; level <= MAX_LEVEL; ++level)
                {
                    curScore = GetFightLevelConfigById(step, level).GetScore();
                    if (score >= curScore)
                    {
                        return GetFightLevelConfigById(step, level);
                    }
                }
            }
            return GetFightLevelConfigById(MAX_LEVEL, MAX_LEVEL);
        }

        /// <summary>
        /// Same shared-map layout as LoadFightLevelConfig, keyed by fight step * 10 + fight level.
        /// </summary>
        private void LoadFightAwardConfig()
        {
            JsonValue config = BJUtility.LoadJsonConfig(FIGHTING_REWARD_PATH).Get("root");
            Dictionary<int, GrappleFightConfig> configLevel = new Dictionary<int, GrappleFightConfig>();
            for (int i = 0; i < config.GetLength(); i++)
            {
                GrappleFightConfig gfCfg = new GrappleFightConfig(config.Get(i));
                configLevel[gfCfg.GetFightStep() * 10 + gfCfg.GetFightLevel()] = gfCfg;
                fightConfig_[gfCfg.GetFightLevel()] = configLevel;
            }
        }

        /// <summary>
        /// A later row with the same buff id overwrites the earlier one.
        /// </summary>
        private void LoadBuffConfig()
        {
            JsonValue config = BJUtility.LoadJsonConfig(FIGHTING_BUFF_PATH).Get("root");
            for (int i = 0; i < config.GetLength(); i++)
            {
                GrappleBuffConfig gbCfg = new GrappleBuffConfig(config.Get(i));
                buffConfigMap_[gbCfg.GetBuffId()] = gbCfg;
            }
        }

        /// <summary>
        /// Takes level before step, and throws KeyNotFoundException when the level or the
        /// step/level key is absent.
        /// </summary>
        public GrappleFightLevel GetFightLevelConfigById(int level, int step)
        {
            return (levelConfig_[level][step * 10 + level]);
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing, unlike the two fight lookups.
        /// </summary>
        public GrappleBuffConfig GetBuffConfigById(int id)
        {
            if (buffConfigMap_.ContainsKey(id))
            {
                return buffConfigMap_[id];
            }
            return null;
        }

        public GrappleFightConfig GetFightConfig(int level, int step)
        {
            return (fightConfig_[level][step * 10 + level]);
        }

        /// <summary>
        /// Returns the live map, so any change a caller makes affects later lookups.
        /// </summary>
        public Dictionary<int, Dictionary<int,GrappleFightConfig>> GetDictionaryFightConfig ()
        {
            return fightConfig_;
        }

        public GrappleInfo GetGrappleInfo()
        {
            return grappleInfo;
        }

        public JsonValue GetResultJson()
        {
            return resultJson;
        }

        public void SetResultJson(JsonValue json)
        {
            resultJson = json;
        }

        public void SetTargetInfo(JsonValue tJson)
        {
            targetJson = tJson;
        }

        public JsonValue GetTargetJson()
        {
            return targetJson;
        }

        public void SetIsRecordMode(bool val)
        {
            isRecord = val;
        }

        public bool GetIsRecordMode()
        {
            return isRecord;
        }

        public JsonValue GetBattleEndShowJson()
        {
            return battleEndJson;
        }

        public void SetBattleEndShowJson(JsonValue json)
        {
            battleEndJson = json;
        }

        /// <summary>
        /// Undoes Init's registrations and empties the log cache; grappleInfo and the config tables
        /// are kept.
        /// </summary>
        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", LoadGrappleLogs);
            mLogsInfoList.Clear();
        }

        public void SetBattleIndex(int index)
        {
            battleIndex = index;
        }

        public int GetCurBattleIndex()
        {
            return battleIndex;
        }

        public void SetBattleParams(JsonValue json)
        {
            paramsJson = json;
        }

        public JsonValue GetBattleParams()
        {
            return paramsJson;
        }

        public void SetIsRever(bool val)
        {
            isRever = val;
        }

        public bool GetIsRever()
        {
            return isRever;
        }

        /// <summary>
        /// This getter and the ones after it read a string from GlobalConfig on every call and
        /// parse it, so Parse throws FormatException if the value is not a whole number.
        /// </summary>
        public int GetGrappleDailyCount()
        {
            int count = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("maxBattleCountOfFighting"));
            return count;
        }

        /// <summary>
        /// Divides 10000 by the configured value in integer arithmetic, so a value of 3 gives 3333.
        /// A configured 0 throws DivideByZeroException.
        /// </summary>
        public int GetWorldBossInspireAttackRate()
        {
            int addRate = 10000/int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("worldBossInspireAttackRate"));
            return addRate;
        }

        public int GetWorldBossDefaultChallengeCount()
        {
            int count = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("worldBossDefaultChallengeCount"));
            return count;
        }

        public int GetWorldBossInspireMoneyCost()
        {
            int cost = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("worldBossInspireMoneyCost"));
            return cost;
        }

        /// <summary>
        /// Parses the configured JSON price array and indexes it by the number of purchases made,
        /// reusing the last price once the count passes the end. Example: with [10, 20, 50] and
        /// hasBuyCount 5, the index becomes 2 and the cost 50.
        /// </summary>
        public int GetWorldBossBuyCountMoneyCost(int hasBuyCount)
        {
            JsonValue costList = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("worldBossBuyCountMoneyCost"));
            int len = costList.GetLength();
            List<int> costListArray = new List<int>();
            for (int i = 0; i < costList.GetLength(); i++)
            {
                costListArray.Add(costList.Get(i).GetInt());
            }
            if (hasBuyCount >= len)
            {
                hasBuyCount = len - 1;
            }
            int cost = costListArray[hasBuyCount];
            return cost;       
        }

        /// <summary>
        /// Uses the same clamping by VIP level: a level past the end of the array uses its last
        /// entry.
        /// </summary>
        public int GetWorldBossBuyCountLimit()
        {
            JsonValue limitData = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("worldBossBuyCountLimit"));
            int vip = PlayerInfo.GetInstance().GetVipLevel();
            if (vip >= limitData.GetLength())
            {
                vip = limitData.GetLength() - 1;
            }
            int limit = limitData.Get(vip).GetInt();
            return limit;
        }

        public int GetWorldBossCountRecoverTime()
        {
            // Passes 0 as the fallback to GetGameIntByKey instead of parsing the raw string like
            // the other getters.
            int recoverTime = GlobalConfig.GetInstance().GetGameIntByKey("worldBossCountRecoverTime", 0);
            return recoverTime;
        }

        public int GetBuyAddCount()
        {
            int count = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("buyFightingCount"));
            return count;
        }

        public int GetBuyMaxCount()
        {
            int count = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("buyFightingCountMax"));
            return count;
        }

        public long GetBattleLostCdTime()
        {
            long time = long.Parse(GlobalConfig.GetInstance().GetGameValueByKey("timeOfFightingBattleLoseCd"));
            return time;
        }

        /// <summary>
        /// Returns the parsed JSON as it is, without reading any entries.
        /// </summary>
        public JsonValue GetBuyCountCost()
        {
            JsonValue jReturn = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("buyFightingCountMoney"));
            return jReturn;
        }

        public int GetFightingRewardTime()
        {
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("fightingRewardTime"));
        }

        public int GetAddScoreFightingWinBase()
        {
            int value = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("addScoreOfFightingWinBase"));
            return value;
        }

        public int GetAddScoreFightingWinExitraRate()
        {
            int value = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("addScoreOfFightingWinExtraRate"));
            return value;
        }

        public int GetAddScoreFightingWinMax()
        {
            int value = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("addScoreOfFightingWinMax"));
            return value;
        }

        public int GetCostScoreFightingLoseBase()
        {
            int value = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("costScoreOfFightingLoseBase"));
            return value;
        }

        public int GetCostScoreFightingLoseExtraRate()
        {
            int value = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("costScoreOfFightingLoseExtraRate"));
            return value;
        }

        public int GetCostScoreFightingLoseMax()
        {
            int value = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("costScoreOfFightingLoseMax"));
            return value;
        }

        public int GetCostScoreFightingLoseMin()
        {
            int value = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("costScoreOfFightingLoseMin"));
            return value;
        }

    }
}
