/*
 * A MonoBehaviour singleton that holds login and session state and persists it as JSON in the
 * UserData file. The state covers language, account ids, shop refresh times, audio flags, login
 * accounts and a free-form data bag. Awake publishes the instance and loads the cache; Init then
 * registers the SESSION_CHANGE and PLAYER_POS_SAVE listeners, and Clear removes them. Those events
 * write battle and position data into the bag and save the whole file at once. The class also
 * keeps the server list, the recent servers and the current server, which are not saved. A
 * separate DayTime file records a timestamp and a flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 登录和一些全局数据
/// </summary>
public class SessionManager : MonoBehaviour, IBaseManager {
    // 缓存
    protected const string CONFIG_PATH = "UserData";
    /// <summary>
    /// This string is used both as the file name and as the key inside that file that holds the
    /// stored timestamp.
    /// </summary>
    protected const string CONFIG_DAY_PATH = "DayTime";
    protected int lastAreaId_;
    protected string loginId_;
    protected string loginName_;
    protected bool isFirstLogin_;
    private int accountType_ = 0;
    // 不是这个账号创建第几天
    protected long createTime_;
    /// <summary>
    /// Setup resets these stored Unix-style times to 0. They are only read and written through the
    /// getters and setters below.
    /// </summary>
    protected long noPromptedInitTime_;
    protected long guildShopPreRefreshUnixTime_;
    protected long shadowShopPreRefreshUnixTime_;
    protected long arenaShopPreRefreshUnixTime_;
    protected long equipUpgradeTipUnixTime_;
    protected bool isMusicOn_;
    protected bool isSoundOn_;
    protected string macAddr_;
    protected int configVersion_;
    /// <summary>
    /// A free-form JSON bag filled by AddData and saved under "data". ClearBattleSession replaces
    /// it whole, so the player position stored here is lost as well.
    /// </summary>
    protected JsonValue data_;
    // 账号绑定其他平台的情况
    private Dictionary<int, string> loginAccounts_ = new Dictionary<int, string>();
    private const string JSON_USER_ACCOUNTS = "userAccounts";

    protected static SessionManager instance_ = null;
    /// <summary>
    /// SetServers puts the same server objects here and in linkedServers_. This dictionary gives
    /// lookup by id, and the list keeps the order received.
    /// </summary>
    private Dictionary<int, AreaServerInfo> servers_ = new Dictionary<int, AreaServerInfo>();
    private AreaServerInfo currentServer_;
    private List<AreaServerInfo> linkedServers_ = new List<AreaServerInfo>();
    private Dictionary<int, AreaServerInfo> recentLoginServers_ = new Dictionary<int, AreaServerInfo>();
    private List<AreaServerInfo> recentLoginServersList_ = new List<AreaServerInfo>();
    private AreaServerInfo recentServerNow_;
    // 服务器公告
    private string notice_;
    private bool isShouldLoadServer_ = false;
    private bool isForQA_ = false;
    public string GuildName = string.Empty;
    private int luckyAssistDays_ = 0;
    /// <summary>
    /// 服务器存的版本号
    /// </summary>
    private int serverVersionCode = 0;
    private SystemLanguage languageSetting = SystemLanguage.Unknown;
    private bool isSimpleChinese = true;
    /// <summary>
    /// Compared with SystemInfo.systemMemorySize, which Unity reports in megabytes. A device with
    /// 512 MB is below the limit.
    /// </summary>
    private const int memoryLimit = 1024;
    public int GuildDuty = -1;
    public bool isMoveToNpc = false;
    public int getRewardNpc = -1;
    /// <summary>
    /// The instance is set before the cache is loaded, so GetInstance returns this object from
    /// Awake on. It stays null until some SessionManager has woken.
    /// </summary>
    private void Awake()
    {
        instance_ = this;
        InitData();
    }

    /// <summary>
    /// Undoes the monitor registration made in InitData and the listeners added in Init.
    /// </summary>
    public void Clear()
    {
        MonitorManager.GetInstance().Remove(this);
        EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("SESSION_CHANGE", SaveBattleSession);
        EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("PLAYER_POS_SAVE", SavePlayerPos);
    }

    /// <summary>
    /// Runs as a coroutine: it registers both event handlers and then yields once.
    /// </summary>
    public IEnumerator Init()
    {
        EventNotificationCenter.GetInstance().AddListener<JsonValue>("SESSION_CHANGE", SaveBattleSession);
        EventNotificationCenter.GetInstance().AddListener<JsonValue>("PLAYER_POS_SAVE", SavePlayerPos);
        yield return 0;
    }

    // 初始化 SessionManager数据
    private void InitData()
    {
        MonitorManager.GetInstance().Add(this);
        JsonValue cacheData = BJUtility.ReadJsonFromFile(CONFIG_PATH);
        // A null result means no usable cache, so it is treated as a first run: audio is turned on
        // and Setup fills in the defaults.
        if (cacheData == null)
        {
            isMusicOn_ = true;
            isSoundOn_ = true;
            Setup();
        }
        else
        {
            // A cache without languageSetting takes both the language and the simple-Chinese flag
            // from the platform metadata.
            if (cacheData.HasKey("languageSetting"))
            {
                languageSetting = (SystemLanguage)cacheData.Get("languageSetting").GetInt();
                isSimpleChinese = cacheData.Get("isSimpleChinese").GetBoolean();
            }
            else
            {
                languageSetting = PlatformMetaData.Instance.GetLanguage();
                isSimpleChinese = PlatformMetaData.Instance.isSimpleChinese;
            }
            lastAreaId_ = cacheData.Get("lastAreaId").GetInt();
            loginId_ = cacheData.Get("loginId").GetString();
            loginName_ = cacheData.Get("loginName").GetString();
            createTime_ = cacheData.Get("createTime").GetLong();
            noPromptedInitTime_ = cacheData.Get("noPromptedInitTime").GetLong();
            guildShopPreRefreshUnixTime_ = cacheData.Get("guildShopPreRefreshUnixTime").GetLong();
            arenaShopPreRefreshUnixTime_ = cacheData.Get("arenaShopPreRefreshUnixTime").GetLong();
            shadowShopPreRefreshUnixTime_ = cacheData.Get("shadowShopPreRefreshUnixTime").GetLong();
            equipUpgradeTipUnixTime_ = cacheData.Get("equipUpgradeTipUnixTime").GetLong();
            // Only accountType, isMusicOn and isSoundOn have explicit defaults when their keys are
            // missing. The other fields are read directly from the cache.
            accountType_ = JsonUtility.GetInt(cacheData, "accountType", 0);
            macAddr_ = cacheData.Get("macAddr").GetString();
            isMusicOn_ = JsonUtility.GetBoolean(cacheData, "isMusicOn", true);
            SetSoundOn(JsonUtility.GetBoolean(cacheData, "isSoundOn", true));
            configVersion_ = cacheData.Get("configVersion").GetInt();
            data_ = cacheData.Get("data");
            // The bag must be a real JSON value, because AddData writes into it.
            if (data_.IsNull())
                data_ = new JsonValue();
            JsonValue accountJson = cacheData.Get(SessionManager.JSON_USER_ACCOUNTS);
            // Accounts are stored as an array of objects with key and value, the same form Save
            // writes.
            for (int i = 0; i < accountJson.GetLength(); ++i)
            {
                AddLoginAccount(accountJson.Get(i).Get("value").GetString(), accountJson.Get(i).Get("key").GetInt());
            }
            luckyAssistDays_ = cacheData.Get("luckyAssistDays").GetInt();

            // Low memory forces other players to stay hidden, whatever was saved. A device with
            // 512 MB gets true; a device with 4096 MB uses the saved flag.
            if (SystemInfo.systemMemorySize < memoryLimit)
            {
                InterludeManager.dontInitOtherPlayer = true;
            }
            else
            {
                InterludeManager.dontInitOtherPlayer = cacheData.Get("isHideInterludeOtherPlayer").GetBoolean();
            }
            
            InterludeManager.otherPlayerLimit = cacheData.Get("interludeOtherPlayerCount").GetInt();
        }
    }

    /// <summary>
    /// Resets session fields to their defaults. It keeps a language already chosen and does not
    /// touch the music, sound or server fields.
    /// </summary>
    protected void Setup()
    {
        lastAreaId_ = 0;
        loginId_ = string.Empty;
        loginName_ = string.Empty;
        isFirstLogin_ = false;
        accountType_ = 0;
        createTime_ = 0;
        noPromptedInitTime_ = 0;
        guildShopPreRefreshUnixTime_ = 0;
        arenaShopPreRefreshUnixTime_ = 0;
        shadowShopPreRefreshUnixTime_ = 0;
        equipUpgradeTipUnixTime_ = 0;
        if (languageSetting == SystemLanguage.Unknown)
        {
            languageSetting = PlatformMetaData.Instance.GetLanguage();
            isSimpleChinese = PlatformMetaData.Instance.isSimpleChinese;
        }
        
        macAddr_ = string.Empty;
        configVersion_ = 0;
        InterludeManager.dontInitOtherPlayer = false;
        data_ = new JsonValue();
        loginAccounts_.Clear();
        // This line decides the final value from memory size. For example, 2048 MB gives false and
        // 512 MB gives true.
        InterludeManager.dontInitOtherPlayer = SystemInfo.systemMemorySize < memoryLimit;
        InterludeManager.otherPlayerLimit = GlobalConfig.GetInstance().mainPageOtherPlayerDefaultCount;
    }

    // 保存 SessionManager 数据
    public void Save()
    {
        JsonValue jsonData = new JsonValue();
        jsonData.Add("languageSetting", (int)languageSetting);
        jsonData.Add("isSimpleChinese", isSimpleChinese);
        jsonData.Add("lastAreaId", lastAreaId_);
        jsonData.Add("loginId", loginId_);
        jsonData.Add("loginName", loginName_);
        jsonData.Add("macAddr", macAddr_);
        jsonData.Add("accountType", accountType_);
        jsonData.Add("createTime", createTime_);
        jsonData.Add("noPromptedInitTime", noPromptedInitTime_);
        jsonData.Add("guildShopPreRefreshUnixTime", guildShopPreRefreshUnixTime_);
        jsonData.Add("arenaShopPreRefreshUnixTime", arenaShopPreRefreshUnixTime_);
        jsonData.Add("shadowShopPreRefreshUnixTime", shadowShopPreRefreshUnixTime_);
        jsonData.Add("equipUpgradeTipUnixTime", equipUpgradeTipUnixTime_);
        jsonData.Add("isMusicOn", isMusicOn_);
        jsonData.Add("isSoundOn", isSoundOn_);
        jsonData.Add("data", data_);
        jsonData.Add("configVersion", configVersion_);
        jsonData.Add("luckyAssistDays", luckyAssistDays_);
        jsonData.Add("isHideInterludeOtherPlayer", InterludeManager.dontInitOtherPlayer);
        jsonData.Add("interludeOtherPlayerCount", InterludeManager.otherPlayerLimit);
        if (data_ != null && !data_.IsNull())
        {
            JsonValue battleSession = data_.Get("battle");
        }
        // Each account becomes an object with key and value, so InitData can rebuild the
        // dictionary through AddLoginAccount.
        JsonValue accountJsonData = JsonValue.Array();
        foreach(KeyValuePair<int, string> account in loginAccounts_)
        {
            JsonValue accountJson = JsonValue.Object();
            accountJson.Add("key", account.Key);
            accountJson.Add("value", account.Value);
            accountJsonData.Add(accountJson);
        }
        jsonData.Add(SessionManager.JSON_USER_ACCOUNTS, accountJsonData);
        BJUtility.WriteJsonToFile(jsonData, CONFIG_PATH);
    }

    public void SetLanguage(SystemLanguage language)
    {
        languageSetting = language;
    }

    public void SetIsSimpleChinese(bool isSimple)
    {
        this.isSimpleChinese = isSimple;
    }

    public SystemLanguage GetCurLanguage()
    {
        return languageSetting;
    }

    public bool GetIsSimpleChinese()
    {
        return isSimpleChinese;
    }

    /// <summary>
    /// Resets to defaults and at once overwrites the cache file, so a restart also starts clean.
    /// </summary>
    public void ClearSession()
    {
        Setup();    
        Save();
    }

    /// <summary>
    /// Drops every key in the data bag, not only battle, and saves.
    /// </summary>
    public void ClearBattleSession()
    {
        data_ = new JsonValue();    
        Save();
    }

    public static SessionManager GetInstance()
    {
        return instance_;
    }

    /// <summary>
    /// Returns true only when one of the two GamePlatform checks passes.
    /// </summary>
    public bool IsOpenSocial()
    {
        if (GamePlatform.GetInstance().IsBJThailand() || GamePlatform.GetInstance().IsIndonesia())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns null when lastAreaId_ is not in servers_, for example when it is 0 or SetServers has
    /// not run yet.
    /// </summary>
    public AreaServerInfo GetLastLoginServer() {
        AreaServerInfo server;
        servers_.TryGetValue(lastAreaId_,out server);
        return server;
    }

    /// <summary>
    /// Scans from the end of the list and returns the first server whose GetIsAudit is 0. For a
    /// list [A(0), B(1)], B is skipped and A is returned. The result is null when no server
    /// qualifies.
    /// </summary>
    public AreaServerInfo GetFirstServer() {
        if (linkedServers_.Count == 0) {
            return null;
        }
        for (int i = linkedServers_.Count - 1; i >= 0 ;i-- ) {
            if (linkedServers_[i].GetIsAudit() == 0) {
                return linkedServers_[i];
            }
        }
        return null;
    }

    public void ClearServers() {
        servers_.Clear();
        linkedServers_.Clear();
    }

    public bool HasServers() {
        return servers_.Count > 0;
    }

    public AreaServerInfo GetServer(int key) {
        AreaServerInfo server;
        servers_.TryGetValue(key,out server);
        return server;
    }

    /// <summary>
    /// A null payload leaves the old list in place. With a duplicate id, the list keeps both
    /// entries while the dictionary keeps the later one.
    /// </summary>
    public void SetServers(JsonValue jsonData) {
        if (jsonData.IsNull())
            return;
        ClearServers();
        for (int i = 0; i < jsonData.GetLength();++i ) {
            AreaServerInfo server = new AreaServerInfo();
            server.Init(jsonData.Get(i));
            linkedServers_.Add(server);
            servers_[server.GetID()] = server;
        }
    }

    /// <summary>
    /// Compares the payload's "tc" time with the stored one. It writes flag 1 when there is no file
    /// or at least one whole day has passed, and flag 0 on the same day only when setBoo is true.
    /// </summary>
    public void SetDayTime(JsonValue jsonData,bool setBoo = false)
    {
        if (jsonData.IsNull())
            return;
        JsonValue cacheData = BJUtility.ReadJsonFromFile(CONFIG_DAY_PATH);
        if(cacheData != null)
        {
            DateTime new_DayTime = BJUtility.ConvertToTimeSec(jsonData.Get("tc").ToString());
            DateTime old_DayTime = BJUtility.ConvertToTimeSec(cacheData.Get(CONFIG_DAY_PATH).ToString());
            TimeSpan ts_Time = new_DayTime.Subtract(old_DayTime);
            // TimeSpan.Days truncates, so 30 hours gives 1 and 23 hours gives 0. A time 30 hours
            // earlier gives -1 and matches neither branch, so nothing is written.
            long days_Time = ts_Time.Days;
            if (days_Time >= 1)
            {
                JsonValue jsonDatas = new JsonValue();
                jsonDatas.Add(CONFIG_DAY_PATH, jsonData.Get("tc"));
                jsonDatas.Add("Boo", 1);
                BJUtility.WriteJsonToFile(jsonDatas, CONFIG_DAY_PATH);
            }
            else if (days_Time == 0 && setBoo)
            {
                JsonValue jsonDatas = new JsonValue();
                jsonDatas.Add(CONFIG_DAY_PATH, jsonData.Get("tc"));
                jsonDatas.Add("Boo", 0);
                BJUtility.WriteJsonToFile(jsonDatas, CONFIG_DAY_PATH);
            }
        }
        else if (cacheData == null)
        {
            JsonValue jsonDatas = new JsonValue();
            jsonDatas.Add(CONFIG_DAY_PATH, jsonData.Get("tc"));
            jsonDatas.Add("Boo", 1);
            BJUtility.WriteJsonToFile(jsonDatas, CONFIG_DAY_PATH);
        }

    }

    /// <summary>
    /// Acts only when the file already exists. It stores 0 as the timestamp, with flag 1.
    /// </summary>
    public void SetDayTimeNull()
    {
        JsonValue cacheData = BJUtility.ReadJsonFromFile(CONFIG_DAY_PATH);
        if (cacheData != null)
        {
            JsonValue jsonDatas = new JsonValue();
            jsonDatas.Add(CONFIG_DAY_PATH, 0);
            jsonDatas.Add("Boo", 1);
            BJUtility.WriteJsonToFile(jsonDatas, CONFIG_DAY_PATH);
        }
    }

    public List<AreaServerInfo> GetServers()
    {
        return linkedServers_;
    }

    public void ClearRecentSecent()
    {
        recentLoginServers_.Clear();
        recentLoginServersList_.Clear();
    }

    /// <summary>
    /// Keeps only entries whose id is in servers_ with audit 0, so SetServers must run first;
    /// otherwise the list stays empty. A null payload keeps the old list.
    /// </summary>
    public void SetRecentLoginServers(JsonValue json)
    {
        if (JsonUtility.IsNull(json))
            return;
        ClearRecentSecent();
        for (int i = 0; i < json.GetLength();++i )
        {
            AreaServerInfo server = new AreaServerInfo();
            server.RecentInit(json.Get(i));
            AreaServerInfo linkedServer;
            if(servers_.TryGetValue(server.GetID(), out linkedServer) && linkedServer.GetIsAudit() == 0)
            {
                recentLoginServersList_.Add(server);
            }
        }
    }

    public List<AreaServerInfo> GetRecentLoginServer()
    {
        return recentLoginServersList_;
    }

    /// <summary>
    /// Switching to a server with another id clears and saves the battle bag. Setting null clears
    /// nothing, and the next non-null server after null does not clear either, because there is no
    /// current server to compare.
    /// </summary>
    public void SetCurrentServer(AreaServerInfo server)
    {
        if (server == null)
        {
            currentServer_ = server;
            return;
        }
        if(currentServer_ != null && currentServer_.GetID() != server.GetID())
        {
            ClearBattleSession();
        }
        Debug.Log("set the server name " + server.GetName());
        currentServer_ = server;
    }

    public string GetCurrentServerName()
    {
        if (currentServer_ == null)
        {
            return string.Empty;
        }
        
        return currentServer_.GetName();
    }

    public bool HasCurrentServer()
    {
        return !(null == currentServer_);
    }

    public AreaServerInfo GetCurrentServer()
    {
        return currentServer_;
    }

    public int GetCurrentServerId()
    {
        if (currentServer_ == null)
        {
            return 0;
        }
        return currentServer_.GetID();
    }

    public int GetCurrentOrder() {
        if (currentServer_ == null) {
            return 0;
        }
        return currentServer_.GetOrder();
    }

    public void SetNotice(string val)
    {
        notice_ = val;
    }

    /// <summary>
    /// The notice is stored raw and unescaped on each read.
    /// </summary>
    public string GetNotice()
    {
        return JsonUtility.UnEscapeJavascriptString(notice_);
    }

    public string GetLoginId()
    {
        return loginId_;
    }

    public string GetLoginName()
    {
        return loginName_;
    }

    public bool GetIsFirstLogin()
    {
        return isFirstLogin_;
    }

    public long GetCreateTime()
    {
        return createTime_;
    }

    public long GetNoPromptedInitTime()
    {
        return noPromptedInitTime_;
    }

    public long GetGuildShopPreRefreshUnixTime()
    {
        return guildShopPreRefreshUnixTime_;
    }

    public long GetArenaShopPreRefreshUnixTime()
    {
        return arenaShopPreRefreshUnixTime_;
    }

    public long GetshadowShopPreRefreshUnixTime()
    {
        return shadowShopPreRefreshUnixTime_;
    }

    public long GetEquipUpgradeTipUnixTime()
    {
        return equipUpgradeTipUnixTime_;
    }

    public bool GetIsMusicOn()
    {
        return isMusicOn_;
    }

    public bool GetIsSoundOn()
    {
        return isSoundOn_;
    }

    public int GetLuckyAssistDays()
    {
        return luckyAssistDays_;
    }

    public void SetLastAreaId(int val)
    {
        lastAreaId_ = val;
    }

    public int GetLastAreaId()
    {
        return lastAreaId_;
    }

    public bool HasLastAreaId()
    {
        // An area id of 0 or below counts as none.
        return 0 < lastAreaId_;
    }

    public void SetLoginId(string loginId)
    {
        loginId_ = loginId; 
    }

    public bool HasLoginId()
    {
        return !string.IsNullOrEmpty(loginId_);
    }

    public void SetLoginName(string loginName)
    {
        loginName_ = loginName;
    }

    public void SetIsFirstLogin(bool isFirstLogin)
    {
        isFirstLogin_ = isFirstLogin;
    }

    public void SetAccountType(int type)
    {
        accountType_ = type;
    }

    public int GetAccountType() {
        return accountType_;
    }

    public void SetCreateTime(long createTime)
    {
        createTime_ = createTime;
    }

    public void SetNoPromptedInitTime(long noPromptedInitTime)
    {
        noPromptedInitTime_ = noPromptedInitTime;
    }

    public void SetGuildShopPreRefreshUnixTime(long guildShopPreRefreshUnixTime)
    {
        guildShopPreRefreshUnixTime_ = guildShopPreRefreshUnixTime;
    }

    public void SetArenaShopPreRefreshUnixTime(long time)
    {
        arenaShopPreRefreshUnixTime_ = time;
    }

    public void SetshadowShopPreRefreshUnixTime(long time)
    {
        shadowShopPreRefreshUnixTime_ = time;
    }
    public void SetEquipUpgradeTipUnixTime(long time)
    {
        equipUpgradeTipUnixTime_ = time;
    }

    public void SetMusicOn(bool isMusicOn)
    {
        isMusicOn_ = isMusicOn;
    }

    public void SetSoundOn(bool isSoundOn)
    {
        isSoundOn_ = isSoundOn;
    }

    public void SetMacAddr(string val)
    {
        macAddr_ = val;
    }

    /// <summary>
    /// The current time is treated as seconds and cut to whole days. For example, 172800 gives 2.
    /// </summary>
    public void SetLuckyAssistDays()
    {
        TimeSpan ts = TimeSpan.FromSeconds(GameManager.GetInstance().GetCurrentTime());
        luckyAssistDays_ = ts.Days;
    }

    /// <summary>
    /// On the first read while the value is empty, it is filled from the application's unique id.
    /// Save then persists it.
    /// </summary>
    public string GetMacAddr()
    {
        if (string.IsNullOrEmpty(macAddr_))
        {
            macAddr_ = ApplicationManager.GetInstance().GetUniqueId();
        }
        return macAddr_;
    }

    public void SetShouldLoadServer(bool val)
    {
        isShouldLoadServer_ = val;
    }

    public bool IsShouldLoadServer()
    {
        return isShouldLoadServer_;
    }

    public bool IsForQA()
    {
        return isForQA_;
    }

    public void SetForQA(bool val)
    {
        isForQA_ = val;
    }

    /// <summary>
    /// Returns the larger of the app versionCode and the server value. For example, app 12 and
    /// server 15 give 15.
    /// </summary>
    public int GetServerConfigVersion()
    {
        if (PlatformMetaData.Instance.versionCode > serverVersionCode)
        {
            return PlatformMetaData.Instance.versionCode;
        }
        return serverVersionCode;
    }

    public void SetServerConfigVersion(int versionCode)
    {
        serverVersionCode = versionCode;
    }

    public int GetConfigVersion()
    {
        return configVersion_;
    }

    public void SetConfigVersion(int configVersion)
    {
        configVersion_ = configVersion;
    }

    /// <summary>
    /// Writes go into the data bag in memory only. Nothing reaches disk until Save runs.
    /// </summary>
    public void AddData(string key, int value)
    {
        data_.Add(key, value);
    }

    public void AddData(string key, long value)
    {
        data_.Add(key, value);
    }

    public void AddData(string key, string value)
    {
        data_.Add(key, value);
    }

    public void AddData(string key, JsonValue value)
    {
        data_.Add(key, value);
    }

    public string GetDataStr(string key)
    {
        return data_.Get(key).GetString();
    }

    public long GetDataLong(string key)
    {
        return data_.Get(key).GetLong();
    }

    public int GetDataInt(string key)
    {
        return data_.Get(key).GetInt();
    }

    public JsonValue GetDataJson(string key)
    {
        return data_.Get(key);
    }

    /// <summary>
    /// Called through the PLAYER_POS_SAVE event. Each call rewrites the whole cache file.
    /// </summary>
    public void SavePlayerPos(JsonValue posJson)
    {
        AddData("playerPos", posJson);
        Save();
    }

    /// <summary>
    /// Called through the SESSION_CHANGE event. It stores the payload under battle and saves at
    /// once.
    /// </summary>
    public void SaveBattleSession(JsonValue battleSession)
    {
        AddData("battle", battleSession);
        Save();
    }

    /// <summary>
    /// Replaces the accounts only when loginAccounts is present. The payload fields are accountType
    /// and account, not key and value as in the cache, and the result is not saved until Save runs.
    /// </summary>
    public void SetUserAccount(JsonValue jsonData)
    {
        if(!jsonData.Get("loginAccounts").IsNull())
        {
            loginAccounts_.Clear();
            JsonValue loginAccounts = jsonData.Get("loginAccounts");
            for (int i = 0; i < loginAccounts.GetLength(); ++i)
            {
                JsonValue json = loginAccounts.Get(i);
                loginAccounts_[json.Get("accountType").GetInt()] = json.Get("account").GetString();
            }
        }
    }

    /// <summary>
    /// Sends the login id and the last area id to the slb host and port without blocking or global
    /// handling. SetLoginId and SetLastAreaId should run first.
    /// </summary>
    public void SendCreateRoleToServer()
    {
        SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_BENJIE_CREATE_ROLE, SendCreateRoleToServerSuccess);
        cmd.SetIsBlock(false);
        cmd.SetDoGlobalHandle(false);
        cmd.SetHost(PlatformMetaData.Instance.slbHost);
        cmd.SetPort(PlatformMetaData.Instance.slbPort);
        cmd.UnAddGID();
        cmd.AddField("uid", GetLoginId());
        cmd.AddField("areaId", GetLastAreaId());
        SocketManager.GetInstance().Send(cmd);
    }

    /// <summary>
    /// The reply is only logged; no state changes.
    /// </summary>
    private void SendCreateRoleToServerSuccess(JsonValue jsonData)
    {
        BJDebug.Log("SendSuccessCreateRoleMsgToServerxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");
    }

    public int GetLoginAccountNumber()
    {
        return loginAccounts_.Count;
    }

    /// <summary>
    /// Returns false when no account is stored for the type. Otherwise string.Equals compares
    /// ordinally, so case must match.
    /// </summary>
    public bool HasLoginAccount(string account, int accountType)
    {
        string localAccount = GetLoginAccount(accountType);
        if(localAccount == null)
            return false;
        return localAccount.Equals(account);
    }

    /// <summary>
    /// When the type is missing, TryGetValue replaces the empty string with null, which
    /// HasLoginAccount relies on.
    /// </summary>
    public string GetLoginAccount(int accountType)
    {
        string account = string.Empty;
        loginAccounts_.TryGetValue(accountType, out account);
        return account;
    }

    public void AddLoginAccount(string account, int accountType)
    {
        loginAccounts_[accountType] = account;
    }
}
