/*
 * Holds eidolon and artifact data: static tables parsed from JSON config resources, the player's
 * owned eidolons and artifacts from server replies, and indexes derived from them (tip handlers,
 * unowned-eidolon stone list, artifact ownership counts and assist links). Start makes the
 * component the shared instance. Init, run as a coroutine, loads every table one frame at a time
 * and only then subscribes to fetch_player_info, embattle_change_event and RESPONSE_EVENT.
 * NetLoadInfo rebuilds owned-eidolon state from the login reply, and later replies patch it
 * through ChangeEidolonInfo, AddEidolonInfo and the artifact add and remove methods. Many getters
 * return null, 0 or an empty string for unknown keys, while GetEidolonLevelExpMapByKey indexes
 * directly and throws on a missing key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
//精灵管理器
public class EidolonManager : MonoBehaviour, IBaseManager{

    /// <summary>
    /// Rune step ids are grouped in blocks of this size; GetNextRuneStepId only advances inside one
    /// block, e.g. 205 to 206 but not 299 to 300.
    /// </summary>
    const int RUNE_NUM = 100;//每页携带几个符石
    /// <summary>
    /// Resource names handed to the config loaders called from Init; each table is parsed once into
    /// the dictionaries below.
    /// </summary>
    const string EIDOLON_CONFIG_PATH = "GameConfigEidolon";
    const string EIDOLON_LEVEL_EXP_CONFIG_PATH = "GameConfigEidolonLevelExp";
    const string EIDOLON_ADVANCESTAR_CONFIG_PATH = "GameConfigEidolonAdvanceStar";
    const string EIDOLON_RUNESTEP_CONFIG_PATH = "GameConfigEidolonRuneStep";
    const string EIDOLON_GIFTPROP_CONFIG_PATH = "GameConfigEidolonGiftProp";
    const string EIDOLON_FATE_CONFIG_PATH = "GameConfigEidolonFate";
    const string EIDOLON_FATE_LEVEL_CONFIG_PATH = "GameConfigEidolonFateLevel";
    const string HERO_FATE_LEVEL_CONFIG_PATH = "GameConfigHeroFateLevel";
	const string EIDOLON_LEVEL_CONFIG_PATH = "GameConfigEidolonLevel";
    const string RUNE_ITEM_COMPOSE_PATH = "GameConfigRuneCompose";

    const string ARTIFACT_CONFIG_PATH = "GameConfigArtifact";
    const string ARTIFACT_LEVEL_CONFIG_PATH = "GameConfigArtifactLevel";
    const string ARTIFACT_STAR_CONFIG_PATH = "GameConfigArtifactStar";
    const string ARTIFACT_STEP_CONFIG_PATH = "GameConfigArtifactStep"; 
    //EidolonID star level
    Dictionary<int, Dictionary<int, Dictionary<int, EidolonLevelConfig>>> mDicEidolonLevelConfigByIDAndStar;
    
    //EidolonID sel
    private Dictionary<int, EidolonConfig> eidolonMap_ = new Dictionary<int, EidolonConfig>();

    //qualityCode sel
    private Dictionary<int, EidolonLevelExpConfig[]> eidolonLevelExpMap_ = new Dictionary<int, EidolonLevelExpConfig[]>();

    //string EidolonId_star_step sel
    private Dictionary<string, EidolonAdvanceStarConfig> eidolonAdvanceStarMap_ = new Dictionary<string, EidolonAdvanceStarConfig>();

    //int step sel
    private Dictionary<int, EidolonRuneStepConfig> eidolonRuneStepMap_ = new Dictionary<int, EidolonRuneStepConfig>();

    //int level sel
    private Dictionary<int, Dictionary<int, EidolonGiftPropConfig>> eidolonGiftPropMap_ = new Dictionary<int, Dictionary<int, EidolonGiftPropConfig>>();
    /// <summary>
    /// Eidolon ids of the current attack team, set from the first six slots of teamInfo at login or
    /// from embattle_change_event; both CheckEmbattleTeamTips overloads iterate it, so it must be
    /// set before a tip check reaches them.
    /// </summary>
    protected int[] mRetEmbattles;

    /// <summary>
    /// Owned eidolons by eidolon id, rebuilt by NetLoadInfo and patched by ChangeEidolonInfo and
    /// AddEidolonInfo.
    /// </summary>
    private Dictionary<int, EidolonInfo> eidolonInfoMap_ = new Dictionary<int, EidolonInfo>();

    /// <summary>
    /// Rune compose rows by item id; rows whose item id is 0 are left out of this index.
    /// </summary>
    private Dictionary<int, RuneItemInfo> runeInfoMap_ = new Dictionary<int, RuneItemInfo>();

    /// <summary>
    /// The same rune rows keyed by rune id, including rows with item id 0.
    /// </summary>
    private Dictionary<int, RuneItemInfo> runeInfoMap_runeId = new Dictionary<int, RuneItemInfo>();

    private Dictionary<int, EidolonFateInfo> eidolonFateMap_ = new Dictionary<int, EidolonFateInfo>();

    /// <summary>
    /// Keyed by fate id and fate level joined with an underscore, e.g. fate 12 at level 3 gives
    /// "12_3".
    /// </summary>
    private Dictionary<string, EidolonFateLevelInfo> eidolonFateLevelMap_ = new Dictionary<string, EidolonFateLevelInfo>();

    /// <summary>
    /// Same key shape as eidolonFateLevelMap_, filled from the hero fate table.
    /// </summary>
    private Dictionary<string,HeroFateLevelInfo> heroFateLevelMap_ = new Dictionary<string, HeroFateLevelInfo>();

    private bool isCanEidolonBtnTip;

    /// <summary>
    /// Holds handlers only for owned eidolons whose IsTipOpen is true; SetTipHandler adds or drops
    /// entries and DoNetResponseImpl calls CheckTips on each.
    /// </summary>
    private Dictionary<int, EidolonInfoTipHandler> mEidolonTipHandlerMap = new Dictionary<int, EidolonInfoTipHandler>();

    /// <summary>
    /// Ids of eidolons not yet owned whose stone item is in the knapsack; rebuilt in place by
    /// EidolonStoneInit.
    /// </summary>
    private List<int> mEidolonStoneList = new List<int>();

    /// <summary>
    /// While true, fate hints from RESPONSE_EVENT are held by WaitConditionLotTip until
    /// SetIsWaitLotTip(false) is called.
    /// </summary>
    bool mIsWaitLotTip = false;

    private Dictionary <int,ArtifactConfig> allArtifactConfigs = new Dictionary<int, ArtifactConfig>();

    /// <summary>
    /// Artifact level rows grouped by level-up type, then level; GetArtifactLevel walks them in
    /// level order.
    /// </summary>
    private Dictionary<int,Dictionary<int,ArtifactLevelConfig>> allArtifactLevelConfigs = new Dictionary<int, Dictionary<int, ArtifactLevelConfig>>();

    /// <summary>
    /// Artifact star rows grouped by artifact id, then star.
    /// </summary>
    private Dictionary<int,Dictionary<int,ArtifactStarConfig>> allArtifactStarConfigs = new Dictionary<int, Dictionary<int, ArtifactStarConfig>>();

    /// <summary>
    /// Artifact step rows grouped by artifact id, then step; GetArtifactStep and GetArtifactMaxStep
    /// read them.
    /// </summary>
    private Dictionary<int,Dictionary<int,ArtifactStepConfig>> allArtifactStepConfigs = new Dictionary<int, Dictionary<int, ArtifactStepConfig>>();

    /// <summary>
    /// Owned artifact instances keyed by their uid string.
    /// </summary>
    private Dictionary<string,ArtifactInfo> allArtifactInfos = new Dictionary<string, ArtifactInfo>();

    /// <summary>
    /// Number of owned instances per artifact config id; isHasWeapon checks that the count is above
    /// zero.
    /// </summary>
    private Dictionary<int,int> hasArtifactIds = new Dictionary<int, int>();

    /// <summary>
    /// Eidolon id to the uid of the artifact assisting it; a detached entry is set to an empty
    /// string rather than removed.
    /// </summary>
    private Dictionary<int,string> eidlolonToArtifactId = new Dictionary<int, string>();
    /// <summary>
    /// Shared instance set in Start and returned by GetInstance.
    /// </summary>
    static EidolonManager instance_;
    /// <summary>
    /// Row count of the eidolon config, set by EidolonInit.
    /// </summary>
    public static int TOTAL_EIDOLON_NUM;
    /// <summary>
    /// Set true once NetLoadInfo has built the owned-eidolon data, just before the artifact list is
    /// loaded.
    /// </summary>
    public bool isNetLoadInfoEnd;
	
	/// <summary>
	/// If another instance was registered, its Clear runs first so its tables are emptied and its
	/// event listeners removed before this component takes its place.
	/// </summary>
	public void Start() {
		if (instance_ != null) {
			instance_.Clear ();
			BJDebug.Log("Constructor twice!!!");
		}
		
		instance_ = this;
	}

	public static EidolonManager GetInstance() {
		return instance_;        
	}

    // 对象初始化
    public IEnumerator Init() {
		//监听
        MonitorManager.GetInstance().Add(this);
		
		// Each loader is followed by yield return 1, which in a Unity coroutine waits one frame,
		// so parsing is spread over frames. Listeners are added only after the last table, so
		// NetLoadInfo, which reads eidolonMap_ through EidolonStoneInit, is not subscribed before
		// the config exists.
		EidolonInit ();

        yield return 1;
        EidolonLevelExpInit();
        yield return 1;

		EidolonAdvanceStarInit ();
        yield return 1;

		EidolonRuneStepMapInit();
        yield return 1;

		EidolonGiftPropMapInit ();
        yield return 1;

        EidolonFateInit();
        yield return 1;

        EidolonFateLevelInit();
        yield return 1;

        RuneItemInfoInt();
        yield return 1;

        // EidolonLevelInit creates the id-star-level dictionary from scratch; GetLevel_StarConfig
        // and the star growth methods need it to have run.
        EidolonLevelInit();
        yield return 1;

        HeroFateLevelInit();
        yield return 1;

        ArtifactInit();
        yield return 1;

        ArtifactLevelInit();
        yield return 1;

        ArtifactStarInit();
        yield return 1;

        ArtifactStepInit();
        yield return 1;

        //监听 网络返回登录信息
        EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);

        // This listener only stores the new team array; it does not rerun the tip check.
        EventNotificationCenter.GetInstance().AddListener<int[]>("embattle_change_event", DoNetResponseDate);

        // Server replies carrying changed eidolons or fates reach NotifyChangeEidolonLot through
        // this event.
        EventNotificationCenter.GetInstance().AddListener<int, JsonValue>("RESPONSE_EVENT", NotifyChangeEidolonLot);

    }
    
    /// <summary>
    /// Builds both rune indexes from the root array of the compose config; a later row with the
    /// same id overwrites an earlier one. Only runeInfoMap_ is emptied here; runeInfoMap_runeId is
    /// overwritten entry by entry.
    /// </summary>
    void RuneItemInfoInt() {
        runeInfoMap_.Clear();
        JsonValue jsonValue = BJUtility.LoadJsonConfig(RUNE_ITEM_COMPOSE_PATH).Get("root");
        for (int i = 0; i < jsonValue.GetLength(); ++i) {
            RuneItemInfo runeInfo = new RuneItemInfo(jsonValue.Get(i));
            runeInfoMap_runeId[runeInfo.GetRuneId()] = runeInfo;
            if (runeInfo.GetItemId() != 0) {
                runeInfoMap_[runeInfo.GetItemId()] = runeInfo;
            }
            
        }
    }

    /// <summary>
    /// Returns null for an item id without a rune row, which includes 0 since such rows are never
    /// indexed by item id.
    /// </summary>
    public RuneItemInfo GetRuneItemInfoByItemId(int itemId) {
        if (!runeInfoMap_.ContainsKey(itemId)) {
            return null;
        }
        return runeInfoMap_[itemId];
    }

    /// <summary>
    /// Reads the rune-id index; null when the id is absent.
    /// </summary>
    public RuneItemInfo GetRuneItemInfoByRuneId(int itemId) {
        if (!runeInfoMap_runeId.ContainsKey(itemId)) {
            return null;
        }
        return runeInfoMap_runeId[itemId];
    }

    /// <summary>
    /// Empties the eidolon, fate and artifact tables and the owned-eidolon data, and unsubscribes
    /// from MonitorManager and from the three events that Init subscribed to; Init has to run again
    /// before the manager serves data.
    /// </summary>
    public void Clear() {
        //取消监听
        MonitorManager.GetInstance().Remove(this);
        hasArtifactIds.Clear ();
        allArtifactConfigs.Clear ();
        allArtifactLevelConfigs.Clear ();
        allArtifactStarConfigs.Clear ();
        allArtifactStepConfigs.Clear ();
        allArtifactInfos.Clear ();
        eidlolonToArtifactId.Clear ();

        eidolonMap_.Clear();
        eidolonLevelExpMap_.Clear();
        eidolonGiftPropMap_.Clear();
        eidolonAdvanceStarMap_.Clear();
        eidolonRuneStepMap_.Clear();
        eidolonInfoMap_.Clear();
        mEidolonTipHandlerMap.Clear();
        eidolonFateMap_.Clear();
        eidolonFateLevelMap_.Clear();
        heroFateLevelMap_.Clear();
        EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
        EventNotificationCenter.GetInstance().RemoveListener<int[]>("embattle_change_event", DoNetResponseDate);
        EventNotificationCenter.GetInstance().RemoveListener<int,JsonValue>("RESPONSE_EVENT", NotifyChangeEidolonLot);
    }

    public void SetIsWaitLotTip(bool val){
        mIsWaitLotTip = val;
    }

    /// <summary>
    /// Handles every RESPONSE_EVENT, whatever its code. Each changeEidolons entry is parsed into a
    /// new EidolonInfo that replaces the stored one; a changeFates block is shown as a lot hint,
    /// either after one second or, while mIsWaitLotTip is set, once that flag clears.
    /// </summary>
    public void NotifyChangeEidolonLot(int code, JsonValue jsonData) {
        if(!jsonData.Get("changeEidolons").IsNull()){
            JsonValue jsonValue = jsonData.Get("changeEidolons");
            for (int i = 0; i < jsonValue.GetLength(); ++i) {
                EidolonInfo info = new EidolonInfo();
                info.Init(jsonValue.Get(i));
                GetInstance().ChangeEidolonInfo(info);
            }
        }
        if(!jsonData.Get("changeFates").IsNull()){
            if(mIsWaitLotTip){
                StartCoroutine(WaitConditionLotTip(jsonData.Get("changeFates")));
            } else {
                StartCoroutine(DelayInit(jsonData.Get("changeFates")));
            }
        }
    }

    /// <summary>
    /// Waits one second of scaled game time, then builds the hint widget and parents it under the
    /// shared panel root.
    /// </summary>
    IEnumerator DelayInit(JsonValue json) {
        yield return new WaitForSeconds(1f);
        GameObject hintTip = BasicWidgetFactory.GetInstance().CreateEidolonLotHintTip(json);
        FindObjBJUtility.SetObjParent(hintTip, FindObjBJUtility.panelParent);
    }
    /// <summary>
    /// Polls once per frame until mIsWaitLotTip is false, then shows the hint; while the flag stays
    /// true the hint is not created.
    /// </summary>
    IEnumerator WaitConditionLotTip(JsonValue json) {
        while(mIsWaitLotTip) {
            yield return 0;
        }
        GameObject hintTip = BasicWidgetFactory.GetInstance().CreateEidolonLotHintTip(json);
        FindObjBJUtility.SetObjParent(hintTip, FindObjBJUtility.panelParent);
    }

    /// <summary>
    /// Keeps the received array itself as the current team for later tip checks.
    /// </summary>
    private void DoNetResponseDate(int[] retEmbattles) {
        mRetEmbattles = retEmbattles;
    }
    /// <summary>
    /// Reruns the tip check and drops its result; used after level and tip-handler changes.
    /// </summary>
    private void DoNetResponse() {
        DoNetResponseImpl();
    }

    /// <summary>
    /// First refreshes every open tip handler. Then scans unowned eidolons in mEidolonStoneList and
    /// returns true at the first one whose knapsack stone count reaches its needed count and whose
    /// id is in the current team. Example: need 30, 30 held and the id in mRetEmbattles gives true
    /// and ends the scan.
    /// </summary>
    public bool DoNetResponseImpl() {
        bool bTip = false;
        foreach (EidolonInfoTipHandler handler in mEidolonTipHandlerMap.Values) {
            handler.CheckTips();
        }
        
        if (!bTip) {
            foreach (int eidolonId in GetEidolonStoneList()) {
                EidolonConfig eidolonConfig = GetInstance().GetEidolonConfig(eidolonId);
                int item = KnapsackManager.GetInstance().GetItemNum(eidolonConfig.GetStone());
                int needStone = eidolonConfig.GetNeedStone();
                if (item >= needStone) {
                    bTip = CheckEmbattleTeamTips(eidolonId);
                    if (bTip) {
                        break;
                    }
                }
            }
        }
        
        return bTip;
    }

    /// <summary>
    /// True only when the handler's eidolon is in the team and the handler itself reports a tip.
    /// </summary>
    private bool CheckEmbattleTeamTips(EidolonInfoTipHandler tipHandler) {
        foreach (int eidolonId in mRetEmbattles) {
            if (eidolonId == tipHandler.GetEidolonID() && tipHandler.IsTip()) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear search of mRetEmbattles; a foreach over a null array throws, so the team must have
    /// been set first.
    /// </summary>
    public bool CheckEmbattleTeamTips(int id) {
        foreach (int eidolonId in mRetEmbattles) {
            if (eidolonId == id) {
                return true;
            }
        }
        return false;
    }

    //精灵初始化
    public void EidolonInit() {
        // Parses the eidolon table into typed configs, calls Init on each and indexes them by id;
        // a null root leaves the map and TOTAL_EIDOLON_NUM unchanged.
        RootEntity<List<EidolonConfig>> dataList = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<EidolonConfig>>>(EIDOLON_CONFIG_PATH);
        List<EidolonConfig> eidolonList = dataList.root;
        if (eidolonList != null) {
            TOTAL_EIDOLON_NUM = eidolonList.Count;
            for (int i = 0, count = eidolonList.Count; i < count; ++i) {
                EidolonConfig config = eidolonList[i];
                config.Init();
                eidolonMap_[config.GetId()] = config;
            }
        }
    }

    public EidolonConfig GetEidolonConfig(int id) {
        if (eidolonMap_.ContainsKey(id)) {
            return eidolonMap_[id];
        }
        return null;
    }

    public Dictionary<int, EidolonConfig> GetEidolonMap() {
        return eidolonMap_;
    }

    /// <summary>
    /// Filters configs by nature and battle type, where 0 for either matches anything. battleType 5
    /// also adds configs of the attack and magic battle types, tested separately from the first
    /// check; order follows the map's enumeration.
    /// </summary>
    public List<EidolonConfig> GetEidolonArray(int nature, int battleType) {
        List<EidolonConfig> array = new List<EidolonConfig>();
        foreach (EidolonConfig config in eidolonMap_.Values) {
            if (config.GetNature() == nature || nature == 0) {
                if ((int)config.GetBattleType() == battleType || battleType == 0) {
                    array.Add(config);
                }

                if (battleType == 5) {
                    if (config.GetBattleType() == EidolonBattleType.eidolon_attack_type || config.GetBattleType() == EidolonBattleType.eidolon_magic_type) {
                        array.Add(config);
                    }
                }
            }
        }
        return array;
    }

    // http Callback
    public void NetLoadInfo(JsonValue userJson) {
        // Replaces all owned-eidolon state from the login reply: the info map and tip handlers are
        // rebuilt, handlers only for entries with IsTipOpen. The stone list is rebuilt after the
        // map so owned eidolons drop out of it, then eidolon_info_refresh is broadcast before the
        // team and artifacts are read.
        JsonValue jsonValue = userJson.Get("eidolonInfo");
		eidolonInfoMap_.Clear ();
        mEidolonTipHandlerMap.Clear();
        for (int i = 0; i < jsonValue.GetLength(); ++i) {
            EidolonInfo info = new EidolonInfo();
            info.Init(jsonValue.Get(i));
            eidolonInfoMap_[info.GetEidolonID()] = info;
            if (info.IsTipOpen()) {
                mEidolonTipHandlerMap[info.GetEidolonID()] = new EidolonInfoTipHandler(info);
            }
        }

        EidolonStoneInit();

        
        EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");

        if (userJson.Get("teamInfo") != null ) {
            GetRetEmbattles(userJson.Get("teamInfo"));
        }
        isNetLoadInfoEnd = true;
        // Artifacts are loaded last, after isNetLoadInfoEnd is already true.
        LoadArtifactInfo(userJson.Get("artifactInfo"));
    }
    
    /// <summary>
    /// Copies the first six ids of the first attack team into a new array, replacing mRetEmbattles.
    /// </summary>
    private void GetRetEmbattles(JsonValue json) {
        if (json.Get("attackTeams") != null) {
            JsonValue attackTeamsJson = json.Get("attackTeams");
            List<int> arym = new List<int>();
            for (int i = 0; i < 6; ++i) {
                arym.Add(attackTeamsJson.Get(0).Get(i).GetInt());
            }
            mRetEmbattles = arym.ToArray();
        }
    }

    public Dictionary<int, EidolonInfo> GetEidolonInfoMap() {
        return eidolonInfoMap_;
    }

    /// <summary>
    /// Replaces the stored info. Only a closed tip goes through SetTipHandler, which removes the
    /// handler, reruns the tip check and broadcasts eidolon_tip_change; for an open tip an existing
    /// handler is kept as it is.
    /// </summary>
    public void ChangeEidolonInfo(EidolonInfo info) {
        eidolonInfoMap_[info.GetEidolonID()] = info;
        if (!info.IsTipOpen()) {
            SetTipHandler(info);
        }
    }

    /// <summary>
    /// Picks one owned eidolon by building a string key for each and keeping the smallest. The key
    /// is max level minus level as three digits, then max star minus star, nature and id, so a
    /// higher level sorts first. Example: max level 100, level 95, max star 5, star 3, nature 1, id
    /// 10001 gives "005210001". Returns null when nothing is owned.
    /// </summary>
    public EidolonInfo GetFirstEidolonIdAfterSort() {
        string minKey = string.Empty;
        EidolonInfo selectedInfo = null;
        foreach (EidolonInfo info in eidolonInfoMap_.Values) {
            string sortKey = string.Empty;
            sortKey += string.Format("{0:000}", (GlobalConfig.GetInstance().GetEidolonMaxLevel() - info.GetLevel()));
            sortKey += (GlobalConfig.GetInstance().GetEidolonMaxStar() - info.GetStar());
            sortKey += GetEidolonConfig(info.GetEidolonID()).GetNature().ToString();
            sortKey += info.GetEidolonID();
            // An empty minKey marks the first candidate. After that, only a strictly smaller key
            // replaces the current pick, so ties keep the first one seen.
            if (minKey == string.Empty || string.Compare(sortKey, minKey) < 0) {
                minKey = sortKey;
                selectedInfo = info;
            }
        }
        return selectedInfo;
    }

    public EidolonInfoTipHandler GetTipHandler(int eidolonId) {
        if (mEidolonTipHandlerMap.ContainsKey(eidolonId)) {
            return mEidolonTipHandlerMap[eidolonId];
        }
        return null;
    }

    public EidolonInfo GetEidolonInfoMapByEidolonID(int eidolonID) {
        if (eidolonInfoMap_.ContainsKey(eidolonID)) {
            return eidolonInfoMap_[eidolonID];
        }
        return null;
    }

    /// <summary>
    /// Expects an owned id. An unchanged level returns early; otherwise the level is written into
    /// the stored info and tips are rechecked.
    /// </summary>
    public void SetEidolonLevel(int id, int level) {
        EidolonInfo eidolonInfo = GetInstance().GetEidolonInfoMapByEidolonID(id);
        int oldlevel = eidolonInfo.GetLevel();
        if (oldlevel == level) {
            return;
        }
        eidolonInfo.SetLevel(level);
        DoNetResponse();
    }

    /// <summary>
    /// A closed tip removes the handler; an open tip creates a fresh handler over info, replacing
    /// any earlier one. Both paths then rerun the tip check and broadcast eidolon_tip_change with
    /// the eidolon id.
    /// </summary>
    public void SetTipHandler(EidolonInfo info) {
        if (!info.IsTipOpen()) {
            if (mEidolonTipHandlerMap.ContainsKey(info.GetEidolonID())) {
                mEidolonTipHandlerMap.Remove(info.GetEidolonID());
            }          
        }
        else {
            EidolonInfoTipHandler handler = new EidolonInfoTipHandler(info);
            mEidolonTipHandlerMap[info.GetEidolonID()] = handler;
        }
        DoNetResponse();

        EventNotificationCenter.GetInstance().Broadcast("eidolon_tip_change", info.GetEidolonID());
    }

    /// <summary>
    /// Previous info of an eidolon replaced through AddEidolonInfo, returned by GetOldAdvInfo;
    /// adding a new eidolon does not set it.
    /// </summary>
    EidolonInfo mOldAdvInfo;
    public EidolonInfo GetOldAdvInfo() {
        return mOldAdvInfo;
    }
    /// <summary>
    /// For an owned id the old info goes to mOldAdvInfo and the new one is stored without any
    /// broadcast. For a new id the info is added first, then HeroManager gets equips for it,
    /// eidolon_map_update is broadcast, the stone list is rebuilt (dropping this now-owned id) and
    /// a tip handler is set.
    /// </summary>
    public void AddEidolonInfo(EidolonInfo info) {
        if (eidolonInfoMap_.ContainsKey(info.GetEidolonID())) {
            mOldAdvInfo = eidolonInfoMap_[info.GetEidolonID()];
            eidolonInfoMap_[info.GetEidolonID()] = info;
        }
        else {
            eidolonInfoMap_.Add(info.GetEidolonID(), info);
            HeroManager.GetInstance().AddNewEidolonEquips(info.GetEidolonID());
            EventNotificationCenter.GetInstance().Broadcast("eidolon_map_update");
            EidolonStoneInit();

            SetTipHandler(info);
        }
    }

    /// <summary>
    /// The id argument is not read; the eidolon id comes from newInfo.
    /// </summary>
    public void AddNewEidolonId(int id, EidolonInfo newInfo) {
        AddEidolonInfo(newInfo);
    }


    // 精灵等级表
    public void EidolonLevelInit() {
        //得到ID StarLevel Level对应EidolonLevelConfig的Map
        mDicEidolonLevelConfigByIDAndStar = new Dictionary<int, Dictionary<int, Dictionary<int, EidolonLevelConfig>>>();
        // Builds the three-level index role id, then star, then level; a row repeating the same
        // triple overwrites the earlier one. The dictionary stays null until this runs, and
        // GetLevel_StarConfig reads it directly.
        RootEntity<List<EidolonLevelConfig>> dataList = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<EidolonLevelConfig>>>(EIDOLON_LEVEL_CONFIG_PATH);
        List<EidolonLevelConfig> eidolonList = dataList.root;

        if (eidolonList != null) {
            for (int i = 0, count = eidolonList.Count; i < count; ++i) {
                EidolonLevelConfig config = eidolonList[i];
                int eidolonID = config.GetRoleID();
                int level = config.GetLevel();
                int star = config.GetStar();
                if (!mDicEidolonLevelConfigByIDAndStar.ContainsKey(eidolonID)) {
                    mDicEidolonLevelConfigByIDAndStar[eidolonID] = new Dictionary<int, Dictionary<int, EidolonLevelConfig>>();
                }
                if (!mDicEidolonLevelConfigByIDAndStar[eidolonID].ContainsKey(star)) {
                    mDicEidolonLevelConfigByIDAndStar[eidolonID][star] = new Dictionary<int, EidolonLevelConfig>();
                }
                mDicEidolonLevelConfigByIDAndStar[eidolonID][star][level] = config;
            }
        }
    }

    /// <summary>
    /// Returns the row with the highest level not above the given level for that id and star.
    /// Example: rows at levels 1, 20 and 40 with level 25 give the level-20 row. If no row
    /// qualifies, lastLevel stays 0 and looking up key 0 throws KeyNotFoundException unless a
    /// level-0 row exists.
    /// </summary>
    public EidolonLevelConfig GetLevel_StarConfig(int eidolonID, int level, int star) {
        if (!mDicEidolonLevelConfigByIDAndStar.ContainsKey(eidolonID)) {
            return null;
        }

        Dictionary<int, Dictionary<int, EidolonLevelConfig>> starConfigDic = mDicEidolonLevelConfigByIDAndStar[eidolonID];

        if (!starConfigDic.ContainsKey(star)) {
            return null;
        }

        Dictionary<int, EidolonLevelConfig> levelConfigDic = starConfigDic[star];
        int lastLevel = 0;
        foreach (KeyValuePair<int, EidolonLevelConfig> kv in levelConfigDic) {
            if (level >= kv.Value.GetLevel() && lastLevel <= kv.Value.GetLevel()) {
                lastLevel = kv.Value.GetLevel();
            }
        }

        return levelConfigDic[lastLevel];
    }

    /// <summary>
    /// ATK gained from star to star+1 at this level: each row's base plus its growth times the
    /// levels past the star+1 row's level, one outLevel for both. Example: level 25, upper row at
    /// level 20 with ATK 100 and growth 2.5, lower row ATK 80 and growth 2: 112 - 90 = 22. Returns
    /// 0 when there is no star+1 row.
    /// </summary>
    public int GetStarATKGrowth(int eidolonID, int level, int star) {
        EidolonLevelConfig up = GetLevel_StarConfig(eidolonID, level, star + 1);
        EidolonLevelConfig down = GetLevel_StarConfig(eidolonID, level, star);
        if(up==null)
            return 0;
        int outLevel = level-up.GetLevel();
        int delta = GrowthFormula(up.GetATK(),outLevel,up.GetATKGrowth()) - GrowthFormula(down.GetATK(),outLevel,down.GetATKGrowth());
        return delta;
    }

    /// <summary>
    /// Same scheme as GetStarATKGrowth applied to DEF and DEF growth.
    /// </summary>
    public int GetStarDEFGrowth(int eidolonID, int level, int star) {
        EidolonLevelConfig up = GetLevel_StarConfig(eidolonID, level, star + 1);
        EidolonLevelConfig down = GetLevel_StarConfig(eidolonID, level, star);
        if(up==null)
            return 0;
        int outLevel = level-up.GetLevel();
        int delta = GrowthFormula(up.GetDEF(),outLevel,up.GetDEFGrowth()) - GrowthFormula(down.GetDEF(),outLevel,down.GetDEFGrowth());
        return delta;
    }

    /// <summary>
    /// Same scheme as GetStarATKGrowth applied to magic DEF and its growth.
    /// </summary>
    public int GetStarMagDEFGrowth(int eidolonID, int level, int star) {
        EidolonLevelConfig up = GetLevel_StarConfig(eidolonID, level, star + 1);
        EidolonLevelConfig down = GetLevel_StarConfig(eidolonID, level, star);
        if(up==null)
            return 0;
        int outLevel = level-up.GetLevel();
        int delta = GrowthFormula(up.GetMagicDEF(),outLevel,up.GetMagicDEFGrowth()) - GrowthFormula(down.GetMagicDEF(),outLevel,down.GetMagicDEFGrowth());
        return delta;
    }

    /// <summary>
    /// Same scheme as GetStarATKGrowth applied to HP and HP growth.
    /// </summary>
    public int GetStarHPGrowth(int eidolonID, int level, int star) {
        EidolonLevelConfig up = GetLevel_StarConfig(eidolonID, level, star + 1);
        EidolonLevelConfig down = GetLevel_StarConfig(eidolonID, level, star);
        if(up==null)
            return 0;
        int outLevel = level-up.GetLevel();
        int delta = GrowthFormula(up.GetHP(),outLevel,up.GetHPGrowth()) - GrowthFormula(down.GetHP(),outLevel,down.GetHPGrowth());
        return delta;
    }

    /// <summary>
    /// Speed is the plain difference between the two rows' base Speed values, with no per-level
    /// growth term.
    /// </summary>
    public int GetStarSpeedGrowth(int eidolonID, int level, int star) {
        EidolonLevelConfig up = GetLevel_StarConfig(eidolonID, level, star + 1);
        EidolonLevelConfig down = GetLevel_StarConfig(eidolonID, level, star);
        if(up==null)
            return 0;
        int outLevel = level-up.GetLevel();
        int delta = up.GetSpeed() - down.GetSpeed();
        return delta;
    }

    /// <summary>
    /// Adds growth times extra levels to the base; the int cast truncates toward zero, e.g. 5 * 2.5
    /// = 12.5 adds 12.
    /// </summary>
    int GrowthFormula(int baseVal, int outLevel, float growthVal) {
        return baseVal + (int)(outLevel * growthVal);
    }
    //精灵等级表相关
    public void EidolonLevelExpInit() {
        // Builds one array per GetInitStar value, sized to the global max eidolon level and
        // indexed by level - 1, so a row with level 0 or above the max throws
        // IndexOutOfRangeException. GetEidolonLevelExpMapByKey passes the eidolon's quality as
        // this key.
        RootEntity<List<EidolonLevelExpConfig>> dataList = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<EidolonLevelExpConfig>>>(EIDOLON_LEVEL_EXP_CONFIG_PATH);
        List<EidolonLevelExpConfig> expList = dataList.root;
        if (expList != null) {
            EidolonLevelExpConfig[] array = new EidolonLevelExpConfig[GlobalConfig.GetInstance().GetEidolonMaxLevel()];
            for (int i = 0, count = expList.Count; i < count; ++i) {
                EidolonLevelExpConfig config = expList[i];
                if (!eidolonLevelExpMap_.ContainsKey(config.GetInitStar())) {
                    array = new EidolonLevelExpConfig[GlobalConfig.GetInstance().GetEidolonMaxLevel()];
                    //从0开始
                    array[config.GetLevel() - 1] = config;
                    eidolonLevelExpMap_[config.GetInitStar()] = array;
                }
                else {
                    eidolonLevelExpMap_[config.GetInitStar()][config.GetLevel() - 1] = config;
                }
            }
        }
    }

    public Dictionary<int, EidolonLevelExpConfig[]> GetEidolonLevelExpMap() {
        return eidolonLevelExpMap_;
    }

    /// <summary>
    /// Clamps level down to the max, so asking for max + 1 returns the max-level row. Level must be
    /// at least 1, and an unknown key throws KeyNotFoundException because the map is indexed
    /// directly; an unfilled slot returns null.
    /// </summary>
    public EidolonLevelExpConfig GetEidolonLevelExpMapByKey(int quality, int level) {
        if (level > GlobalConfig.GetInstance().GetEidolonMaxLevel()) {
            level = GlobalConfig.GetInstance().GetEidolonMaxLevel();
        }
        return eidolonLevelExpMap_[quality][level - 1];
    }

    //精灵赠予道具相关
    public void EidolonGiftPropMapInit() {
        // Indexes gift-prop rows by prop type, then level; a repeated pair keeps the last row.
        RootEntity<List<EidolonGiftPropConfig>> dataList = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<EidolonGiftPropConfig>>>(EIDOLON_GIFTPROP_CONFIG_PATH);
        List<EidolonGiftPropConfig> giftPropList = dataList.root;
        if (giftPropList != null) {
            for (int i = 0, count = giftPropList.Count; i < count; ++i) {
                EidolonGiftPropConfig config = giftPropList[i];
                config.Init();
                if (!eidolonGiftPropMap_.ContainsKey(config.GetPropType())) {
                    eidolonGiftPropMap_[config.GetPropType()] = new Dictionary<int, EidolonGiftPropConfig>();
                }
                eidolonGiftPropMap_[config.GetPropType()][config.GetLevel()] = config;
            }
        }
    }

    public EidolonGiftPropConfig GetEidolonGiftPropMapByKey(int type, int level) {
        if (eidolonGiftPropMap_.ContainsKey(type) && eidolonGiftPropMap_[type].ContainsKey(level)) {
            return eidolonGiftPropMap_[type][level];
        }
        return null;
    }

    //有经验值的计算经验值现有的百分比
    public float GetCurrentEidolonExpPercent(int eidolonId) {
        // Progress through the current level as 0 to 1 from cumulative exp thresholds. Example:
        // current threshold 1000, next 1500 and exp 1200 give 200 / 500 = 0.4. At max level the
        // clamped lookup returns the same row twice, the span is 0 and the result is 1; an unowned
        // id gives 0.
        float currentExpPercent = 0;
        EidolonInfo eidolonInfo = GetEidolonInfoMapByEidolonID(eidolonId);
        if (eidolonInfo == null) {
            return currentExpPercent;
        }
        int currentExp = eidolonInfo.GetExp();
        EidolonLevelExpConfig currentConfig = GetEidolonLevelExpMapByKey(eidolonInfo.GetQuality(), eidolonInfo.GetLevel());
        EidolonLevelExpConfig nextConfig = GetEidolonLevelExpMapByKey(eidolonInfo.GetQuality(), eidolonInfo.GetLevel() + 1);
        //越界点100
        if (nextConfig == null) {
            return 1;
        }
        int totalCurrentLevelExp = nextConfig.GetExp() - currentConfig.GetExp();
        if (totalCurrentLevelExp == 0) {
            return 1;
        }
        // A negative span, with the next threshold below the current one, leaves the result at 0.
        if (totalCurrentLevelExp >= 0) {
            currentExpPercent = ((currentExp - currentConfig.GetExp()) * 1.0f / totalCurrentLevelExp * 1.0f);
        }
        return currentExpPercent;
    }

    //精灵星级，阶级相关
    public void EidolonAdvanceStarInit() {
        // Indexes advance-star rows by the string from GetKeyFormat; a repeated key keeps the last
        // row.
        RootEntity<List<EidolonAdvanceStarConfig>> dataList = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<EidolonAdvanceStarConfig>>>(EIDOLON_ADVANCESTAR_CONFIG_PATH);
        List<EidolonAdvanceStarConfig> advanceStarList = dataList.root;
        if (advanceStarList != null) {
            for (int i = 0, count = advanceStarList.Count; i < count; ++i) {
                EidolonAdvanceStarConfig config = advanceStarList[i];
                config.Init();
                eidolonAdvanceStarMap_[config.GetKeyFormat()] = config;
            }
        }
    }

    public EidolonAdvanceStarConfig GetEidolonAdvanceStarConfig(string key) {
        if (!eidolonAdvanceStarMap_.ContainsKey(key)) {
            return null;
        }
        return eidolonAdvanceStarMap_[key];
    }

    /// <summary>
    /// Sums, over advance rows at the eidolon's star with a higher step and rows at step 0 of the
    /// next star, the cost entries whose item type is this eidolon's stone. Example: at star 2 step
    /// 1, matching rows costing 10, 15 and 20 of its stone give 45; costs in other items are
    /// skipped.
    /// </summary>
    public int GetEidolonAdvanceMustNeedStone(EidolonInfo _eidolonInfo) {
        int sum = 0;
        foreach (EidolonAdvanceStarConfig advanceStar in eidolonAdvanceStarMap_.Values) {
            //升到每个星级 0阶 可能需要其他类型符石
            if ((advanceStar.GetStar() == _eidolonInfo.GetStar() && advanceStar.GetStep() > _eidolonInfo.GetStep()) || (advanceStar.GetStar() == _eidolonInfo.GetStar() + 1 && advanceStar.GetStep() == 0)) {
                foreach (KnapsackItem item in advanceStar.GetCostInfo()) {
                    EidolonConfig eidolon  =GetInstance().GetEidolonConfig(_eidolonInfo.GetEidolonID());
                    if (item.GetItemType() == eidolon.GetStone()) {
                        sum += item.GetOffset();
                    }
                }
            }
        }
        return sum;
    }

    public Dictionary<string, EidolonAdvanceStarConfig> GetEidolonAdvanceStarMap() {
        return eidolonAdvanceStarMap_;
    }

    public void EidolonRuneStepMapInit() {
        // Indexes rune step rows by id; GetNextRuneStepId and CanAdvanceRune probe id + 1.
        RootEntity<List<EidolonRuneStepConfig>> dataList = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<EidolonRuneStepConfig>>>(EIDOLON_RUNESTEP_CONFIG_PATH);
        List<EidolonRuneStepConfig> runeStepList = dataList.root;
        if (runeStepList != null) {
            for (int i = 0, count = runeStepList.Count; i < count; ++i) {
                EidolonRuneStepConfig config = runeStepList[i];
                config.Init();
                eidolonRuneStepMap_[config.GetId()] = config;
            }
        }
    }

    /// <summary>
    /// Rebuilds the list of eidolons that are not owned but whose stone the knapsack holds. It
    /// reads eidolonMap_, eidolonInfoMap_ and the knapsack, so configs and owned data must be
    /// loaded first.
    /// </summary>
    public void EidolonStoneInit() {
        mEidolonStoneList.Clear();
        foreach (EidolonConfig config in eidolonMap_.Values) {
            bool hasStore = KnapsackManager.GetInstance().HasItem(config.GetStone());
            if (hasStore && !eidolonInfoMap_.ContainsKey(config.GetId())) {
                mEidolonStoneList.Add(config.GetId());
            }
        }
        // Shrinks the list's backing array to its element count.
        mEidolonStoneList.TrimExcess();
    }

    /// <summary>
    /// Returns the same list object that EidolonStoneInit clears and refills, so callers see later
    /// rebuilds.
    /// </summary>
    public List<int> GetEidolonStoneList() {
        return mEidolonStoneList;
    }

    public EidolonRuneStepConfig GetEidolonRuneStepMapByKey(int key) {
        if (eidolonRuneStepMap_.ContainsKey(key)) {
            return eidolonRuneStepMap_[key];
        }
        return null;
    }

    public Dictionary<int, EidolonRuneStepConfig> GetEidolonRuneStepMap() {
        return eidolonRuneStepMap_;
    }

    EidolonConfig curSelEidolonConfig;
    public EidolonConfig CurSelEidolonConfig {
        get {
            return curSelEidolonConfig;
        }
        set {
            curSelEidolonConfig = value;
        }
    }
    /// <summary>
    /// Returns curId + 1 only when that row exists and falls in the same block of RUNE_NUM ids;
    /// otherwise curId is returned unchanged. Example: 205 gives 206 when row 206 exists; 299 stays
    /// 299 because 299 / 100 = 2 and 300 / 100 = 3.
    /// </summary>
    public static int GetNextRuneStepId(int curId) {
        EidolonRuneStepConfig curConfig = GetInstance().GetEidolonRuneStepMapByKey(curId + 1);
        if (curConfig != null) {
            int nextId = curConfig.GetId();
            if (curId / RUNE_NUM == nextId / RUNE_NUM) {
                return nextId;
            }
        }
        BJDebug.LogCG("advance to max");
        return curId;
    }

    //能否往上进阶, 不然就直接做成透明
    public bool CanAdvanceRune(int curId) {
        // True when a row with id curId + 1 exists; unlike GetNextRuneStepId it does not check the
        // RUNE_NUM block.
        EidolonRuneStepConfig curConfig = GetInstance().GetEidolonRuneStepMapByKey(curId + 1);
        if (curConfig != null) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The result is true when the eidolon's level is at or above the hero's level.
    /// </summary>
    public bool IsLimitMaxLv(EidolonInfo info) {
        EidolonConfig config = GetEidolonConfig(info.GetEidolonID());
        EidolonLevelExpConfig levelExp = GetEidolonLevelExpMapByKey(1, info.GetLevel() + 1);
        
        int herolv = HeroManager.GetInstance().GetLevel();
        int curLv = info.GetLevel();
        int needExpExp = levelExp.GetExp();
        if (curLv >= herolv) {
            return true;
        }

        return false;
    }

    /// <param name="isCurExp">区分当前经验或者升级所需经验用</param>
    public int GetNeedEidolonExp(int eidolonId, bool isCurExp) {
        // Returns exp already gained in the current level when isCurExp is true, otherwise the exp
        // span of the level. Example: thresholds 1000 and 1500 with exp 1200 give 200 or 500. The
        // eidolon must be owned; an unfilled next slot makes both values the whole exp.
        EidolonInfo eidolonInfo = GetEidolonInfoMapByEidolonID(eidolonId);
        int exp = eidolonInfo.GetExp();
        EidolonLevelExpConfig currentConfig = GetEidolonLevelExpMapByKey(eidolonInfo.GetQuality(), eidolonInfo.GetLevel());
        EidolonLevelExpConfig nextConfig = GetEidolonLevelExpMapByKey(eidolonInfo.GetQuality(), eidolonInfo.GetLevel() + 1);
        int totalLevelExp = 0;
        int currentLevelExp = 0;
        //越界
        if (nextConfig == null) {
            //满级的时候经验不能在增加
            totalLevelExp = exp;
            currentLevelExp = exp;
        }
        else {
            totalLevelExp = nextConfig.GetExp() - currentConfig.GetExp();
            
            currentLevelExp = exp - currentConfig.GetExp();
        }

        int needeExp = 0;
        if (isCurExp) {
            needeExp = currentLevelExp;
        }
        else {
            needeExp = totalLevelExp;
        }
        return needeExp;
    }

    /// <summary>
    /// Builds "held/needed" text. Owned and not in handbook view: needed is the first cost of the
    /// info's next advance row; handbook view of an owned eidolon: the config's next advance row;
    /// otherwise the config's base stone need. Example: 30 held and a next cost of 50 gives
    /// "30/50"; no next row gives "30/Max".
    /// </summary>
    public string GetEidolonStoneFomat(int eidolonId_, bool isHandBook = false) {
        int key = GetStoneIdByEidolonId(eidolonId_);
        
        string stoneText = string.Empty;

        int need = 0;
        int has = KnapsackManager.GetInstance().GetItemNum(key);
        EidolonInfo eidolonInfo = GetEidolonInfoMapByEidolonID(eidolonId_);
        
        if (eidolonInfo != null && !isHandBook) {
            
            stoneText = has + "/" + StoneFormat(eidolonInfo.GetNextKeyFormat());
        }
        else if(GetEidolonConfig(eidolonId_) != null && eidolonInfo != null){
            EidolonConfig eidolonConfig = GetEidolonConfig(eidolonId_);
            stoneText = has + "/" + StoneFormat(eidolonConfig.GetNextKeyFormat());
        }
        else {
            need = GetEidolonConfig(eidolonId_).GetNeedStone();
            stoneText = has + "/" + need;
        }
        return stoneText;
    }

    public int GetEidolonHasStone(int eidolonId_) {
        int key = GetStoneIdByEidolonId(eidolonId_);

        return KnapsackManager.GetInstance().GetItemNum(key);
    }

    public int GetEidolonNeedStone(int eidolonId_) {
        int need = 0;

        need = GetEidolonConfig(eidolonId_).GetNeedStone();
        return need;
    }

    /// <summary>
    /// Amount of the first cost entry of the advance row for the key, or "Max" when no such row
    /// exists.
    /// </summary>
    private string StoneFormat(string nextKeyFormat) {
        EidolonAdvanceStarConfig advanceStarConfig = GetEidolonAdvanceStarConfig(nextKeyFormat);
        if (advanceStarConfig != null) {
            KnapsackItem knapsackItem = advanceStarConfig.GetCostInfo()[0];
            return knapsackItem.GetOffset().ToString();
        }
        return "Max";
    }

    //精灵符石Id与精灵Id之间的关系
    //eidolonId 后四位是具体id
    //stoneIid -= 10 
    public int GetStoneIdByEidolonId(int eidolonId) {
        // Keeps the last four digits and divides the rest by 10. Example: 120005 splits into 5 and
        // 120000, giving 12000 + 5 = 12005.
        int subId = eidolonId % 10000;
        return (eidolonId - subId) / 10 + subId;
    }

    public int GetEidolonIdByStone(int stoneId) {
        // Splits at the last three digits and multiplies the rest by 10. Example: 12005 splits
        // into 5 and 12000, giving 120000 + 5 = 120005.
        int subId = stoneId % 1000;
        int eidolonId = (stoneId - subId) * 10 + subId;
        return eidolonId;
    }

    /// <summary>
    /// Requires an owned eidolon. False when there is no next advance row, the level is under that
    /// row's limit, or the star already equals the global max; otherwise true when num reaches the
    /// first cost amount, e.g. num 50 against a cost of 50.
    /// </summary>
    public bool IsCanAdvance(int eidolonId, int num) {
        bool ret;
        EidolonInfo info = GetEidolonInfoMapByEidolonID(eidolonId);
        EidolonAdvanceStarConfig advanceStarConfig = GetEidolonAdvanceStarConfig(info.GetNextKeyFormat());
        if (advanceStarConfig == null) {
            return false;
        }
        if (info.GetLevel() < advanceStarConfig.GetLevelLimit()) {
            return false;
        }
        if (info.GetStar() == GlobalConfig.GetInstance().GetEidolonMaxStar()) {
            ret = false;
        }
        else {
            int need = advanceStarConfig.GetCostInfo()[0].GetOffset();
            ret = num >= need ? true : false;
        }
        return ret;
    }
    
    public int GetCanSelectNatureLevel() {
        // int.Parse throws FormatException when the stored global value is not an integer.
        return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("canSelectNatureLevel"));
    }
    /// <summary>
    /// Starts true; only SetCanAddExp changes it.
    /// </summary>
    bool isCanAddExp = true;
    public bool GetCanAddExp() {
        return isCanAddExp;
    }
    public void SetCanAddExp(bool val) {
        isCanAddExp = val;
    }


    //精灵羁绊界面  添加相应的配置表和相关的配置表属性
    public void EidolonFateInit() {
        // Indexes fate rows by fate id; a repeated id keeps the last row.
        RootEntity<List<EidolonFateInfo>> dataList = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<EidolonFateInfo>>>(EIDOLON_FATE_CONFIG_PATH);
        List<EidolonFateInfo> fateList = dataList.root;
        if (fateList != null) {
            for (int i = 0, count = fateList.Count; i < count; ++i) {
                EidolonFateInfo fateInfo = fateList[i];
                fateInfo.Init();
                eidolonFateMap_[fateInfo.GetFateId()] = fateInfo;
            }
        }
    }

    public EidolonFateInfo GetEidolonFateInfoById(int Id) {
        if (eidolonFateMap_.ContainsKey(Id)) {
            return eidolonFateMap_[Id];
        }
        return null;
    }

    /// <summary>
    /// Fates owned by eidolonId, in the map's enumeration order.
    /// </summary>
    public List<EidolonFateInfo> GetEidolonFateListByEidolonId(int eidolonId) {
        List<EidolonFateInfo> list = new List<EidolonFateInfo>();
        foreach (EidolonFateInfo fateInfo in eidolonFateMap_.Values) {
            if (fateInfo.GetEidolonID() == eidolonId) {
                list.Add(fateInfo);
                continue;
            }
        }
        return list;
    }

    /// <summary>
    /// Also includes fates that list eidolonId among their target ids, so a fate shows up from
    /// either side of the link.
    /// </summary>
    public List<EidolonFateInfo> GetEidolonFateListByEidolonIdForDoubleDir(int eidolonId) {
        List<EidolonFateInfo> list = new List<EidolonFateInfo>();
        foreach (EidolonFateInfo fateInfo in eidolonFateMap_.Values) {
            if (fateInfo.GetEidolonID() == eidolonId) {
                list.Add(fateInfo);
                continue;
            } else if (fateInfo.GetTEidolonIdArray().Contains(eidolonId)) {
                list.Add(fateInfo);
                continue;
            }
        }
        return list;
    }

    public void EidolonFateLevelInit() {
        RootEntity<List<EidolonFateLevelInfo>> dataList = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<EidolonFateLevelInfo>>>(EIDOLON_FATE_LEVEL_CONFIG_PATH);
        List<EidolonFateLevelInfo> fateList = dataList.root;
        if (fateList != null) {
            for (int i = 0, count = fateList.Count; i < count; ++i) {
                EidolonFateLevelInfo fateInfo = fateList[i];
                fateInfo.Init();
                // Callers must build lookup ids the same way, fate id and level joined by an
                // underscore.
                eidolonFateLevelMap_[fateInfo.GetFateId() + "_" + fateInfo.GetFateLevel()] = fateInfo;
            }
        }
    }

    public EidolonFateLevelInfo GetEidolonFateLevelInfoById(string Id) {
        if (eidolonFateLevelMap_.ContainsKey(Id)) {
            return eidolonFateLevelMap_[Id];
        }
        return null;
    }

    public void HeroFateLevelInit(){
        // Reads the hero fate table as raw JSON rather than typed entities, keyed the same way as
        // the eidolon fate levels.
        JsonValue jsonValue = BJUtility.LoadJsonConfig(HERO_FATE_LEVEL_CONFIG_PATH).Get("root");
        for (int i = 0; i < jsonValue.GetLength(); ++i) {
            HeroFateLevelInfo heroFatelevelInfo = new HeroFateLevelInfo();
            heroFatelevelInfo.Init(jsonValue.Get(i));
            heroFateLevelMap_[heroFatelevelInfo.GetFateId()+ "_" +heroFatelevelInfo.GetFateLevel()] = heroFatelevelInfo;
        
        }
    }

    public HeroFateLevelInfo GetHeroFateLevelInfoById(string Id){
        if(heroFateLevelMap_.ContainsKey(Id)){
            return heroFateLevelMap_[Id];
        }
        return null;
    }
    /// <summary>
    /// Returns a copy sorted by battle combat, highest first, using a bubble sort of array-length
    /// passes that swap neighbours when the right one is larger. The strict comparison keeps equal
    /// values in their original order. Example: 300, 500, 400 becomes 500, 400, 300.
    /// </summary>
    public EidolonInfo[] GetEidolonByBattleVal(Dictionary<int, EidolonInfo> infoMap) {
        EidolonInfo[] array = new EidolonInfo[infoMap.Count];
        infoMap.Values.CopyTo(array, 0);
        for (int j = 0; j < array.Length; j++) {
            for (int i = 0; i < array.Length - 1; i++) {
                if (array[i + 1].GetBattleCombat() > array[i].GetBattleCombat()) {
                    EidolonInfo arrayInfo = array[i + 1];
                    array[i + 1] = array[i];
                    array[i] = arrayInfo;
                }
            }
        }
        return array;
    }

    /// <summary>
    /// Formats the value of the first strengthen key: keys containing "Rate" go through
    /// BattleExtraProp.ConverseRate with 1000, other values are returned as their string.
    /// </summary>
    public string GetHeroBonusesByJsonValue(HeroFateLevelInfo info_) {
        string bonusesText_ = string.Empty;
        if (info_.GetStrengthenInfo().GetKeys()[0].Contains("Rate")) {
            bonusesText_ = BattleExtraProp.ConverseRate(info_.GetStrengthenInfo().Get(info_.GetStrengthenInfo().GetKeys()[0]).GetFloat(),1000);
        } else {
            bonusesText_ = info_.GetStrengthenInfo().Get(info_.GetStrengthenInfo().GetKeys()[0]).GetString();
        }
        return bonusesText_;
    }
    /// <summary>
    /// Same rule as GetHeroBonusesByJsonValue, using strengthenInfoFirstKey; non-rate values are
    /// turned into text with ToString.
    /// </summary>
    public string GetBonusesByJsonValue(EidolonFateLevelInfo info_) {
        string bonusesText_ = string.Empty;
        if (info_.strengthenInfoFirstKey().Contains("Rate")) {
           
            bonusesText_ = BattleExtraProp.ConverseRate(info_.GetStrengthenInfo()[info_.strengthenInfoFirstKey()],1000);
        } else {
            bonusesText_ = info_.GetStrengthenInfo()[info_.strengthenInfoFirstKey()].ToString();
        }
        return bonusesText_;
    }
    /// <summary>
    /// Linear scan of owned ids comparing each config's stone id with stoneId.
    /// </summary>
    public bool isOwnEidolonByStoneId(int stoneId){
        foreach (int id in eidolonInfoMap_.Keys) {
            if (GetEidolonConfig(id).GetStone() == stoneId) {
                return true;
            }
        }
        return false;
    }

    public void ArtifactInit() {
        // Indexes artifact configs by id after calling Init on each.
        RootEntity<List<ArtifactConfig>> dataList = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<ArtifactConfig>>>(ARTIFACT_CONFIG_PATH);
        List<ArtifactConfig> configList = dataList.root;
        if(configList != null) {
            for (int i = 0, count = configList.Count; i < count; ++i) {
                ArtifactConfig config = configList[i];
                config.Init();
                allArtifactConfigs[config.id] = config;
            }
        }
    }

    public void ArtifactLevelInit() {
        // Level rows are grouped by type, the value an artifact config gives as levelUpType, and
        // then by level.
        RootEntity<List<ArtifactLevelConfig>> dataList = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<ArtifactLevelConfig>>>(ARTIFACT_LEVEL_CONFIG_PATH);
        List<ArtifactLevelConfig> configList = dataList.root;
        if(configList != null) {
            for (int i = 0, count = configList.Count; i < count; ++i) {
                ArtifactLevelConfig config = configList[i];
                if (!allArtifactLevelConfigs.ContainsKey(config.type)) {
                    allArtifactLevelConfigs[config.type] = new Dictionary<int, ArtifactLevelConfig>();
                }
                allArtifactLevelConfigs[config.type][config.level] = config;
            }
        }
    }

    public void ArtifactStarInit() {
        // Star rows grouped by artifact id, then star; a repeated pair keeps the last row.
        RootEntity<List<ArtifactStarConfig>> dataList = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<ArtifactStarConfig>>>(ARTIFACT_STAR_CONFIG_PATH);
        List<ArtifactStarConfig> configList = dataList.root;
        if(configList != null) {
            for (int i = 0, count = configList.Count; i < count; ++i) {
                ArtifactStarConfig config = configList[i];
                config.Init();
                if (!allArtifactStarConfigs.ContainsKey(config.id)) {
                    allArtifactStarConfigs[config.id] = new Dictionary<int, ArtifactStarConfig>();
                }
                allArtifactStarConfigs[config.id][config.star] = config;
            }
        }
    }

    public void ArtifactStepInit() {
        // Step rows grouped by artifact id, then step; a repeated pair keeps the last row.
        RootEntity<List<ArtifactStepConfig>> dataList = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<ArtifactStepConfig>>>(ARTIFACT_STEP_CONFIG_PATH);
        List<ArtifactStepConfig> configList = dataList.root;
        if(configList != null) {
            for (int i = 0, count = configList.Count; i < count; ++i) {
                ArtifactStepConfig config = configList[i];
                config.Init();
                if (!allArtifactStepConfigs.ContainsKey(config.id)) {
                    allArtifactStepConfigs[config.id] = new Dictionary<int, ArtifactStepConfig>();
                }
                allArtifactStepConfigs[config.id][config.step] = config;
            }
        }
    }

    /// <summary>
    /// Replaces the artifact map with a fresh dictionary, then stores each entry by uid, maps its
    /// assisting eidolon when assistId is nonzero and increments the count for its config id.
    /// Example: two instances of config 7 give hasArtifactIds[7] = 2. The count and assist maps are
    /// added to here, not emptied.
    /// </summary>
    public void LoadArtifactInfo(JsonValue json) {
        allArtifactInfos = new Dictionary<string, ArtifactInfo>();
        for(int i = 0; i < json.GetLength(); ++i) {
            ArtifactInfo artiInfo = new ArtifactInfo();
            artiInfo.Init(json.Get(i));
            allArtifactInfos[artiInfo.uid] = artiInfo;
            if (artiInfo.assistId != 0) {
                eidlolonToArtifactId[artiInfo.assistId] = artiInfo.uid;
            }
            if (!hasArtifactIds.ContainsKey(artiInfo.id)) {
                hasArtifactIds.Add(artiInfo.id,0);
            } 
            hasArtifactIds[artiInfo.id]++;
        
        }
    }
    /// <summary>
    /// Adds or updates one artifact, taking its uid from the "id" field. A known uid is
    /// re-initialised in place; if its assistId changed, the old eidolon's entry is blanked when it
    /// pointed to this uid and the new eidolon, if any, is mapped. An unknown uid is added, mapped
    /// and counted as in LoadArtifactInfo.
    /// </summary>
    public void AddOrUpdataArtifactInfo(JsonValue json) {
        string artiUid = json.Get("id").GetString();
        if (allArtifactInfos.ContainsKey(artiUid)) {
            int oldAssistId = allArtifactInfos[artiUid].assistId;
            allArtifactInfos[artiUid].Init(json);
            bool hadAssist = oldAssistId != 0;
            bool hasAssist = allArtifactInfos[artiUid].assistId != 0;
            if (oldAssistId != allArtifactInfos[artiUid].assistId) {
                if (eidlolonToArtifactId.ContainsKey(oldAssistId) && eidlolonToArtifactId[oldAssistId] == artiUid) {
                    eidlolonToArtifactId[oldAssistId] = string.Empty;
                    if (hasAssist) {
                        eidlolonToArtifactId[allArtifactInfos[artiUid].assistId] = allArtifactInfos[artiUid].uid;
                    }
                }
                else if (hasAssist) {
                    eidlolonToArtifactId[allArtifactInfos[artiUid].assistId] = allArtifactInfos[artiUid].uid;
                }
            }
        }
        else {
            ArtifactInfo artiInfo = new ArtifactInfo();
            artiInfo.Init(json);
            allArtifactInfos[artiUid] = artiInfo;
            if (artiInfo.assistId != 0) {
                eidlolonToArtifactId[artiInfo.assistId] = artiInfo.uid;
            }

            if (!hasArtifactIds.ContainsKey(artiInfo.id)) {
                hasArtifactIds.Add(artiInfo.id,0);
            } 
            hasArtifactIds[artiInfo.id]++;
        }
    }

    /// <summary>
    /// When the config id has a count entry, the assist link is blanked and the count decremented;
    /// the uid is removed from the map either way.
    /// </summary>
    public void RemoveArtifactInfo(string uid) {
        if (allArtifactInfos.ContainsKey(uid)) {
            if (hasArtifactIds.ContainsKey(allArtifactInfos[uid].id)) {
                if (allArtifactInfos[uid].assistId != 0) {
                    eidlolonToArtifactId[allArtifactInfos[uid].assistId] = string.Empty;
                }
                hasArtifactIds[allArtifactInfos[uid].id]--;
            }
            allArtifactInfos.Remove(uid);    
        }
    }

    /// <summary>
    /// Returns a new list, so adding or removing items in it leaves the map unchanged.
    /// </summary>
    public List<ArtifactInfo> GetAllArtifactInfoList() {
        return new List<ArtifactInfo>(allArtifactInfos.Values);
    }

    /// <summary>
    /// Returns the live dictionary that the load, update and remove methods modify.
    /// </summary>
    public Dictionary<string,ArtifactInfo> GetAllArtifactInfoDic() {
        return allArtifactInfos;
    }

    public ArtifactInfo GetArtifactInfo(string uid) {
        if (allArtifactInfos.ContainsKey(uid)) {
            return allArtifactInfos[uid];    
        }
        return null;
    }

    public ArtifactConfig GetArtifactConfigById(int id) {
        if (allArtifactConfigs.ContainsKey(id)) {
            return allArtifactConfigs[id];
        }
        return null;
    }

    public Dictionary<int,ArtifactConfig> GetAllArtifactConfig() {
        return allArtifactConfigs;
    }

    public ArtifactLevelConfig GetArtifactLevelConfig(int type,int level) {
        if (allArtifactLevelConfigs.ContainsKey(type) && allArtifactLevelConfigs[type].ContainsKey(level)) {
            return allArtifactLevelConfigs[type][level];
        }
        return null;
    }

    public ArtifactStarConfig GetArtifactStarConfig(int id,int star) {
        
        if (allArtifactStarConfigs.ContainsKey(id) && allArtifactStarConfigs[id].ContainsKey(star)) {
            return allArtifactStarConfigs[id][star];
        }
        return null;
    }

    public ArtifactStepConfig GetArtifactStepConfig(int id,int step) {
        if (allArtifactStepConfigs.ContainsKey(id) && allArtifactStepConfigs[id].ContainsKey(step)) {
            return allArtifactStepConfigs[id][step];
        }
        return null;
    }

    /// <summary>
    /// True only while at least one owned instance of this config id remains counted.
    /// </summary>
    public bool isHasWeapon(int id) {
        if (hasArtifactIds.ContainsKey(id)) {
            return hasArtifactIds[id] > 0;
        }
        return false;
    }

    /// <summary>
    /// Empty string both for an eidolon never mapped and for one whose artifact was detached.
    /// </summary>
    public string GetAssistArtifactUid(int eidolonId) {
        if (eidlolonToArtifactId.ContainsKey(eidolonId)) {
            return eidlolonToArtifactId[eidolonId];
        }
        return string.Empty;
    }

    /// <summary>
    /// Walks the level rows of the artifact's levelUpType in ascending level order, keeping the
    /// last level whose needExp is at most exp and stopping at the first that exceeds it. Example:
    /// levels 1, 2 and 3 needing 0, 100 and 300 with exp 250 give 2. An unknown id or type gives 0.
    /// </summary>
    public int GetArtifactLevel(int id, int exp) {
        if (!allArtifactConfigs.ContainsKey(id)) {
            return 0;
        }
        int levelUpType = allArtifactConfigs[id].levelUpType;
        
        int curLevel = 0;
        if (allArtifactLevelConfigs.ContainsKey(levelUpType)) {
            List<int> keys = new List<int>(allArtifactLevelConfigs[levelUpType].Keys);
            keys.Sort();
            for (int i = 0; i < keys.Count; ++i) {
                if (allArtifactLevelConfigs[levelUpType][keys[i]].needExp <= exp) {
                    curLevel = keys[i];
                }
                else {
                    break;
                }
            }
            return curLevel;
        }
        return 0;
    }

    /// <summary>
    /// Same walk over the artifact's own step rows using stepExp; 0 when no step is reached or the
    /// id has no rows.
    /// </summary>
    public int GetArtifactStep(int id, int stepExp) {
        int curStep = 0;
        if (allArtifactStepConfigs.ContainsKey(id)) {
            List<int> keys = new List<int>(allArtifactStepConfigs[id].Keys);
            keys.Sort();
            for (int i = 0; i < keys.Count; ++i) {
                if (allArtifactStepConfigs[id][keys[i]].needExp <= stepExp) {
                    curStep = keys[i];
                }
                else {
                    break;
                }
            }
            return curStep;
        }
        return 0;
    }

    /// <summary>
    /// Returns the number of step rows, which matches the highest step only when steps are numbered
    /// from 1 upward without gaps.
    /// </summary>
    public int GetArtifactMaxStep(int id) {
        if (allArtifactStepConfigs.ContainsKey(id)) {
            return allArtifactStepConfigs[id].Count;

        }
        return 0;
    }
}
