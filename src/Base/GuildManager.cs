/*
 * Keeps the client's copy of the player's guild state. LoadNetInfo runs on each fetch_player_info
 * event: it reloads every guild config table into keyed dictionaries, then requests guild info
 * when the player has a guild id but no GuildInfo yet. Server replies for guild, applicant, task
 * and skill data update fields that UI code reads through getters, and they broadcast events or
 * notification flags; one-shot callbacks stored before a request run when its reply arrives. Guild
 * logs, stronghold invade records and per-chapter occupy logs are written to local storage under
 * keys built from the guild and player ids. Stronghold teams, costs and battle values set by other
 * code are also held here, and GetInstance returns the most recently constructed instance.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Base {
    /// <summary>
    /// Holds both the loaded config tables and the server-driven guild state. Clear followed by a
    /// new fetch_player_info event rebuilds all of it.
    /// </summary>
    public class GuildManager : IBaseManager {
        public const string EVENT_CREATE_GUILD_SUCCESS = "event_create_guild_success";
        public const string EVENT_ALREADY_JOIN_GUILD = "event_already_join_guild";
        public const string EVENT_SEND_APPLY_GUILD_SUCCESS = "event_send_apply_guild_success";
        public const string EVENT_SEND_CANCEL_APPLY_GUILD_SUCCESS = "evnet_send_cancel_apply_guild_success";
        public const string EVENT_REFRESH_BULLETIN = "event_refresh_bulletin";
        public const string EVENT_GUILDFIGHT_REFRESH_ATTACKBADGENUMS = "event_guildfight_refresh_attackbadgenums";
        public const string EVENT_GUILDMAINUI_CLOSE = "event_guildmainui_close";

        /// <summary>
        /// Used both as the prefix of the occupy-log storage key and as the field name of each
        /// chapter's log array inside the saved JSON.
        /// </summary>
        public const string OCCUPY_LOGS = "occupyLogs";

        /// <summary>
        /// Config table names. The task, land-occupy, skill-five, point, donate, level and treasure
        /// tables are read with BJUtility.LoadJsonConfig; the two skill level tables go through
        /// DorberioDataManager.
        /// </summary>
        protected const string GUILD_TASK_CONFIG_PATH = "GameConfigSocietyDailyTask";
        protected const string GUILD_SKILL_LEVEL_CONFIG_PATH = "GameConfigSocietySkillLevel";
        protected const string GUILD_SKILL_UPPER_CONFIG_PATH = "GameConfigSocietySkillUpperLevel";
        protected const string GUILD_SKILL_FIVE_CONFIG_PATH = "GameConfigSocietySkill";
        protected const string GUILD_LAND_OCCUPY_CONFIG_PATH = "GameConfigLandOccupy";

        /// <summary>
        /// Link key registered with ChatManager after all managers finish init; a chat link
        /// carrying this key opens the lock-demon UI through OpenLockDemonUi.
        /// </summary>
        protected readonly string GUILD_OPEN_LOCKDEMON_KEY = "OpenLockDemonUI";

        /// <summary>
        /// Set by the constructor; a new instance replaces the old one and first removes the old
        /// one's listeners.
        /// </summary>
        protected static GuildManager sInstance = null;

        protected bool mIsAddCreateUIEvent = false;

        protected const string GUILD_DONATE_CONFIG_FILENAME = "GameConfigSocietyDevote";
        protected const string GUILD_LEVEL_CONFIG_FILENAME = "GameConfigSocietyLevel";
        protected const string GUILD_DARKHIT_CONFIG_FILENAME = "GameConfigSocietyDarkInvasion";
        protected const string GUILD_ACTIVE_REWARD_PATH = "GameConfigSocietyDevoteTreasure";
        protected const string GUILD_POINT_INFO_FILENAME = "GameConfigSocietyStrongHold";
        protected LSharpBehavior mBehavior = null;

        //guildInfo
        private bool isInGuild = false;
        private bool mGuildTaskTip = false;
        private bool mGuildApplyTip = false;
        /// <summary>
        /// Guild id taken from the societyId field of player info or from GuildInfo. HasGuild
        /// treats null or empty as having no guild.
        /// </summary>
        protected string mGuildId = null;
        /// <summary>
        /// Null until a guild reply contains societyDetailInfo, and reset to null on leaving. Some
        /// getters guard against null, but GetGuildMemberList, KickOutGuild, AssignPresident and
        /// the storage-path methods dereference it directly.
        /// </summary>
        protected GuildInfo mGuildInfo = null;

        /// <summary>
        /// Filled lazily from the member list by GetGuildCityDefMemOrderByFightCapacity, emptied by
        /// ResettGuildCityDefMemOrderByFightCapacity, and set to null by ClearAllData.
        /// </summary>
        protected List<GuildCityDefenceMemberInfo> mGuildCityDefMemOrderByFightCapacity;
        protected Dictionary<string, GuildCityItemController> mMemberMappedCity;

        protected GuildConfig mGuildConfig = null;
        protected GuildDonateInfo[] mGuildDonateInfoes = null;
        protected GuildLevelConfig[] mGuildLevelConfigs = null;
        /// <summary>
        /// Level number to level config. Rebuilt together with mGuildLevelConfigs, so both hold the
        /// same objects.
        /// </summary>
        protected Dictionary<int, GuildLevelConfig> mGuildLevelConfigsDic = new Dictionary<int, GuildLevelConfig>();

        /// <summary>
        /// Multicast callback that runs after every guild info reply; mRefreshGuildInfoOnceFunc
        /// holds a single callback that runs once and is then cleared.
        /// </summary>
        protected SystemDelegate.VoidDelegate mRefreshGuildInfCallback = null;
        protected SystemDelegate.VoidDelegate mRefreshGuildInfoOnceFunc = null;
        /// <summary>
        /// Shared table passed to every level config while levels load; GetMinOpenLevel reads it
        /// back by submodule id.
        /// </summary>
        protected Hashtable mOpenSubModuleLevel = new Hashtable();
        private Dictionary<int, GuildLandOccupyConfig> mAllLandOccupyMap = new Dictionary<int, GuildLandOccupyConfig>();
        private Dictionary<int, GuildDonateTreasure> mGuildActiveBoxMap = new Dictionary<int, GuildDonateTreasure>();
        /// <summary>
        /// Ids of active boxes already claimed, stored with the key equal to the value so it works
        /// as a set.
        /// </summary>
        private Dictionary<int, int> mReciveGuildActiveBoxMap = new Dictionary<int, int>();
        private Dictionary<int, GuildPointInfoConfig> mGuildPointInfoMap = new Dictionary<int, GuildPointInfoConfig>();

        private Dictionary<int, GuildTaskConfig> mAllGuildTaskConfig = new Dictionary<int, GuildTaskConfig>();
        private Dictionary<int, GuildTaskInfo> mGuildTaskInfo = new Dictionary<int, GuildTaskInfo>();
        /// <summary>
        /// Task ids whose target is reached but whose reward is not claimed yet. OnCanGetRewardDate
        /// recomputes it from mGuildTaskInfo and mCompleteRewardDate.
        /// </summary>
        private List<int> mCanGetRewardDate = new List<int>();
        /// <summary>
        /// Task ids whose reward has already been claimed, taken from societyReceivedInfo.
        /// </summary>
        private List<int> mCompleteRewardDate = new List<int>();

        /// <summary>
        /// Keyed by id * 1000 + level; for example id 12 level 3 gives 12003. Keys stay distinct
        /// only while levels are below 1000.
        /// </summary>
        private Dictionary<int, GuildSkillConfig> mAllGuildSkillLevelConfig = new Dictionary<int, GuildSkillConfig>();
        /// <summary>
        /// Number of level rows loaded for each skill id, counted before the duplicate check, so a
        /// repeated id/level row still adds one.
        /// </summary>
        private Dictionary<int, int> mAllGuildSkillLevelIdCountConfig = new Dictionary<int, int>();
        private Dictionary<int, GuildSkillUpConfig> mAllGuildSkillUpConfig = new Dictionary<int, GuildSkillUpConfig>();
        private Dictionary<int, GuildSkillFiveConfig> mAllGuildSkillFiveConfig = new Dictionary<int, GuildSkillFiveConfig>();
        /// <summary>
        /// Member skill levels by skill id. OnGetGuildSkillInfoSuccess clamps these to the guild's
        /// max levels in mGuildSkillSocietyInfo.
        /// </summary>
        private Dictionary<int, GuildSkillInfo> mGuildSkillMemberInfo = new Dictionary<int, GuildSkillInfo>();
        private Dictionary<int, GuildSkillInfo> mGuildSkillSocietyInfo = new Dictionary<int, GuildSkillInfo>();

        /// <summary>
        /// Callback stored by GetGuildTaskInfo. Only one is pending at a time, and it runs once
        /// after a task reply that has task data.
        /// </summary>
        private SystemDelegate.VoidDelegate funOk;

        private string mGpId = string.Empty;
        private bool isTipSkill = false;

        /// <summary>
        /// Eidolon ids currently garrisoned; 0 is never stored and ids are not repeated.
        /// </summary>
        private List<int> mPointGarrisonList = new List<int>();

        //公会活跃度相关
        private int mGuildActiveScore = 0;
        private int mGuildActiveScoreMax = 0;
        private int mGuildDonateCount = 0;

        //公会占领相关
        private int mInvadeCountMax = 0;
        private int mHelpCountMax = 0;
        private int mFreeSeekCountMax = 0;
        private int mProtectTime = 0;

        /// <summary>
        /// Cost tables indexed by how many times the action has already been done. Indices past the
        /// end use the last entry, through GetIntValueFormArray.
        /// </summary>
        private int[] mInvadeImmediatelyCosts;
        private int[] mRecerveImmediatelyCosts;
        private int[] mPaySeekCosts;

        private int mRemainInvadeCount = 0;
        private int mRemainHelpCount = 0;
        private int mInvadeImmediatelyCount = 0;
        private int mRecerveImmedaitelyCount = 0;

        private int[] mInvadeTeam;
        private int mInvadeTeamCombat = 0;
        private int mRecoverTeamCombat = 0;
        private int mTodayReliveCount;

        private int[] mRecoverTeam;
        /// <summary>
        /// Remaining HP fraction per eidolon id. It is created lazily by the playerHpRemain
        /// property, and GetRemainHpPercent treats a missing entry as full HP.
        /// </summary>
        private Dictionary<int, float> mPlayerHpRemain;

        /// <summary>
        /// JSON array of invade agents, each element holding hp and maxHp. The parameterless
        /// SetPointInvadeAgentHp rewrites hp in place.
        /// </summary>
        private JsonValue mInvadeHp;

        private JsonValue mPointBattleRecordJsons;
        /// <summary>
        /// Stays false until SetToEnterPoint is called; while false, the stronghold tip is always
        /// shown.
        /// </summary>
        private bool mIsToEnterPoint = false;
        private int mOccupyResult = 0;

        private int mOccupyBattleIndex;

        private JsonValue mOccupyBattleJsons;

        private int mGuildApplyLimitType;
        private int mGuildApplyLimitPower;

        /// <summary>
        /// Chapter id to occupy log, rebuilt from storage on every LoadOccupyLogs call.
        /// </summary>
        private Dictionary<int, LandOccupyInfo> logs;
        /// <summary>
        /// The lastTime passed to the most recent SaveOccupyLogs call.
        /// </summary>
        public long mLastTime = 0L;
        /// <summary>
        /// Root field of the saved occupy-log JSON; it holds one object per chapter with tc,
        /// chapterId and the occupyLogs array.
        /// </summary>
        private const string LOGS_ROOT = "Rot";

        /// <summary>
        /// Only one instance listens at a time. The Manager_All_Init_Complete and GUILD_TASK_INIT
        /// listeners are added here and removed only when a later instance replaces this one; Clear
        /// does not remove them.
        /// </summary>
        public GuildManager(LSharpBehavior behavior) {
            this.mBehavior = behavior;
            if (GuildManager.sInstance != null) {
                GuildManager.sInstance.RemoveListener();
            }
            GuildManager.sInstance = this;
            this.AddListener();
        }

        public static GuildManager GetInstance() {
            return sInstance;
        }

        /// <summary>
        /// Reads storage again on every call. It returns null when no saved entry exists for the
        /// chapter.
        /// </summary>
        public LandOccupyInfo GetOccupyLogs(int chapterId) {
            LoadOccupyLogs();
            if (!logs.ContainsKey(chapterId)) {
                return null;
            }
            return logs[chapterId];
        }

        /// <summary>
        /// Always starts from an empty dictionary, so nothing is left over from earlier loads. When
        /// no log is stored, it stays empty. If two entries share a chapter id, the later one wins.
        /// </summary>
        public void LoadOccupyLogs() {
            logs = new Dictionary<int, LandOccupyInfo>();
            // The storage key is per player: the OCCUPY_LOGS prefix followed by the player's gp
            // id.
            String key = OCCUPY_LOGS + PlayerInfo.GetInstance().GetGpId();
            JsonValue root = BJUtility.LoadBattleLog(key);
            if (JsonUtility.IsNull(root)) {
                return;
            }

            for (int i = 0; i < root.Get(LOGS_ROOT).GetLength(); i++) {
                int chapterId = root.Get(LOGS_ROOT).Get(i).Get("chapterId").GetInt();
                LandOccupyInfo item = new LandOccupyInfo(root.Get(LOGS_ROOT).Get(i), chapterId, false);
                logs[chapterId] = item;
            }
        }


        public string GetGuildId() {
            return mGuildId;
        }

        /// <summary>
        /// Merges the new logs for one chapter into the stored file and rewrites the whole file.
        /// The new logs go first, then the older ones, limited to 20 entries per chapter. Every
        /// other chapter is copied over with its own tc.
        /// </summary>
        public void SaveOccupyLogs(JsonValue logsJson, long lastTime, int chapterId) {
            String key = OCCUPY_LOGS + PlayerInfo.GetInstance().GetGpId();
            // The stored value is read before it is removed, because the removed data is the base
            // of the merge.
            JsonValue saveLogsJson = BJUtility.LoadBattleLog(key);
            BJUtility.RemoveBattleLog(key);

            JsonValue saveFile = new JsonValue();
            JsonValue arrays = new JsonValue();
            JsonValue logsArray = JsonValue.Array();
            // First save for this player. The file is created with just this chapter, and every
            // element of logsJson is copied in.
            if (saveLogsJson == null) {
                saveFile = new JsonValue();
                JsonValue tempArray = JsonValue.Array();
                for (int j = 0; j < logsJson.GetLength(); j++) {
                    JsonValue tempElement = logsJson.Get(j);
                    tempArray.Add(tempElement);
                }
                saveFile.Add("tc", lastTime);
                saveFile.Add("chapterId", chapterId);
                saveFile.Add(OCCUPY_LOGS, tempArray);
                logsArray.Add(saveFile);
                arrays.Add(LOGS_ROOT, logsArray);
                mLastTime = lastTime;
                BJUtility.RemoveBattleLog(key);
                BJUtility.SaveBattleLog(key, arrays);
                return;
            }

            // Records whether the chapter already had an entry, so a new entry is appended after
            // the loop when it did not.
            bool isFound = false;
            for (int i = 0; i < saveLogsJson.Get(LOGS_ROOT).GetLength(); i++) {
                saveFile = new JsonValue();
                JsonValue jsonArray = JsonValue.Array();

                JsonValue jsonTemp = saveLogsJson.Get(LOGS_ROOT).Get(i);
                // For the matching chapter, the new logs are copied first, with no limit at this
                // step, so they end up ahead of the older ones.
                if (jsonTemp.Get("chapterId").GetInt() == chapterId) {
                    isFound = true;
                    for (int j = 0; j < logsJson.GetLength(); j++) {
                        JsonValue jsonElement = logsJson.Get(j);
                        jsonArray.Add(jsonElement);
                    }
                }

                // Older logs fill the array until it reaches 20 entries. For example, 5 new logs
                // plus 18 stored ones keeps all 5 new and the first 15 stored. If the new logs
                // alone number 20 or more, none of the stored ones are kept.
                for (int j = 0; j < jsonTemp.Get(OCCUPY_LOGS).GetLength(); j++) {
                    if (jsonArray.GetLength() >= 20) {
                        break;
                    }
                    JsonValue jsonElement = jsonTemp.Get(OCCUPY_LOGS).Get(j);
                    jsonArray.Add(jsonElement);
                }

                // Only the matching chapter gets lastTime as its "tc"; the others keep their own.
                if (jsonTemp.Get("chapterId").GetInt() == chapterId) {
                    saveFile.Add("tc", lastTime);
                } else {
                    saveFile.Add("tc", jsonTemp.Get("tc").GetLong());
                }
                saveFile.Add("chapterId", jsonTemp.Get("chapterId").GetInt());
                saveFile.Add(OCCUPY_LOGS, jsonArray);
                logsArray.Add(saveFile);
            }

            // The chapter had no stored entry, so a new one is appended holding the first 20 new
            // logs.
            if (!isFound) {
                saveFile = new JsonValue();
                JsonValue jsonArray = JsonValue.Array();
                for (int j = 0; j < logsJson.GetLength(); j++) {
                    if (jsonArray.GetLength() >= 20) {
                        break;
                    }
                    JsonValue jsonElement = logsJson.Get(j);
                    jsonArray.Add(jsonElement);
                }

                saveFile.Add("tc", lastTime);
                saveFile.Add("chapterId", chapterId);
                saveFile.Add(OCCUPY_LOGS, jsonArray);
                logsArray.Add(saveFile);
            }
            
            arrays.Add(LOGS_ROOT, logsArray);
            mLastTime = lastTime;
            BJUtility.RemoveBattleLog(key); //必要的移除
            BJUtility.SaveBattleLog(key, arrays);
        }

        /// <summary>
        /// Requests guild info only when the hero's level reaches baseLevelOfEnterGuild, and
        /// returns whether the request was sent. mGuildConfig must already be loaded; LoadNetInfo
        /// loads it first.
        /// </summary>
        public bool LoadGuidInfo() {
            GuildConfig config = GetGuildConfig();


            if (HeroManager.GetInstance().GetHeroInfo().GetLevel() >= config.baseLevelOfEnterGuild) {
                GetGuildInfoFromServer(false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Formats an elapsed time sc (divided by 60 to get minutes) onto a label. Online status
        /// uses the number font, a green colour and a black outline. Otherwise it shows a month,
        /// day or hour count in the normal font with no outline. A negative sc clears the text.
        /// </summary>
        public void GetLastUpTime(int sc, UILabel label, bool sizeChange = false) {
            if (sc < 0) {
                label.text = string.Empty;
            } else if (sc / 60 <= 2) {
                label.text = LanguageManager.GetInstance().GetText("guild_member_online");
                label.bitmapFont = AssetBundleLoad.Instance.LoadObject<UIFont>("numberFont", ".prefab");
                label.color = new Color32(42, 192, 116, 255);
                label.effectStyle = UILabel.Effect.Outline; ;
                label.effectColor = Color.black;
                if (sizeChange) {
                    label.fontSize = 28;
                }
            } else {
                int minute = sc / 60;

                // Each unit is used only when the count is strictly above the limit. For example,
                // sc 7200 gives 120 minutes and so 2 hours; 90000 gives 25 hours and so 1 day;
                // 2678400 gives 31 days and so 1 month.
                if (minute > 60) {
                    int hour = minute / 60;
                    if (hour > 24) {
                        int day = hour / 24;
                        if (day > 30) {
                            int month = day / 30;
                            label.text = string.Format(LanguageManager.GetInstance().GetText("from_last_update_time_month"), month);
                        } else {
                            label.text = string.Format(LanguageManager.GetInstance().GetText("from_last_update_time_day"), day);
                        }
                    } else {
                        label.text = string.Format(LanguageManager.GetInstance().GetText("from_last_update_time_hour"), hour);
                    }
                } else {
                    // From 180 up to 3659 (1 to 60 minutes), the hour text is shown with 0.
                    label.text = string.Format(LanguageManager.GetInstance().GetText("from_last_update_time_hour"), 0);
                }
                label.color = new Color32(132, 130, 149, 255);
                label.effectStyle = UILabel.Effect.None;
                label.bitmapFont = AssetBundleLoad.Instance.LoadObject<UIFont>("normalFont", ".prefab");
                if (sizeChange) {
                    label.fontSize = 25;
                }
            }
        }

        /// <summary>
        /// Same thresholds as the label overload, but returns text only. The online case is wrapped
        /// in NGUI colour markup, and the other cases carry no colour.
        /// </summary>
        public string GetLastUpTime(int sc) {
            if (sc < 0) {
                return string.Empty;
            } else if (sc / 60 <= 2) {
                return "[20E990]" + LanguageManager.GetInstance().GetText("guild_member_online") + "[-]";
            } else {
                int minute = sc / 60;
                if (minute > 60) {
                    int hour = minute / 60;
                    if (hour > 24) {
                        int day = hour / 24;
                        if (day > 30) {
                            int month = day / 30;
                            return string.Format(LanguageManager.GetInstance().GetText("from_last_update_time_month"), month);
                        } else {
                            return string.Format(LanguageManager.GetInstance().GetText("from_last_update_time_day"), day);
                        }
                    } else {
                        return string.Format(LanguageManager.GetInstance().GetText("from_last_update_time_hour"), hour);
                    }
                } else {
                    return string.Format(LanguageManager.GetInstance().GetText("from_last_update_time_hour"), 0);
                }
            }
        }

        /// <summary>
        /// Runs on the Manager_All_Init_Complete event, after ChatManager exists, so the link
        /// handler can be registered.
        /// </summary>
        protected void OnAllManagerInitComplete() {
            ChatManager.GetInstance().RegisterLinkWordMapHandler(GUILD_OPEN_LOCKDEMON_KEY, OpenLockDemonUi);
        }

        /// <summary>
        /// Registers with MonitorManager and subscribes LoadNetInfo, then yields once so it can run
        /// as a coroutine step.
        /// </summary>
        public IEnumerator Init() {
            MonitorManager.GetInstance().Add(this);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", LoadNetInfo);
            yield return 0;
        }

        /// <summary>
        /// Undoes Init, drops the persistent refresh callbacks and the chat link handler, then
        /// clears both state and config tables.
        /// </summary>
        public void Clear() {
            MonitorManager.GetInstance().Remove(this);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", LoadNetInfo);
            mRefreshGuildInfCallback = null;
            ChatManager.GetInstance().RemoveLinkWordMapHandler(GUILD_OPEN_LOCKDEMON_KEY);
            ClearAllData();
            ClearAllConfig();
        }

        /// <summary>
        /// Handles each fetch_player_info event. It reloads all config tables, then sets the guild
        /// id, the donate count and the claimed box ids from the player info.
        /// </summary>
        protected void LoadNetInfo(JsonValue json) {
            LoadGuildConfig();
            mGuildId = JsonUtility.GetString(json, "societyId", string.Empty);

            // Guild info is requested only when the player has a guild id and no GuildInfo is
            // loaded yet, so repeated player-info events do not refetch it.
            if (!string.IsNullOrEmpty(mGuildId) && false == HasLoadGuild()) {
                LoadGuidInfo();
            }


            mGuildDonateCount = json.Get("societyDevoteAvailableCount").GetInt();
            mReciveGuildActiveBoxMap.Clear();
            JsonValue recivejson = json.Get("societyTreasureFetchInfo");
            // Rebuilt from scratch each time; duplicate ids in societyTreasureFetchInfo are
            // skipped.
            for (int i = 0; i < recivejson.GetLength(); i++) {
                if (!mReciveGuildActiveBoxMap.ContainsKey(recivejson.Get(i).GetInt())) {
                    mReciveGuildActiveBoxMap[recivejson.Get(i).GetInt()] = recivejson.Get(i).GetInt();
                }
            }
        }

        /// <summary>
        /// The GUILD_TASK_INIT event uses the same handler as the task-info reply, so either one
        /// fills the task state.
        /// </summary>
        protected void AddListener() {
            EventNotificationCenter.GetInstance().AddListener("Manager_All_Init_Complete", OnAllManagerInitComplete);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("GUILD_TASK_INIT", OnGetGuildTaskInfoSuccess); ;
        }

        protected void RemoveListener() {
            EventNotificationCenter.GetInstance().RemoveListener("Manager_All_Init_Complete", OnAllManagerInitComplete);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("GUILD_TASK_INIT", OnGetGuildTaskInfoSuccess);
        }

        /// <summary>
        /// Persistent callbacks are added to the multicast delegate. A one-shot callback replaces
        /// any one-shot already waiting, so only the last one registered runs.
        /// </summary>
        public void AddUpdateInfoFunc(SystemDelegate.VoidDelegate callback, bool isOnce = false) {
            if (isOnce == false) {
                mRefreshGuildInfCallback += callback;
            } else {
                mRefreshGuildInfoOnceFunc = callback;
            }
        }

        public void RemoveUpdateInfoFunc(SystemDelegate.VoidDelegate callback) {
            mRefreshGuildInfCallback -= callback;
        }

        /// <summary>
        /// The persistent callbacks run first, then the one-shot, which is set to null afterwards
        /// so it runs only once.
        /// </summary>
        protected void CallCompleteInfoFunc() {
            if (mRefreshGuildInfCallback != null) {
                mRefreshGuildInfCallback();
            }
            if (mRefreshGuildInfoOnceFunc != null) {
                mRefreshGuildInfoOnceFunc();
                mRefreshGuildInfoOnceFunc = null;
            }
        }

        /// <summary>
        /// Resets guild membership data, the city defence caches and the guild-fight counters;
        /// config tables are left alone.
        /// </summary>
        protected void ClearAllData() {
            ClearGuildData();

            if (mGuildCityDefMemOrderByFightCapacity != null) {
                mGuildCityDefMemOrderByFightCapacity.Clear();
                mGuildCityDefMemOrderByFightCapacity = null;
            }

            if (mMemberMappedCity != null) {
                mMemberMappedCity.Clear();
                mMemberMappedCity = null;
            }

            mGuildFightCanAttackCounts = 0;
            mGuildFightTotalBadgeNums = 0;
        }

        /// <summary>
        /// Empties the guild name shown elsewhere through a broadcast and SessionManager, then sets
        /// the duty to 0.
        /// </summary>
        protected void ClearGuildData() {
            mGuildInfo = null;
            mGuildId = string.Empty;
            EventNotificationCenter.GetInstance().Broadcast<string>("guild_name", string.Empty);
            SessionManager.GetInstance().GuildName = string.Empty;
            SessionManager.GetInstance().GuildDuty = 0;
        }

        /// <summary>
        /// Creates a fresh GuildConfig, then reloads each table. LoadGuildPointInfoConfig also
        /// reads the stronghold limits and costs from GlobalConfig.
        /// </summary>
        protected void LoadGuildConfig() {
            mGuildConfig = new GuildConfig();
            LoadGuildDonateData();
            LoadGuildLevelConfig();
            LoadGuildTaskConfig();
            LoadGuildSkillLevelConfig();
            LoadGuildSkillUpConfig();
            LoadGuildLandOccupyConfig();
            LoadGuildSkillFiveConfig();
            LoadGuildPointInfoConfig();
        }

        /// <summary>
        /// Creates new array and dictionary objects on every call, so nothing is kept from earlier
        /// loads.
        /// </summary>
        protected void LoadGuildLevelConfig() {
            JsonValue levelJson = BJUtility.LoadJsonConfig(GUILD_LEVEL_CONFIG_FILENAME).Get("root");
            int length = levelJson.GetLength();
            mGuildLevelConfigs = new GuildLevelConfig[length];
            mGuildLevelConfigsDic = new Dictionary<int, GuildLevelConfig>();
            for (int i = 0; i < length; ++i) {
                mGuildLevelConfigs[i] = new GuildLevelConfig(levelJson.Get(i));
                // Hands the shared submodule table to each level config in file order, before the
                // level is indexed by number.
                mGuildLevelConfigs[i].RefreshMinOpenLevle(mOpenSubModuleLevel);
                mGuildLevelConfigsDic[mGuildLevelConfigs[i].GetLevel()] = mGuildLevelConfigs[i];
            }
        }

        /// <summary>
        /// Recreates the dictionary after ClearAllConfig has set it to null. The first row wins for
        /// each task id, and rows already present from earlier loads are kept.
        /// </summary>
        public void LoadGuildTaskConfig() {
            JsonValue tempJson = BJUtility.LoadJsonConfig(GUILD_TASK_CONFIG_PATH).Get("root");
            if (mAllGuildTaskConfig == null) {
                mAllGuildTaskConfig = new Dictionary<int, GuildTaskConfig>();
            }
            for (int i = 0; i < tempJson.GetLength(); i++) {
                GuildTaskConfig config = new GuildTaskConfig(tempJson.Get(i));
                if (!mAllGuildTaskConfig.ContainsKey(config.GetTaskId())) {
                    mAllGuildTaskConfig[config.GetTaskId()] = config;
                }
            }
        }

        public Dictionary<int, GuildTaskConfig> GetGuildTaskConfig() {
            return mAllGuildTaskConfig;
        }

        public GuildTaskConfig GetGuildTaskConfigById(int taskId) {
            return mAllGuildTaskConfig[taskId];
        }

        /// <summary>
        /// The per-id counts are cleared on each load, but level rows already in the dictionary
        /// keep their earlier objects. Each config is initialised with Init before its id and level
        /// are read.
        /// </summary>
        public void LoadGuildSkillLevelConfig() {
            RootEntity<List<GuildSkillConfig>> rootEntity = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<GuildSkillConfig>>>(GUILD_SKILL_LEVEL_CONFIG_PATH);
            List<GuildSkillConfig> tempList = rootEntity.root;
            mAllGuildSkillLevelIdCountConfig.Clear();
            if (mAllGuildSkillLevelConfig == null) {
                mAllGuildSkillLevelConfig = new Dictionary<int, GuildSkillConfig>();
            }
            if (tempList != null) {
                for (int i = 0; i < tempList.Count; i++) {
                    GuildSkillConfig config = tempList[i];
                    config.Init();
                    // Composite key id * 1000 + level; the first row with a given key wins.
                    if (!mAllGuildSkillLevelConfig.ContainsKey(config.GetId() * 1000 + config.GetLevel())) {
                        mAllGuildSkillLevelConfig[config.GetId() * 1000 + config.GetLevel()] = config;
                    }
                    if (!mAllGuildSkillLevelIdCountConfig.ContainsKey(config.GetId())) {
                        mAllGuildSkillLevelIdCountConfig[config.GetId()] = 1;
                    } else {
                        mAllGuildSkillLevelIdCountConfig[config.GetId()]++;
                    }
                }
            }
        }

        public Dictionary<int, GuildSkillConfig> GetGuildSkillLevelConfig() {
            return mAllGuildSkillLevelConfig;
        }

        /// <summary>
        /// Throws KeyNotFoundException when the id/level pair was not loaded.
        /// </summary>
        public GuildSkillConfig GetGuildSkillLevelConfigByIdLevel(int id, int level) {
            return mAllGuildSkillLevelConfig[id * 1000 + level];
        }

        /// <summary>
        /// Returns the number of level rows loaded for the id, and throws when the id is absent.
        /// </summary>
        public int GetGuildSkillLevelConfigByIdLevelCount(int id) {
            return mAllGuildSkillLevelIdCountConfig[id];
        }

        /// <summary>
        /// Keyed by id * 1000 + max level; for example, id 4 with max level 10 gives 4010. The
        /// first row with a given key wins.
        /// </summary>
        public void LoadGuildSkillUpConfig() {
            RootEntity<List<GuildSkillUpConfig>> rootEntity = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<GuildSkillUpConfig>>>(GUILD_SKILL_UPPER_CONFIG_PATH);
            List<GuildSkillUpConfig> tempList = rootEntity.root;
            if (mAllGuildSkillUpConfig == null) {
                mAllGuildSkillUpConfig = new Dictionary<int, GuildSkillUpConfig>();
            }
            if (tempList != null) {
                for (int i = 0; i < tempList.Count; i++) {
                    GuildSkillUpConfig config = tempList[i];
                    if (!mAllGuildSkillUpConfig.ContainsKey(config.GetId() * 1000 + config.GetMaxLevel())) {
                        mAllGuildSkillUpConfig[config.GetId() * 1000 + config.GetMaxLevel()] = config;
                    }
                }
            }
        }

        public Dictionary<int, GuildSkillUpConfig> GetGuildSkillUpConfig() {
            return mAllGuildSkillUpConfig;
        }

        /// <summary>
        /// Unlike the level lookup, a missing key returns null here.
        /// </summary>
        public GuildSkillUpConfig GetGuildSkillUpConfigByIdAndLevel(int id, int maxLevel) {
            int key = id * 1000 + maxLevel;
            if (mAllGuildSkillUpConfig.ContainsKey(key)) {
                return mAllGuildSkillUpConfig[key];
            } else {
                return null;
            }
        }

        /// <summary>
        /// The first row wins for each chapter id. ClearAllConfig empties this map, so a reload
        /// after Clear fills it again.
        /// </summary>
        public void LoadGuildLandOccupyConfig() {
            JsonValue tempJson = BJUtility.LoadJsonConfig(GUILD_LAND_OCCUPY_CONFIG_PATH).Get("root");
            for (int i = 0; i < tempJson.GetLength(); i++) {
                GuildLandOccupyConfig config = new GuildLandOccupyConfig(tempJson.Get(i));
                if (!mAllLandOccupyMap.ContainsKey(config.GetChapterId())) {
                    mAllLandOccupyMap[config.GetChapterId()] = config;
                }
            }
        }

        public GuildLandOccupyConfig GetGuildLandOccupyConfig(int id) {
            if (mAllLandOccupyMap.ContainsKey(id)) {
                return mAllLandOccupyMap[id];
            }
            return null;
        }

        /// <summary>
        /// This map is never cleared, and rows whose id is already present are skipped, so existing
        /// entries keep their first object across reloads.
        /// </summary>
        public void LoadGuildSkillFiveConfig() {
            JsonValue tempJson = BJUtility.LoadJsonConfig(GUILD_SKILL_FIVE_CONFIG_PATH).Get("root");
            for (int i = 0; i < tempJson.GetLength(); i++) {
                GuildSkillFiveConfig config = new GuildSkillFiveConfig(tempJson.Get(i));
                if (!mAllGuildSkillFiveConfig.ContainsKey(config.GetId())) {
                    mAllGuildSkillFiveConfig[config.GetId()] = config;
                }
            }
        }

        public Dictionary<int, GuildSkillFiveConfig> GetGuildSkillFiveConfig() {
            return mAllGuildSkillFiveConfig;
        }

        public GuildSkillFiveConfig GetGuildSkillFiveConfigById(int id) {
            return mAllGuildSkillFiveConfig[id];
        }

        /// <summary>
        /// Like the skill-five map, this map is never cleared, so existing points keep their
        /// objects. Global stronghold values are then read again on every load.
        /// </summary>
        public void LoadGuildPointInfoConfig() {
            JsonValue tempJson = BJUtility.LoadJsonConfig(GUILD_POINT_INFO_FILENAME).Get("root");
            for (int i = 0; i < tempJson.GetLength(); i++) {
                GuildPointInfoConfig config = new GuildPointInfoConfig(tempJson.Get(i));
                if (!mGuildPointInfoMap.ContainsKey(config.GetId())) {
                    mGuildPointInfoMap[config.GetId()] = config;
                }
            }
            ReadGuildPointData();
        }

        public Dictionary<int, GuildPointInfoConfig> GetGuildPointInfoMap() {
            return mGuildPointInfoMap;
        }

        public GuildPointInfoConfig GetGuildPointInfo(int id) {
            if (mGuildPointInfoMap.ContainsKey(id)) {
                return mGuildPointInfoMap[id];
            }
            return null;
        }

        public bool getIsTipSkill() {
            return isTipSkill;
        }
        public void setIsTipSkill(bool isTipS) {
            isTipSkill = isTipS;
        }

        public Hashtable GetMinOpenLevel() {
            return mOpenSubModuleLevel;
        }

        /// <summary>
        /// Unboxes the stored value. A missing submodule id yields null, and unboxing null throws
        /// NullReferenceException.
        /// </summary>
        public int GetMinOpenLevel(int submoduleId) {
            return (int)mOpenSubModuleLevel[submoduleId];
        }

        /// <summary>
        /// Registers the callback as the one-shot refresh callback, then requests guild info; the
        /// callback runs after the reply.
        /// </summary>
        public void HasGuildStore(SystemDelegate.VoidDelegate callback) {
            AddUpdateInfoFunc(callback, true);
            GetGuildInfoFromServer();
        }

        /// <summary>
        /// Returns false when no guild is loaded.
        /// </summary>
        public bool HasOpenSubModule(int submoduleId) {
            if (mGuildInfo != null) {
                return mGuildInfo.HasOpenSubModule(submoduleId);
            }
            return false;
        }

        /// <summary>
        /// Builds one GuildDonateInfo per donate config row, each created with 0 as its second
        /// argument.
        /// </summary>
        protected void LoadGuildDonateData() {
            JsonValue donateConfigJson = BJUtility.LoadJsonConfig(GUILD_DONATE_CONFIG_FILENAME).Get("root");
            int length = donateConfigJson.GetLength();
            mGuildDonateInfoes = new GuildDonateInfo[length];

            GuildDonateConfig config = null;
            for (int i = 0; i < length; ++i) {
                config = new GuildDonateConfig(donateConfigJson.Get(i));
                mGuildDonateInfoes[i] = new GuildDonateInfo(config, 0);
            }
        }

        /// <summary>
        /// Optionally uses up one donate count on the info, then adds that donate option's wealth
        /// to the loaded guild; GuildInfo must be non-null.
        /// </summary>
        public void HanlderDonate(GuildDonateInfo info, bool shouldSubCount) {
            if (shouldSubCount) {
                info.SubCanDonateCount();
            }

            GetGuildInfo().AddWealth(info.GetDonateConfig().GetAddGuildWeath());
        }

        /// <summary>
        /// The task and skill tables are set to null here; their loaders make them anew when
        /// configs load again after Clear.
        /// </summary>
        protected void ClearAllConfig() {
            mGuildConfig = null;
            mGuildLevelConfigsDic.Clear();
            mGuildDonateInfoes = null;
            if (mGuildLevelConfigs != null) {
                mGuildLevelConfigs = null;
            }
            if (mAllGuildTaskConfig != null) {
                mAllGuildTaskConfig.Clear();
                mAllGuildTaskConfig = null;
            }
            if (mAllGuildSkillLevelConfig != null) {
                mAllGuildSkillLevelConfig.Clear();
                mAllGuildSkillLevelConfig = null;
            }
            if (mAllGuildSkillUpConfig != null) {
                mAllGuildSkillUpConfig.Clear();
                mAllGuildSkillUpConfig = null;
            }
            mAllLandOccupyMap.Clear();
        }

        //-----------------------------------------------外部功能接口
        public GuildInfo GetGuildInfo() {
            return mGuildInfo;
        }

        public GuildConfig GetGuildConfig() {
            return mGuildConfig;
        }

        //get player duty
        public GuildDuty GetPlayerGuildDuty() {
            GuildMemberInfo guildMember = GetPlayerGuildInfo();
            if (guildMember != null) {
                return guildMember.GetDuty();
            }
            return GuildDuty.GUILD_DUTY_NONE;
        }

        public GuildMemberInfo GetPlayerGuildInfo() {
            if (mGuildInfo == null) {
                return null;
            }
            return mGuildInfo.GetPlayerGuildInfo();
        }

        /// <summary>
        /// Needs a loaded guild; with mGuildInfo null this throws.
        /// </summary>
        public List<GuildMemberInfo> GetGuildMemberList() {
            return mGuildInfo.GetGuildMemberList();
        }

        public int GetGuildMemberCount() {
            if (mGuildInfo == null) {
                return 0;
            }
            return mGuildInfo.GetGuildCurMemberCount();
        }

        public int GetGuildMaxMemberCount() {
            if (mGuildInfo == null) {
                return 0;
            }
            return mGuildInfo.GetGuildMaxMemberCount();
        }

        public GuildDonateInfo[] GetAllDonateInfoes() {
            return mGuildDonateInfoes;
        }

        /// <summary>
        /// Loads the level tables on first use when they have not been loaded yet.
        /// </summary>
        public GuildLevelConfig[] GetGuildLevelConfig() {
            if (mGuildLevelConfigs == null) {
                LoadGuildLevelConfig();
            }
            return mGuildLevelConfigs;
        }

        /// <summary>
        /// Returns the level number of the config chosen by GetGuildLevelConfigByExp.
        /// </summary>
        public int GetLevelByExp(int guildExp, int startLevel = 1) {
            startLevel = GetGuildLevelConfigByExp(guildExp, startLevel).GetLevel();
            return startLevel;
        }

        public GuildLevelConfig GetGuildLevelByLevel(int level) {
            if (mGuildLevelConfigsDic.ContainsKey(level)) {
                return mGuildLevelConfigsDic[level];
            }
            return null;
        }

        /// <summary>
        /// Scans levels upward from startLevel and keeps the highest one whose needed exp is at or
        /// below guildExp. The array index is level - 1, so startLevel must be at least 1 and the
        /// tables must be loaded.
        /// </summary>
        public GuildLevelConfig GetGuildLevelConfigByExp(int guildExp, int startLevel = 1) {
            int length = mGuildLevelConfigs.Length;
            // When startLevel is at or past the top level, the last config is the answer and the
            // loop does not run. For example, with needed exp 0, 100 and 300, guildExp 150 and
            // startLevel 1, the result starts at level 1, moves to level 2, and stops at 300.
            GuildLevelConfig result = length <= startLevel ? mGuildLevelConfigs[length - 1] : mGuildLevelConfigs[startLevel - 1];
            for (; startLevel < length; ++startLevel) {
                if (mGuildLevelConfigs[startLevel].GetNeedExp() > guildExp) {
                    break;
                }

                result = mGuildLevelConfigs[startLevel];
            }
            return result;
        }

        /// <summary>
        /// Returns null for no guild or an out-of-range index instead of throwing.
        /// </summary>
        public GuildMemberInfo GetMyGuildMemberInfoByIndex(int index) {
            if (mGuildInfo == null) {
                return null;
            }
            if (index < 0 || index >= GetGuildMemberCount()) {
                return null;
            }
            return mGuildInfo.GetGuildMemberList()[index];
        }

        /// <summary>
        /// Performs the same steps as ClearGuildData.
        /// </summary>
        public void ClearInfo() {
            mGuildInfo = null;
            mGuildId = string.Empty;
            EventNotificationCenter.GetInstance().Broadcast<string>("guild_name", string.Empty);
            SessionManager.GetInstance().GuildName = string.Empty;
            SessionManager.GetInstance().GuildDuty = 0;
        }

        public void KickOutGuild(GuildMemberInfo memberInfo) {
            mGuildInfo.RemoveGuildMember(memberInfo);
        }

        public void AssignPresident(GuildMemberInfo memberInfo) {
            mGuildInfo.SetGuildPresident(memberInfo);
        }

        public void SetMemberDuty(GuildMemberInfo memberInfo, GuildDuty guildDuty) {
            memberInfo.SetDuty(guildDuty);
        }

        public void RefreshGuildInfo(SystemDelegate.VoidDelegate callback) {
            AddUpdateInfoFunc(callback, true);
            GetGuildInfoFromServer();
        }

        protected void OpenLockDemonUi(string param) {
            GuildLockDemonController.Create();
        }

        /// <summary>
        /// Sends the my-guild request with the no_mask block type. The reply goes to
        /// OnGetGuildInfoSuccess or OnGetGuildInfoFail.
        /// </summary>
        public void GetGuildInfoFromServer(bool isMask = true) {
            GuildNetCommand guildInfoCommand = new GuildNetCommand(mBehavior, NetProtocol.ON_GET_MY_GUILD, OnGetGuildInfoSuccess, OnGetGuildInfoFail);
            guildInfoCommand.GetCommand().SetBlockType(BlockType.no_mask);
            guildInfoCommand.SendCommand();
        }

        public bool HasGuild() {
            return !string.IsNullOrEmpty(mGuildId);
        }

        public bool HasLoadGuild() {
            return (mGuildInfo != null);
        }


        /// <summary>
        /// Handles the my-guild reply, whichever way it went. A societyDetailInfo field means the
        /// player is in a guild; its absence is treated as having left, which resets state and
        /// closes all UI.
        /// </summary>
        public void OnGetGuildInfoSuccess(JsonValue data) {
            if (!data.Get("societyDetailInfo").IsNull()) {
                mGuildApplyLimitType = data.Get("societyDetailInfo").Get("applyLimitType").GetInt();
                mGuildApplyLimitPower = data.Get("societyDetailInfo").Get("applyLimitCombat").GetInt();

                isInGuild = true;
                mGuildInfo = new GuildInfo(data);
                mGuildId = mGuildInfo.GetGuildId();

                //统计公会
                StatManager.GetInstance().getguildinfo = GetGuildInfo().GetGuildJson;

                // Runs after mGuildInfo is set. It reads treasureScore from the same reply's
                // societyDetailInfo.
                GuildActiveMapInit(data);
                EventNotificationCenter.GetInstance().Broadcast("update_guild_members");
                // Only the president and vice-president request the applicant list, which feeds
                // the apply tip.
                if (GetPlayerGuildDuty() == GuildDuty.GUILD_DUTY_PRESIDENT || GetPlayerGuildDuty() == GuildDuty.GUILD_DUTY_VICEPRESIDENT) {
                    GetGuildApplicantListFromServer();
                }
                GetGuildTaskInfo();
                OnSetGuildRequestTip();
                SessionManager.GetInstance().GuildName = mGuildInfo.GetGuildName();
                SessionManager.GetInstance().GuildDuty = (int)GetPlayerGuildDuty();
                // The displayed name is the guild name followed by the localized text for key
                // "guildDuty_" plus the numeric duty.
                EventNotificationCenter.GetInstance().Broadcast<string>("guild_name", mGuildInfo.GetGuildName() + LanguageManager.GetInstance().GetText("guildDuty_" + ((int)GetPlayerGuildDuty())));
            } else {
                EventNotificationCenter.GetInstance().Broadcast<string>("guild_name", string.Empty);
                SessionManager.GetInstance().GuildName = string.Empty;
                SessionManager.GetInstance().GuildDuty = 0;

                isInGuild = false;
                mGuildInfo = null;

                //统计公会
                StatManager.GetInstance().getguildinfo = null;
                mGuildId = string.Empty;
                // Tells 3D UI the player is in no guild, closes every UI, and turns the 3D camera
                // back on, as OnQuitGuild does.
                EventNotificationCenter.GetInstance().Broadcast<string>("leave_guild_recovery_3d_ui", "has_not_in_any_guild");
                UIManager.GetInstance().CloseAllUI(true, true);
                UIManager.GetInstance().camera3D.enabled = true;
            }

            // Runs in both branches, so callers waiting on a refresh are notified even when the
            // player has no guild.
            CallCompleteInfoFunc();
        }

        private void OnSetGuildRequestTip() {
            // The guild notification is on when either applicants are waiting or task rewards can
            // be claimed.
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10026, mGuildApplyTip || mGuildTaskTip);
        }

        public bool GetGuildTaskTip() {
            return mGuildTaskTip;
        }

        public void GetGuildApplicantListFromServer() {
            GuildNetCommand command = new GuildNetCommand(mBehavior, NetProtocol.ON_GET_GUILD_APPLICANT_LIST, OnGetListSuccess, null);
            command.GetCommand().SetIsBlock(false);
            command.SendCommand();
        }

        /// <summary>
        /// Any applicant in the reply turns the apply tip on; an empty list turns it off.
        /// </summary>
        private void OnGetListSuccess(JsonValue json) {
            JsonValue applicanJsonValues = json.Get("members");
            int count = applicanJsonValues.GetLength();
            if (count > 0) {
                mGuildApplyTip = true;
            } else {
                mGuildApplyTip = false;
            }
            OnSetGuildRequestTip();
            EventNotificationCenter.GetInstance().Broadcast<bool>("guild_apply_notif", (count > 0));
        }

        /// <summary>
        /// Replaces any callback already waiting with fun, then sends a non-blocking task-info
        /// request.
        /// </summary>
        public void GetGuildTaskInfo(SystemDelegate.VoidDelegate fun = null) {
            funOk = fun;
            GuildNetCommand command = new GuildNetCommand(mBehavior, NetProtocol.ON_GUILD_TASK_INFP, OnGetGuildTaskInfoSuccess, null);
            command.GetCommand().SetIsBlock(false);
            command.SendCommand();
        }

        /// <summary>
        /// Clears the task and claimed lists first. When the reply has no task data, it returns
        /// early: funOk is not called and the tips are not recomputed.
        /// </summary>
        private void OnGetGuildTaskInfoSuccess(JsonValue json) {
            mGuildTaskInfo.Clear();
            if (mCompleteRewardDate != null) {
                mCompleteRewardDate.Clear();
            }
            if (json.Get("societyDailyTaskInfo").IsNull()) {
                return;
            }
            JsonValue tempJson = json.Get("societyDailyTaskInfo");
            for (int i = 0; i < tempJson.GetLength(); i++) {
                GuildTaskInfo info = new GuildTaskInfo();
                info.Init(tempJson.Get(i));
                mGuildTaskInfo[info.GetGuildTask()] = info;
            }

            // Claimed ids are appended without a duplicate check.
            JsonValue receivedInfo = json.Get("societyReceivedInfo");
            for (int i = 0; i < receivedInfo.GetLength(); i++) {
                mCompleteRewardDate.Add(receivedInfo.Get(i).GetInt());
            }

            // funOk runs before the claimable list and tips are recomputed.
            if (funOk != null) {
                funOk();
                funOk = null;
            }
            OnCanGetRewardDate();
        }

        /// <summary>
        /// A task counts as claimable when its progress value reaches the config target and its id
        /// is not in the claimed list. For example, progress 10 with target 10 is claimable unless
        /// already claimed.
        /// </summary>
        public void OnCanGetRewardDate() {
            if (mCanGetRewardDate != null) {
                mCanGetRewardDate.Clear();
            }
            foreach (GuildTaskInfo info in mGuildTaskInfo.Values) {
                // Uses GetGuildTaskConfigById, which throws when the task id has no loaded config.
                if (info.GetDtv() >= GetGuildTaskConfigById(info.GetGuildTask()).GetTargetValue() && !mCompleteRewardDate.Contains(info.GetGuildTask())) {
                    mCanGetRewardDate.Add(info.GetGuildTask());
                }
            }
            if (mCanGetRewardDate.Count > 0) {
                mGuildTaskTip = true;
            } else {
                mGuildTaskTip = false;
            }
            EventNotificationCenter.GetInstance().Broadcast<bool>("guild_task_notif", mGuildTaskTip);
            OnSetGuildRequestTip();
        }

        public Dictionary<int, GuildTaskInfo> GetGuildTaskInfoNow() {
            return mGuildTaskInfo;
        }

        public GuildTaskInfo GetGuildTaskInfoId(int id) {
            if (mGuildTaskInfo.ContainsKey(id)) {
                return mGuildTaskInfo[id];
            }
            return null;
        }

        /// <summary>
        /// Stores del to run after a successful reply; a failed reply discards it without calling
        /// it.
        /// </summary>
        public void GetGuildSkillInfo(SystemDelegate.VoidDelegate del = null) {
            skillPanelDel = del;
            GuildNetCommand command = new GuildNetCommand(mBehavior, NetProtocol.ON_GET_GUILD_SKILL_INFO, OnGetGuildSkillInfoSuccess, OnGetGuildSkillInfoFail);
            command.SendCommand();
        }

        public void OnGetGuildSkillInfoSuccess(JsonValue json) {
            if (mGuildSkillMemberInfo != null) {
                mGuildSkillMemberInfo.Clear();
            }
            if (mGuildSkillSocietyInfo != null) {
                mGuildSkillSocietyInfo.Clear();
            }
            JsonValue member = json.Get("memberSkillInfo");
            for (int i = 0; i < member.GetLength(); i++) {
                GuildSkillInfo info = new GuildSkillInfo();
                info.InitMember(member.Get(i));
                mGuildSkillMemberInfo[info.GetMemberSkillId()] = info;
            }
            JsonValue society = json.Get("societySkillInfo");
            for (int i = 0; i < society.GetLength(); i++) {
                GuildSkillInfo info = new GuildSkillInfo();
                info.InitSociety(society.Get(i));
                mGuildSkillSocietyInfo[info.GetSocietySkillId()] = info;
            }
            // Member levels are clamped to the guild's skill caps. For example, a member level 7
            // with a guild max level 5 becomes 5, and a member skill with no guild entry drops to
            // level 0.
            foreach (GuildSkillInfo info in mGuildSkillMemberInfo.Values) {
                if (mGuildSkillSocietyInfo.ContainsKey(info.GetMemberSkillId())) {
                    if (info.GetLevel() > mGuildSkillSocietyInfo[info.GetMemberSkillId()].GetMaxLevel()) {
                        info.InitMember(info.GetMemberSkillId(), mGuildSkillSocietyInfo[info.GetMemberSkillId()].GetMaxLevel());
                    }
                } else {
                    info.InitMember(info.GetMemberSkillId(), 0);
                }
            }
            // The stored callback runs once, then it is cleared.
            if (skillPanelDel != null) {
                skillPanelDel();
            }
            skillPanelDel = null;
        }

        SystemDelegate.VoidDelegate skillPanelDel;
        private void OnGetGuildSkillInfoFail(JsonValue json) {
            skillPanelDel = null;
        }

        public Dictionary<int, GuildSkillInfo> GetGuildSkillMemberInfoNow() {
            return mGuildSkillMemberInfo;
        }

        public GuildSkillInfo GetGuildSkillMemberIdInfo(int skillId) {
            if (mGuildSkillMemberInfo.ContainsKey(skillId)) {
                return mGuildSkillMemberInfo[skillId];
            }
            return null;
        }

        public void AddGuildSkillMemberInfo(GuildSkillInfo info) {
            mGuildSkillMemberInfo[info.GetMemberSkillId()] = info;
        }

        public Dictionary<int, GuildSkillInfo> GetGuildSkillSocietyInfoNow() {
            return mGuildSkillSocietyInfo;
        }

        public GuildSkillInfo GetGuildSkillSocietyIdInfo(int skillId) {
            if (mGuildSkillSocietyInfo.ContainsKey(skillId)) {
                return mGuildSkillSocietyInfo[skillId];
            }
            return null;
        }

        public void AddGuildSkillSocietyIdInfo(GuildSkillInfo info) {
            mGuildSkillSocietyInfo[info.GetSocietySkillId()] = info;
        }

        /// <summary>
        /// Checks whether the task's reward id is in the claimed list.
        /// </summary>
        public bool DailyTaskIsGetCompleteReward(int taskId) {
            foreach (int id in mCompleteRewardDate) {
                if (taskId == id) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the stat hook is cleared. Guild state and waiting callbacks stay as they were.
        /// </summary>
        private void OnGetGuildInfoFail(JsonValue json) {
            StatManager.GetInstance().getguildinfo = null;
        }

        public bool GetIsInGuild() {
            return isInGuild;
        }

        /// <summary>
        /// Only the notice-too-long status code shows a tip, and that tip includes the configured
        /// maximum length.
        /// </summary>
        protected void OnModifyBulletinFail(JsonValue json) {
            int sc = json.Get("sc").GetInt();
            if (sc == NetStatusCode.GUILD_NOTICE_TOO_LONG) {
                int maxLength = GetGuildConfig().guildAnnounceContentMaxCount;
                string tip = string.Format(LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().tip_guild_bulletin_too_long), maxLength);
                WeakTipController.Create(tip, true);
            }
        }

        /// <summary>
        /// Quitting and dismissing send the same quit protocol and share the same success handler;
        /// only the failure handling differs.
        /// </summary>
        public void SendQuitGuildCommand() {
            SendQuitGuildCommand(OnQuitGuild, OnQuitGuildFail);
        }

        public void SendDismissGuildCommand() {
            SendQuitGuildCommand(OnQuitGuild, OnDismissGuildFail);
        }

        public void SendQuitGuildCommand(SystemDelegate.NetDelegate successFunc, SystemDelegate.NetDelegate failFunc) {
            GuildNetCommand quitGuildCommand = new GuildNetCommand(mBehavior, NetProtocol.ON_QUIT_GUILD, successFunc, failFunc);
            quitGuildCommand.SendCommand();
        }

        /// <summary>
        /// Clears guild state, tells 3D UI the player left, closes every UI and turns the 3D camera
        /// back on.
        /// </summary>
        protected void OnQuitGuild(JsonValue json) {
            ClearInfo();
            EventNotificationCenter.GetInstance().Broadcast<string>("leave_guild_recovery_3d_ui", string.Empty);
            UIManager.GetInstance().CloseAllUI(true, true);
            UIManager.GetInstance().camera3D.enabled = true;
        }

        protected void OnQuitGuildFail(JsonValue json) {
        }

        protected void OnDismissGuildFail(JsonValue json) {
            string tip = LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().tip_guild_have_other_member);
            WeakTipController.Create(tip, true);
        }

        /// <summary>
        /// Builds one GuildSimpleInfo per element of a JSON array, keeping array order.
        /// </summary>
        public static List<GuildSimpleInfo> ParseGuildSimpleInfoList(JsonValue json) {
            List<GuildSimpleInfo> list = new List<GuildSimpleInfo>();
            for (int i = 0; i < json.GetLength(); ++i) {
                GuildSimpleInfo info = new GuildSimpleInfo(json.Get(i));
                list.Add(info);
            }
            return list;
        }


        /// <summary>
        /// The guild-log file name is per guild and per player, so a guild must be loaded.
        /// </summary>
        public string GetGuildLogLocalDataPath() {
            return "guild_log_local_data_" + GetInstance().GetGuildInfo().GetGuildId() + "_" + PlayerInfo.GetInstance().GetGpId();
        }

        /// <summary>
        /// Filled from the current member list, in list order, only when the cache is empty. Later
        /// member changes show up only after ResettGuildCityDefMemOrderByFightCapacity.
        /// </summary>
        public List<GuildCityDefenceMemberInfo> GetGuildCityDefMemOrderByFightCapacity() {
            if (mGuildCityDefMemOrderByFightCapacity == null) {
                mGuildCityDefMemOrderByFightCapacity = new List<GuildCityDefenceMemberInfo>();
            }

            if (mGuildCityDefMemOrderByFightCapacity.Count == 0) {
                List<GuildMemberInfo> list = GetGuildMemberList();
                for (int i = 0; i < list.Count; i++) {
                    mGuildCityDefMemOrderByFightCapacity.Add(new GuildCityDefenceMemberInfo(list[i]));
                }
            }
            return mGuildCityDefMemOrderByFightCapacity;
        }

        /// <summary>
        /// Empties the cache so the next get rebuilds it.
        /// </summary>
        public void ResettGuildCityDefMemOrderByFightCapacity() {
            if (mGuildCityDefMemOrderByFightCapacity != null) {
                mGuildCityDefMemOrderByFightCapacity.Clear();
            }
        }

        /// <summary>
        /// Creates the map on first access; callers fill it themselves.
        /// </summary>
        public Dictionary<string, GuildCityItemController> GetGuildMemberMappedCity() {
            if (mMemberMappedCity == null) {
                mMemberMappedCity = new Dictionary<string, GuildCityItemController>();
            }
            return mMemberMappedCity;
        }

        public void ResetGuildMemberMappedCity() {
            mMemberMappedCity = null;
        }

        protected int mGuildFightCanAttackCounts = 0;

        public int GetGuildFightCanAttackCounts() {
            return mGuildFightCanAttackCounts;
        }

        /// <summary>
        /// By default subtracts one. With isReset the count is set to count instead.
        /// </summary>
        public void ChangeGuildFightCanAttackCounts(int count = -1, bool isReset = false) {
            if (isReset) {
                mGuildFightCanAttackCounts = count;
            } else {
                mGuildFightCanAttackCounts += count;
            }
        }

        protected int mGuildFightTotalBadgeNums = 0;

        public int GetGuildFightTotalBadgeNums() {
            return mGuildFightTotalBadgeNums;
        }

        /// <summary>
        /// Adds count, or sets it when isReset is true.
        /// </summary>
        public void ChangeGuildFightTotalBageNums(int count, bool isReset = false) {
            if (isReset) {
                mGuildFightTotalBadgeNums = count;
            } else {
                mGuildFightTotalBadgeNums += count;
            }
        }

        /// <summary>
        /// Sends the request through SocketManager; the reply goes to GetFakeMagicianInfo or
        /// GetFakeMagicianInfoFail.
        /// </summary>
        protected void SendGetFakeMagicianInfo() {
            SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_FAKEMAGICIAN_GET_INFO, GetFakeMagicianInfo, GetFakeMagicianInfoFail);
            SocketManager.GetInstance().Send(command);
        }

        protected void GetFakeMagicianInfo(JsonValue jsonValue) {
            JsonValue jsonInfo = jsonValue.Get("fakeMagicialInfo");
            int propEndTime = jsonInfo.Get("propEndTime").GetInt();
            // Remaining time is the end time minus the current game time. An effect that has
            // already expired is not registered.
            int remainTime = (int)(propEndTime - GameManager.GetInstance().GetCurrentTime());
            if (remainTime <= 0) {
                return;
            }
            NatureType nature = (NatureType)jsonInfo.Get("nature").GetInt();
            // The rate arrives as an integer in thousandths; for example, 250 becomes 0.25.
            float propRate = (float)jsonInfo.Get("propRate").GetInt() / 1000;
            //修复在公会中没有召唤伪神能力，增加条件 判断如果等于0退出创建
            if (propRate == 0) {
                return;
            }
            EidolonPropAdditionManager.GetInstance().RegisterPropAddition(nature, remainTime, propRate, true);
        }

        protected void GetFakeMagicianInfoFail(JsonValue jsonValue) {
            GuildCommonFunc.CreateWeakTipFromKey(FakeMagicianLanguageString.GetInstance().fakemagician_tip_get_info_fail);
        }

        /// <summary>
        /// Sends the player's id, the current guild's id and the applicant's id. A guild must be
        /// loaded.
        /// </summary>
        public void SendAgreeJoinGuildCommand(GuildApplicantInfo applicantInfo, SystemDelegate.NetDelegate successFunc, SystemDelegate.NetDelegate failFunc) {
            SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_AGREE_JOIN_GUILD, successFunc, failFunc);
            command.AddField("gpld", PlayerInfo.GetInstance().GetGpId());
            command.AddField("societyId", GetInstance().GetGuildInfo().GetGuildId().ToString());
            command.AddField("applyGpId", applicantInfo.GetId());
            SocketManager.GetInstance().Send(command);
        }

        public void SendRefuseJoinGuildCommand(GuildApplicantInfo applicantInfo, SystemDelegate.NetDelegate successFunc, SystemDelegate.NetDelegate failFunc) {
            SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_REFUSE_JOIN_GUILD, successFunc, failFunc);
            command.AddField("gpld", PlayerInfo.GetInstance().GetGpId());
            command.AddField("societyId", GetInstance().GetGuildInfo().GetGuildId().ToString());
            command.AddField("applyGpId", applicantInfo.GetId());
            SocketManager.GetInstance().Send(command);
        }

        public int GetGuildActive() {
            return mGuildActiveScore;
        }

        public int GetGuildActiveMax() {
            return mGuildActiveScoreMax;
        }

        public int GetDonateCount() {
            return mGuildDonateCount;
        }

        /// <summary>
        /// Reloads the treasure table on every guild reply. The max score is the score of the last
        /// row in the table, not the largest score.
        /// </summary>
        public void GuildActiveMapInit(JsonValue Json) {
            mGuildActiveScore = 0;
            mGuildActiveScoreMax = 0;
            mGuildActiveBoxMap.Clear();
            JsonValue tempJson = BJUtility.LoadJsonConfig(GUILD_ACTIVE_REWARD_PATH).Get("root");
            for (int i = 0; i < tempJson.GetLength(); i++) {
                GuildDonateTreasure info = new GuildDonateTreasure(tempJson.Get(i));
                if (!mGuildActiveBoxMap.ContainsKey(info.GetId())) {
                    mGuildActiveBoxMap[info.GetId()] = info;
                }
                if (i == tempJson.GetLength() - 1) {
                    mGuildActiveScoreMax = info.GetScore();
                }
            }
            // Current activity score comes from the guild reply; callers must pass JSON that has
            // societyDetailInfo.
            mGuildActiveScore = Json.Get("societyDetailInfo").Get("treasureScore").GetInt();
        }

        public void SetGuildActive(int score) {
            mGuildActiveScore = score;
        }

        /// <summary>
        /// Decrements locally with no lower bound; the next player-info event resets it from the
        /// server.
        /// </summary>
        public void ReduceDonateCount() {
            mGuildDonateCount--;
        }

        public Dictionary<int, GuildDonateTreasure> GetGuildActiveBox() {
            return mGuildActiveBoxMap;
        }

        public Dictionary<int, int> GetReciveActiveBox() {
            return mReciveGuildActiveBoxMap;
        }

        /// <summary>
        /// Adds a claimed box id locally, ignoring duplicates, until the next player-info event
        /// rebuilds the set.
        /// </summary>
        public void AddReciveActiveBoxMap(int id) {
            if (!mReciveGuildActiveBoxMap.ContainsKey(id)) {
                mReciveGuildActiveBoxMap[id] = id;
            }
        }

        public GuildDonateTreasure GetGuildActiveBoxById(int id) {
            if (mGuildActiveBoxMap.ContainsKey(id)) {
                return mGuildActiveBoxMap[id];
            }
            return null;
        }

        /// <summary>
        /// Merges stored logs with newly fetched ones, writes the result back, and returns it.
        /// Fetched logs are added in reverse of their JSON order, after the kept stored logs. Only
        /// as many stored logs are kept as fit under guildLogContentMaxCount.
        /// </summary>
        public List<GuildLogInfo> GetGuildLog(JsonValue json, int mLastGetGuildLogUnixTime) {
            List<GuildLogInfo> mMyGuildLogInfo = this.ReadGuildLog();
            JsonValue logsJson = json.Get("logs");
            int ScrollCount = logsJson.GetLength();
            int guildLogContentMaxCount = GetGuildConfig().guildLogContentMaxCount;
            List<GuildLogInfo> tempLogInfo = new List<GuildLogInfo>();
            // Room left for stored logs, limited to how many are stored. For example, a max of 50,
            // 10 fetched and 45 stored gives 40, so the last 40 stored entries are kept. When more
            // logs are fetched than the max, this is negative and no stored log is kept.
            int removeCount = guildLogContentMaxCount - ScrollCount;
            removeCount = (mMyGuildLogInfo.Count >= removeCount) ? removeCount : mMyGuildLogInfo.Count;
            for (int i = mMyGuildLogInfo.Count - removeCount; i < mMyGuildLogInfo.Count; i++) {
                tempLogInfo.Add(mMyGuildLogInfo[i]);
            }
            for (int i = ScrollCount - 1; i >= 0; i--) {
                tempLogInfo.Add(new GuildLogInfo(logsJson.Get(i)));
            }
            mMyGuildLogInfo = tempLogInfo;
            this.SaveGuildLog(mMyGuildLogInfo, mLastGetGuildLogUnixTime);

            return mMyGuildLogInfo;
        }

        /// <summary>
        /// Returns an empty list when no file exists. It reads at most guildLogContentMaxCount
        /// entries, taken from the start of the file and listed in reverse file order.
        /// </summary>
        private List<GuildLogInfo> ReadGuildLog() {
            List<GuildLogInfo> myGuildLogInfo = new List<GuildLogInfo>();
            JsonValue tempJson = BJUtility.ReadJsonFromFile(GetInstance().GetGuildLogLocalDataPath());
            if (tempJson == null || tempJson.IsNull()) {
                return myGuildLogInfo;
            }
            JsonValue logsJson = tempJson.Get("logs");
            int ScrollCount = Mathf.Min(GetInstance().GetGuildConfig().guildLogContentMaxCount, logsJson.GetLength());
            for (int i = ScrollCount - 1; i >= 0; i--) {
                GuildLogInfo myGuildLogs = new GuildLogInfo(logsJson.Get(i));
                myGuildLogInfo.Add(myGuildLogs);
            }
            return myGuildLogInfo;
        }

        /// <summary>
        /// Writes at most guildLogContentMaxCount entries, starting from the front of the list, in
        /// reverse order. Together with ReadGuildLog's reverse read, a saved list comes back in the
        /// same order.
        /// </summary>
        private void SaveGuildLog(List<GuildLogInfo> mMyGuildLogInfo, int mLastGetGuildLogUnixTime) {
            JsonValue jsonValue = new JsonValue();
            jsonValue.Add("updateLogTime", mLastGetGuildLogUnixTime);
            JsonValue logs = JsonValue.Array();
            jsonValue.Add("logs", logs);
            if (mMyGuildLogInfo != null) {
                int min = Mathf.Min(GetInstance().GetGuildConfig().guildLogContentMaxCount, mMyGuildLogInfo.Count);
                for (int i = min - 1; i >= 0; i--) {
                    logs.Add(mMyGuildLogInfo[i].ToJson());
                }
            }
            BJUtility.WriteJsonToFile(jsonValue, GetInstance().GetGuildLogLocalDataPath());
        }

        
        /// <summary>
        /// int.Parse throws when a key's value is not an integer, so these global keys must exist
        /// with numeric values.
        /// </summary>
        private void ReadGuildPointData() {
            mInvadeCountMax = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("playerStrongholdDailyInvadeCount"));
            mHelpCountMax = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("societyStrongholdHelpRecoverDailyCount"));
            mFreeSeekCountMax = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("playerStrongholdDailyFreeSearchCount"));
            mProtectTime = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("societyStrongholdRecoverGuardTime"));

            mInvadeImmediatelyCosts = GlobalConfig.GetInstance().GetGameIntArrayByKey("playerStrongholdInvadeCostMoney");
            mRecerveImmediatelyCosts = GlobalConfig.GetInstance().GetGameIntArrayByKey("playerStrongholdRecoverCostMoney");
            mPaySeekCosts = GlobalConfig.GetInstance().GetGameIntArrayByKey("playerStrongholdDailySearchCostMoney");
        }

        public void SetGuildPointInvadeCount(int count) {
            mRemainInvadeCount = count;
        }

        public void SetGuildPointHelpCount(int count) {
            mRemainHelpCount = count;
        }

        public void SetGuildPointInvadeImediatelyCount(int count) {
            mInvadeImmediatelyCount = count;
        }

        public void SetGuildPointRecerveImmediatelyCount(int count) {
            mRecerveImmedaitelyCount = count;
        }

        /// <summary>
        /// Indexes past the end give the last entry. For example, costs 10, 20 and 50 with index 5
        /// return 50. The array must be non-empty and the index non-negative.
        /// </summary>
        private int GetIntValueFormArray(int[] array, int index) {
            int value = 0;
            if (index >= array.Length) {
                value = array[array.Length - 1];
            } else {
                value = array[index];
            }
            return value;
        }

        public int GetGuildPointInvadeImmediatelyCost(int index) {
            return GetIntValueFormArray(mInvadeImmediatelyCosts, index);
        }

        public int GetGuildPointRecerveImmediatelyCost(int index) {
            return GetIntValueFormArray(mRecerveImmediatelyCosts, index);
        }

        public int GetGuildPointPaySeekCost(int index) {
            return GetIntValueFormArray(mPaySeekCosts, index);
        }

        public int GetGuildPointInvadeCountMax() {
            return mInvadeCountMax;
        }

        public int GetGuildPointHelpCountMax() {
            return mHelpCountMax;
        }

        public int GetGuildPointFreeSeekCountMax() {
            return mFreeSeekCountMax;
        }

        public int GetGuildPointProtectTime() {
            return mProtectTime;
        }

        public int GetGuildPointInvadeCount() {
            return mRemainInvadeCount;
        }

        public int GetGuildPointHelpCount() {
            return mRemainHelpCount;
        }

        public int GetGuildPointInvadeImmediatelyCount() {
            return mInvadeImmediatelyCount;
        }

        public int GetGuildPointRecerveImmediatelyCount() {
            return mRecerveImmedaitelyCount;
        }

        /// <summary>
        /// Ignores point ids that are not in the point table.
        /// </summary>
        public void SetPointBattleAndTeam(int id, int battleCount, int[] team) {
            if (mGuildPointInfoMap.ContainsKey(id)) {
                mGuildPointInfoMap[id].SetTeamAndBattleCount(battleCount, team);
            }
        }

        /// <summary>
        /// Copies the JSON array of ints into a new team array, keeping order.
        /// </summary>
        public void SetPointInvadeTeam(JsonValue json) {
            int[] team = new int[json.GetLength()];
            for (int i = 0; i < team.Length; i++) {
                team[i] = json.Get(i).GetInt();
            }
            mInvadeTeam = team;
        }

        public void SetPointInvadeTeamCombat(int val) {
            mInvadeTeamCombat = val;
        }

        public void SetPointRecoverTeamCombat(int val) {
            mRecoverTeamCombat = val;
        }

        public void SetTodayReliveCount(int val) {
            mTodayReliveCount = val;
        }

        /// <summary>
        /// Sets the team and its combat value together, on the invade or recover side.
        /// </summary>
        public void SetPointTeam(int[] team, int combat, bool isInvade) {
            if (isInvade) {
                mInvadeTeam = team;
                mInvadeTeamCombat = combat;
            } else {
                mRecoverTeam = team;
                mRecoverTeamCombat = combat;
            }
        }

        public void SetPointRecoverTeam(JsonValue json) {
            int[] team = new int[json.GetLength()];
            for (int i = 0; i < team.Length; i++) {
                team[i] = json.Get(i).GetInt();
            }
            mRecoverTeam = team;
        }

        public void SetPointInvadeAgentHp(JsonValue json) {
            mInvadeHp = json;
        }

        /// <summary>
        /// Sets every agent's hp back to its maxHp in the stored JSON.
        /// SetPointInvadeAgentHp(JsonValue) must have been called first.
        /// </summary>
        public void SetPointInvadeAgentHp() {
            for (int i = 0; i < mInvadeHp.GetLength(); i++) {
                mInvadeHp.Get(i).Remove("hp");
                mInvadeHp.Get(i).Add("hp", mInvadeHp.Get(i).Get("maxHp").GetInt());
            }
        }

        public int[] GetPointInvadeTeam() {
            return mInvadeTeam;
        }

        public int GetPointInvadeTeamCombat() {
            return mInvadeTeamCombat;
        }

        public int GetPointRecoverTeamCombat() {
            return mRecoverTeamCombat;
        }

        public int GetTodayReliveCount() {
            return mTodayReliveCount;
        }

        public int[] GetPointRecoverTeam() {
            return mRecoverTeam;
        }

        public JsonValue GetInvadeAgentHp() {
            return mInvadeHp;
        }

        /// <summary>
        /// Created on first access, so callers can add entries; GetRemainHpPercent reads it without
        /// creating it.
        /// </summary>
        public Dictionary<int, float> playerHpRemain {
            get {
                if (mPlayerHpRemain == null) {
                    mPlayerHpRemain = new Dictionary<int, float>();
                }
                return mPlayerHpRemain;
            }
        }

        /// <summary>
        /// Returns 1.0, meaning full HP, for an eidolon with no recorded value.
        /// </summary>
        public float GetRemainHpPercent(int eidolonId) {
            if (mPlayerHpRemain != null && mPlayerHpRemain.ContainsKey(eidolonId)) {
                return mPlayerHpRemain[eidolonId];
            }
            return 1.0f;
        }

        public void SetGuildPointOfGpId(string GpId) {
            this.mGpId = GpId;
        }

        public string GetGuildPointOfGpId() {
            return mGpId;
        }

        public void SetGuildPointBattleRecord(JsonValue json) {
            this.mPointBattleRecordJsons = json;
        }

        public void AddGuildPointBattleRecord(JsonValue json) {
            mPointBattleRecordJsons.Add(json);
        }

        public JsonValue GetGuildPointBattleRecord() {
            return mPointBattleRecordJsons;
        }

        /// <summary>
        /// Id 0 is never treated as garrisoned.
        /// </summary>
        public bool IsAlreadyGarrison(int eidolonId) {
            if (eidolonId != 0) {
                if (mPointGarrisonList.Contains(eidolonId)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds only non-zero ids that are not already present.
        /// </summary>
        public void AddGarrisonId(int eidolonId) {
            if ((!mPointGarrisonList.Contains(eidolonId)) && eidolonId != 0) {
                mPointGarrisonList.Add(eidolonId);
            }
        }

        public List<int> GetGarrisonList() {
            return mPointGarrisonList;
        }

        public void ClearPointGarrisonList() {
            this.mPointGarrisonList.Clear();
        }

        public void DeleteGarrisonId(int eidolonId) {
            if (eidolonId != 0 && mPointGarrisonList.Contains(eidolonId)) {
                mPointGarrisonList.Remove(eidolonId);
            }
        }

        bool isOnlyRefreshHp;
        /// <summary>
        /// The flag is stored in a field and read when the reply arrives, so a second call before
        /// the reply changes how the first reply is handled.
        /// </summary>
        public void SendPointRequence(bool onlyRefrehHp = false) {
            isOnlyRefreshHp = onlyRefrehHp;
            long mLastGetPointLogUnixTime = 0;
            JsonValue jsonValue = BJUtility.ReadJsonFromFile(GetInstance().GetGuildPointInvadeFileName());
            if (jsonValue != null && !jsonValue.IsNull()) {
                // The last log time comes from the saved invade-record file, or is 0 when there is
                // no file, so the server can return only newer logs.
                mLastGetPointLogUnixTime = jsonValue.Get("updateLogTime").GetInt();
            }

            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_GET_MINE_GUILD_POINT, PointRequenceSuccess);
            command.AddField("lastBeInvadeLogTime", mLastGetPointLogUnixTime);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// In hp-only mode, only the invade agent HP is stored and the flag is reset. Otherwise
        /// every point is cleared and refreshed from the reply, the remaining invade count is
        /// computed, and the tip is updated.
        /// </summary>
        void PointRequenceSuccess(JsonValue json) {
            if (isOnlyRefreshHp) {
                SetPointInvadeAgentHp(json.Get("invadeAgentHpJa"));
                isOnlyRefreshHp = false;
                return;
            }
            foreach (GuildPointInfoConfig info in GetGuildPointInfoMap().Values) {
                info.ClearPointInfo();
                info.RefreshPointConfig(json);
            }
            // Remaining invades are the daily max minus today's count; for example, a max of 5
            // with 2 used today leaves 3.
            SetGuildPointInvadeCount(mInvadeCountMax - json.Get("todayInvadeCount").GetInt());
            SetGuildPointTipInGuildPanel();
        }

        /// <summary>
        /// The stronghold tip is on when any unlocked point has monster fights left or is in gain
        /// status, when invades remain, or when the stronghold has not been entered yet.
        /// </summary>
        public void SetGuildPointTipInGuildPanel() {
            bool isHaveAct = false;
            foreach (GuildPointInfoConfig config in GetGuildPointInfoMap().Values) {
                if (!config.IsUnClocked()) {
                    continue;
                }
                if (config.IsMonster() && config.GetMonsterFightRemainCount() > 0) {
                    isHaveAct = true;
                    break;
                } else if (config.IsGainStatus()) {
                    isHaveAct = true;
                    break;
                }
            }
            if (GetGuildPointInvadeCount() > 0) {
                isHaveAct = true;
            }
            if (!mIsToEnterPoint) {
                isHaveAct = true;
            }
            EventNotificationCenter.GetInstance().Broadcast<bool>("guild_point_tip", isHaveAct);
        }

        /// <summary>
        /// The invade-record file name is per guild and per player, so a guild must be loaded.
        /// </summary>
        public string GetGuildPointInvadeFileName() {
            return "guild_point_invade_record_" + GetInstance().GetGuildInfo().GetGuildId() + "_" + PlayerInfo.GetInstance().GetGpId();
        }

        /// <summary>
        /// Saves the invade logs with their update time and keeps the first
        /// guildPointBeinvadeRecordCount entries. For example, a limit of 30 with 45 logs stores
        /// entries 0 to 29. A null input writes nothing.
        /// </summary>
        public void SaveGuildPointInvadeRecord(JsonValue invadeJson, long lastTime) {
            if (invadeJson == null) {
                return;
            }
            
            JsonValue localFile = new JsonValue();
            localFile.Add("updateLogTime", lastTime);
            int maxLogCount = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("guildPointBeinvadeRecordCount"));
            if (invadeJson.GetLength() < maxLogCount) {
                localFile.Add("logs", invadeJson);
            } else {
                JsonValue tempContent = JsonValue.Array();
                for (int i = 0; i < maxLogCount; i++) {
                    tempContent.Add(invadeJson.Get(i));
                }
                localFile.Add("logs", tempContent);
            }
            BJUtility.WriteJsonToFile(localFile, GetInstance().GetGuildPointInvadeFileName());
        }

        /// <summary>
        /// Once this is set, entering the stronghold no longer forces the stronghold tip on.
        /// </summary>
        public void SetToEnterPoint() {
            mIsToEnterPoint = true;
        }

        public int GetGuildApplyLimitType() {
            return mGuildApplyLimitType;
        }

        public int GetGuildApplyLimitPower() {
            return mGuildApplyLimitPower;
        }

        public void SetGuildApplyLimitType(int type) {
            mGuildApplyLimitType = type;
        }

        public void SetGuildApplyLimitPower(int power) {
            mGuildApplyLimitPower = power;
        }

        /// <summary>
        /// Holds the occupy battle result, index and parameters between the code that starts the
        /// battle and the code that reads them afterwards.
        /// </summary>
        public void SetOccupyBattleResult(int result) {
            mOccupyResult = result;
        }

        public int GetOccupyBattleResult() {
            return mOccupyResult;
        }

        public void SetOccupyBattleIndex(int index) {
            mOccupyBattleIndex = index;
        }

        public int GetOccupyBattleIndex() {
            return mOccupyBattleIndex;
        }

        public void SetOccupyBattleParms(JsonValue battleJson) {
            mOccupyBattleJsons = battleJson;
        }

        public JsonValue GetOccupyBattleParms() {
            return mOccupyBattleJsons;
        }
    }
}
