/*
 * A singleton store for the player's hero that holds the static config tables and the live hero,
 * equipment and honor state. Init loads the tables in stages, yielding between them, and then
 * listens for the player-info event, whose payload NetLoadInfo turns into the hero, the bagged and
 * worn equipment, the honors and the share counts. Owned equipment is tracked in several maps at
 * once (bag, all pieces, the hero's worn pieces and per-role slots), and the put-on, take-off and
 * change methods keep these in step. Change callbacks let other code react to hero updates, and
 * Clear drops both the tables and the live state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
//英雄管理器
public class HeroManager : MonoBehaviour, IBaseManager {

	/// <summary>
	/// These are the config names passed to the JSON loader or the data manager; the JSON ones hold
	/// their rows under ROOT_KEY.
	/// </summary>
	const string HERO_CONFIG_PATH = "GameConfigHero";
	const string HERO_LEVEL_EXP_CONFIG_PATH = "GameConfigHeroLevelExp";
	const string HERO_ADVANCESTAR_CONFIG_PATH = "GameConfigHeroAdvanceStar";
	const string HERO_ADVANCE_GROWTH_CONFIG_PATH = "GameConfigHeroAdvanceGrowth";
	const string HERO_PROMOTE_START_CONFIG_PATH = "GameConfigHeroPromoteStart";
	const string HERO_EQUIPMENT_CONFIG_PATH = "GameConfigHeroEquipment";
	const string HERO_EQUIPMENT_STEP_CONFIG_PATH = "GameConfigHeroEquipmentStep";
	const string HERO_EQUIPMENT_UPGRADE_CONFIG_PATH = "GameConfigHeroEquipmentUpgrade";
	const string HERO_EQUIP_FUSION_CONFIG_PATH = "GameConfigHeroEquipFusion";
	const string EQUIPMENT_ENCHANT_CONFIG_PATH = "GameConfigEquipmentEnchant";
	const string EQUIP_UPGRADE_CONFIG_PATH = "GameConfigEquipUpgrade";
	const string HERO_SUIT_CONFIG_PATH = "GameConfigHeroSuit";
	const string HERO_SUIT_INFO_CONFIG_PATH = "GameConfigHeroSuitInfo";
	const string HERO_EQUIPMENT_ADVANCE_CONFIG_PATH = "GameConfigHeroEquipmentAdvance";
	const string HERO_EQUIPMENT_ENCHANT_CONFIG_PATH = "GameConfigHeroEquipmentEnchant";
	const string HERO_EQUIPMENT_PITHY_CONFIG_PATH = "GameConfigHeroEquipmentPithy";
	const string HERO_BAG_TYPE_MAPPING_CONFIG_PATH = "GameConfigHeroBagTypeMapping";
	const string HERO_HONOR_CONFIG_PATH = "GameConfigHeroHonor";
	const string PLAYER_UPGRADE_CONFIG_PATH = "GameConfigPlayerUpgrade";
	const string ROOT_KEY = "root";
	//每个角色的装备格子 1-4
	const int EQUIP_SLOT_NUM = 4;

	/// <summary>
	/// Hero configs by id; a later row with a repeated id overwrites the earlier one.
	/// </summary>
	private Dictionary<int, HeroConfig> heroMap_ = new Dictionary<int, HeroConfig>();
	//string heroId_level
	private Dictionary<string, HeroLevelExpConfig> heroLevelExpMap_ = new Dictionary<string, HeroLevelExpConfig>();
	//string heroId_star
	private Dictionary<string, List<HeroAdvanceStarConfig>> advanceStarMap_ = new Dictionary<string, List<HeroAdvanceStarConfig>>();
	/// <summary>
	/// Growth rows are grouped under a hero-and-star key and sorted by ascending level at load,
	/// which GetAdvConfigByLvRange relies on.
	/// </summary>
	private Dictionary<string, List<HeroAdvanceGrowthConfig>> advanceGrowthMap_ = new Dictionary<string, List<HeroAdvanceGrowthConfig>>();
	/// <summary>
	/// Promote start rows are kept in file order, and lookups by id scan the list.
	/// </summary>
	private List<HeroPromoteStartConfig> promoteStartList_ = new List<HeroPromoteStartConfig>();
	/// <summary>
	/// Equipment configs keyed by equipment type; the suit, debris and best-piece searches all walk
	/// its values.
	/// </summary>
	private Dictionary<int, HeroEquipmentConfig> equipmentMap_ = new Dictionary<int, HeroEquipmentConfig>();
	/// <summary>
	/// Step configs by equipment key, then by step; a repeated pair keeps the last row.
	/// </summary>
	private Dictionary<int, Dictionary<int, HeroEquipmentStepConfig>> equipmentStepMap_ = new Dictionary<int, Dictionary<int, HeroEquipmentStepConfig>>();
	/// <summary>
	/// Upgrade configs by numeric equipment key, then by level; the key string is parsed to int at
	/// load.
	/// </summary>
	private Dictionary<int, Dictionary<int, HeroEquipmentUpgradeConfig>> equipSetMap_ = new Dictionary<int, Dictionary<int, HeroEquipmentUpgradeConfig>>();
	/// <summary>
	/// Fusion configs by equipment type, then by star.
	/// </summary>
	private Dictionary<int, Dictionary<int, HeroEquipFusionConfig>> fusionMap_ = new Dictionary<int, Dictionary<int, HeroEquipFusionConfig>>();
	/// <summary>
	/// Enchant rows per category, sorted by ascending level after loading.
	/// </summary>
	private Dictionary<int, List<EquipmentEnchantConfig>> equipEnchantMap_ = new Dictionary<int, List<EquipmentEnchantConfig>>();
	private Dictionary<int, EquipUpgradeConfig> equipUpgradeMap_ = new Dictionary<int, EquipUpgradeConfig>();
	private Dictionary<int, HeroSuitConfig> heroSuitMap_ = new Dictionary<int, HeroSuitConfig>();
	private Dictionary<int, HeroSuitInfoConfig> heroSuitInfoMap_ = new Dictionary<int, HeroSuitInfoConfig>();
	/// <summary>
	/// The same suit info rows as heroSuitInfoMap_, keyed by their suit info key string instead of
	/// their id.
	/// </summary>
	private Dictionary<string, HeroSuitInfoConfig> heroSuitInfoKeyMap_ = new Dictionary<string, HeroSuitInfoConfig>();
	private Dictionary<int, HeroEquipmentAdvanceConfig> equipmentAdvanceMap_ = new Dictionary<int, HeroEquipmentAdvanceConfig>();
	private Dictionary<int, HeroEquipmentEnchantConfig> equipmentEnchantMap_ = new Dictionary<int, HeroEquipmentEnchantConfig>();
	private Dictionary<int, HeroEquipmentPithyConfig> equipmentPithyMap_ = new Dictionary<int, HeroEquipmentPithyConfig>();
	private Dictionary<int, HeroBagTypeMappingConfig> heroBagTypeMappingMap_ = new Dictionary<int, HeroBagTypeMappingConfig>();
	private Dictionary<int, HeroHonorConfig> honorMap_ = new Dictionary<int, HeroHonorConfig>();
	/// <summary>
	/// This map and the next are both keyed by player level and are filled from the same rows of
	/// the player upgrade config.
	/// </summary>
	private Dictionary<int, int> upgradeAddPp_ = new Dictionary<int, int>();
	private Dictionary<int, int> upgradeAddMaxPp_ = new Dictionary<int, int>();
	/// <summary>
	/// The largest star in the advance-star config, reset to 0 on each load; it caps GetNextKey and
	/// decides the max-star flag passed to onHeroInfoChangeDelEffect.
	/// </summary>
	private int heroMaxStar_;

	/// <summary>
	/// The current hero snapshot, null before NetLoadInfo and after ClearNetInfo; several methods
	/// here read it without a null check and need it set.
	/// </summary>
	private HeroInfo heroInfo_;
	/// <summary>
	/// The hero info that heroInfo_ replaced in the last HeroInfoPropChange or level-up.
	/// </summary>
	private HeroInfo oldHeroInfo_;
	public HeroInfo mOldAdvInfo;
	//背包里的装备
	private Dictionary<string, HeroEquipmentInfo> heroEquipmentData_ = new Dictionary<string, HeroEquipmentInfo>();
	//所有装备
	private Dictionary<string, HeroEquipmentInfo> totalEquipInfo_ = new Dictionary<string, HeroEquipmentInfo>();
	//英雄身上的装备
	private Dictionary<string, HeroEquipmentInfo> suitMap_ = new Dictionary<string, HeroEquipmentInfo>();
	//roleId category
	private Dictionary<int, Dictionary<int, HeroEquipmentInfo>> roleEquipMap_ = new Dictionary<int, Dictionary<int, HeroEquipmentInfo>>();
	/// <summary>
	/// No method here adds to this map; it is only returned, pruned and cleared.
	/// </summary>
	private Dictionary<string, HeroEquipmentInfo> tempEquipmentMap_ = new Dictionary<string, HeroEquipmentInfo>();
	private List<int> openHonorIds_ = new List<int>();
	/// <summary>
	/// Advance-star progress from the snapshot; it stays null when the snapshot's field is null.
	/// </summary>
	private HeroAdvanceStarInfo advanceStarInfo_;
	private int mUseHonorId;
	private int appShareCount_;
	private int appShareRecvRewardCount_;
	/// <summary>
	/// Set when a level rises, in AddHeroExp or HeroInfoPropChange; only ResetUpgradeLevel or
	/// ClearNetInfo clear it.
	/// </summary>
	private bool isUpgradeLevel_;
	private bool isDelayUpgrade_;
	private bool isStarBattleResult_;
	private bool isStarAdvance_;
	private string advanceFailToken_ = string.Empty;

	/// <summary>
	/// Raised after a snapshot load and after every HeroInfoPropChange.
	/// </summary>
	public Action onHeroInfoChangeDel;
	/// <summary>
	/// Receives true when the new star has reached the max star from the config.
	/// </summary>
	public Action<bool> onHeroInfoChangeDelEffect;
	/// <summary>
	/// Raised only when the replaced hero info had a different star.
	/// </summary>
	public Action upStarStateChange;

	static HeroManager instance_;

	/// <summary>
	/// A second instance clears the first one's tables, live state and event listener before it
	/// takes over the static slot.
	/// </summary>
	public void Start() {
		if (instance_ != null) {
			instance_.Clear ();
			BJDebug.Log("Constructor twice!!!");
		}
		instance_ = this;
	}

	/// <summary>
	/// Null until some instance's Start has run.
	/// </summary>
	public static HeroManager GetInstance() {
		return instance_;
	}

	public int MUseHonorId {
		get { return mUseHonorId; }
		set { mUseHonorId = value; }
	}

	/// <summary>
	/// Runs as a coroutine, and each yield hands control back between load stages. The player-info
	/// listener is added only after the last stage, so no snapshot arrives through the event before
	/// every table is loaded.
	/// </summary>
	public IEnumerator Init() {
		MonitorManager.GetInstance().Add(this);
		HeroConfigInit();
		yield return 1;
		HeroLevelExpInit();
		yield return 1;
		HeroAdvanceStarInit();
		yield return 1;
		EquipmentInit();
		yield return 1;
		SuitInit();
		yield return 1;
		MasterInit();
		yield return 1;
		OtherInit();
		yield return 1;
		EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
	}

	/// <summary>
	/// This also removes the monitor registration and the player-info listener, so Init must run
	/// again before snapshots are handled here.
	/// </summary>
	public void Clear() {
		MonitorManager.GetInstance().Remove(this);
		heroMap_.Clear();
		heroLevelExpMap_.Clear();
		advanceStarMap_.Clear();
		advanceGrowthMap_.Clear();
		promoteStartList_.Clear();
		equipmentMap_.Clear();
		equipmentStepMap_.Clear();
		equipSetMap_.Clear();
		fusionMap_.Clear();
		equipEnchantMap_.Clear();
		equipUpgradeMap_.Clear();
		heroSuitMap_.Clear();
		heroSuitInfoMap_.Clear();
		heroSuitInfoKeyMap_.Clear();
		equipmentAdvanceMap_.Clear();
		equipmentEnchantMap_.Clear();
		equipmentPithyMap_.Clear();
		heroBagTypeMappingMap_.Clear();
		honorMap_.Clear();
		upgradeAddPp_.Clear();
		upgradeAddMaxPp_.Clear();
		ClearNetInfo();
		EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
	}

	/// <summary>
	/// Loads a JSON config and returns its root array, which each loader below walks by index.
	/// </summary>
	static JsonValue LoadRoot(string path) {
		return BJUtility.LoadJsonConfig(path).Get(ROOT_KEY);
	}

	void HeroConfigInit() {
		JsonValue json = LoadRoot(HERO_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			HeroConfig config = new HeroConfig(json.Get(i));
			heroMap_[config.GetId()] = config;
		}
	}

	void HeroLevelExpInit() {
		JsonValue json = LoadRoot(HERO_LEVEL_EXP_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			HeroLevelExpConfig config = new HeroLevelExpConfig();
			config.Init(json.Get(i));
			// The key comes from the config's own format, and GetLevelKey must build the same
			// heroId_level string for lookups to match.
			heroLevelExpMap_[config.GetKeyFormat()] = config;
		}
	}

	void HeroAdvanceStarInit() {
		// Reset so that a reload computes the max again instead of keeping the old value.
		heroMaxStar_ = 0;
		// This table is read as typed rows, and Init is called on each row before its key and star
		// are read; a missing file or root leaves the map empty.
		RootEntity<List<HeroAdvanceStarConfig>> dataList = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<HeroAdvanceStarConfig>>>(HERO_ADVANCESTAR_CONFIG_PATH);
		if (dataList != null && dataList.root != null) {
			foreach (HeroAdvanceStarConfig config in dataList.root) {
				config.Init();
				string key = config.GetKey();
				if (!advanceStarMap_.ContainsKey(key)) {
					advanceStarMap_[key] = new List<HeroAdvanceStarConfig>();
				}
				advanceStarMap_[key].Add(config);
				heroMaxStar_ = Math.Max(heroMaxStar_, config.GetStar());
			}
		}
		// Sorting by step puts the lowest step at index 0, which is the fallback row in
		// GetAdvanceStarConfigByKey.
		foreach (List<HeroAdvanceStarConfig> list in advanceStarMap_.Values) {
			list.Sort((a, b) => a.GetStep().CompareTo(b.GetStep()));
		}
		JsonValue json = LoadRoot(HERO_ADVANCE_GROWTH_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			HeroAdvanceGrowthConfig config = new HeroAdvanceGrowthConfig(json.Get(i));
			string key = HeroAdvanceGrowthConfig.GetAdvGrowthKey(config.GetHeroId(), config.GetStar());
			if (!advanceGrowthMap_.ContainsKey(key)) {
				advanceGrowthMap_[key] = new List<HeroAdvanceGrowthConfig>();
			}
			advanceGrowthMap_[key].Add(config);
		}
		foreach (List<HeroAdvanceGrowthConfig> list in advanceGrowthMap_.Values) {
			list.Sort((a, b) => a.GetLevel().CompareTo(b.GetLevel()));
		}
		json = LoadRoot(HERO_PROMOTE_START_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			promoteStartList_.Add(new HeroPromoteStartConfig(json.Get(i)));
		}
	}

	void EquipmentInit() {
		JsonValue json = LoadRoot(HERO_EQUIPMENT_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			HeroEquipmentConfig config = new HeroEquipmentConfig(json.Get(i));
			equipmentMap_[config.GetEquipmentType()] = config;
		}
		// Step rows are typed objects like the advance-star table; when a key and a step repeat,
		// the last row wins.
		RootEntity<List<HeroEquipmentStepConfig>> steps = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<HeroEquipmentStepConfig>>>(HERO_EQUIPMENT_STEP_CONFIG_PATH);
		if (steps != null && steps.root != null) {
			foreach (HeroEquipmentStepConfig config in steps.root) {
				config.Init();
				if (!equipmentStepMap_.ContainsKey(config.GetKey())) {
					equipmentStepMap_[config.GetKey()] = new Dictionary<int, HeroEquipmentStepConfig>();
				}
				equipmentStepMap_[config.GetKey()][config.GetStep()] = config;
			}
		}
		json = LoadRoot(HERO_EQUIPMENT_UPGRADE_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			HeroEquipmentUpgradeConfig config = new HeroEquipmentUpgradeConfig(json.Get(i));
			// The upgrade key is a string in the config but an int key here; a non-numeric key
			// makes int.Parse throw and stops the load.
			int id = int.Parse(config.GetKey());
			if (!equipSetMap_.ContainsKey(id)) {
				equipSetMap_[id] = new Dictionary<int, HeroEquipmentUpgradeConfig>();
			}
			equipSetMap_[id][config.GetLevel()] = config;
		}
		json = LoadRoot(HERO_EQUIP_FUSION_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			HeroEquipFusionConfig config = new HeroEquipFusionConfig(json.Get(i));
			if (!fusionMap_.ContainsKey(config.GetEquipmentType())) {
				fusionMap_[config.GetEquipmentType()] = new Dictionary<int, HeroEquipFusionConfig>();
			}
			fusionMap_[config.GetEquipmentType()][config.GetStar()] = config;
		}
		json = LoadRoot(EQUIPMENT_ENCHANT_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			EquipmentEnchantConfig config = new EquipmentEnchantConfig(json.Get(i));
			if (!equipEnchantMap_.ContainsKey(config.GetCategory())) {
				equipEnchantMap_[config.GetCategory()] = new List<EquipmentEnchantConfig>();
			}
			equipEnchantMap_[config.GetCategory()].Add(config);
		}
		// Ascending level order makes GetEquipEnchantConfigs return rows starting from the lowest
		// level.
		foreach (List<EquipmentEnchantConfig> list in equipEnchantMap_.Values) {
			list.Sort((a, b) => a.GetLv().CompareTo(b.GetLv()));
		}
		json = LoadRoot(EQUIP_UPGRADE_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			EquipUpgradeConfig config = new EquipUpgradeConfig(json.Get(i));
			// One upgrade row per suit id; a repeated id keeps the last row.
			equipUpgradeMap_[config.GetSuitId()] = config;
		}
	}

	void SuitInit() {
		JsonValue json = LoadRoot(HERO_SUIT_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			HeroSuitConfig config = new HeroSuitConfig(json.Get(i));
			heroSuitMap_[config.GetId()] = config;
		}
		json = LoadRoot(HERO_SUIT_INFO_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			HeroSuitInfoConfig config = new HeroSuitInfoConfig(json.Get(i));
			heroSuitInfoMap_[config.GetId()] = config;
			// Each row goes into both suit info maps, so it can be found by id or by key.
			heroSuitInfoKeyMap_[config.GetSuitInfoKey()] = config;
		}
	}

	void MasterInit() {
		JsonValue json = LoadRoot(HERO_EQUIPMENT_ADVANCE_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			HeroEquipmentAdvanceConfig config = new HeroEquipmentAdvanceConfig(json.Get(i));
			// The master tables are keyed by master level, and the GetHero*Level methods walk them
			// from level 1 upward until a level is missing.
			equipmentAdvanceMap_[config.GetLevel()] = config;
		}
		json = LoadRoot(HERO_EQUIPMENT_ENCHANT_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			HeroEquipmentEnchantConfig config = new HeroEquipmentEnchantConfig(json.Get(i));
			equipmentEnchantMap_[config.GetLevel()] = config;
		}
		json = LoadRoot(HERO_EQUIPMENT_PITHY_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			HeroEquipmentPithyConfig config = new HeroEquipmentPithyConfig(json.Get(i));
			equipmentPithyMap_[config.GetLevel()] = config;
		}
	}

	void OtherInit() {
		JsonValue json = LoadRoot(HERO_BAG_TYPE_MAPPING_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			HeroBagTypeMappingConfig config = new HeroBagTypeMappingConfig(json.Get(i));
			// Bag type rows are keyed by the item type that GetRealHeroEquipmentId maps from.
			heroBagTypeMappingMap_[config.GetType()] = config;
		}
		json = LoadRoot(HERO_HONOR_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			HeroHonorConfig config = new HeroHonorConfig(json.Get(i));
			honorMap_[config.GetId()] = config;
		}
		json = LoadRoot(PLAYER_UPGRADE_CONFIG_PATH);
		for (int i = 0; i < json.GetLength(); ++i) {
			// Each player upgrade row fills both pp maps for its level; a repeated level keeps the
			// last row's values.
			int level = json.Get(i).Get("level").GetInt();
			upgradeAddPp_[level] = json.Get(i).Get("addPp").GetInt();
			upgradeAddMaxPp_[level] = json.Get(i).Get("addMaxPp").GetInt();
		}
	}

	/// <summary>
	/// Fills the hero, its worn and bagged equipment and the honor state from the player snapshot.
	/// </summary>
	public void NetLoadInfo(JsonValue json) {
		// Clearing first makes the snapshot replace the previous state instead of merging into it.
		ClearNetInfo();
		heroInfo_ = new HeroInfo(json);
		JsonValue equipments = json.Get("equipments");
		for (int i = 0; i < equipments.GetLength(); ++i) {
			// Every listed piece goes into the bag first; the worn-piece loaders below then remove
			// each piece found in a suit, so no id is both in the bag and worn.
			AddEquipmentInBag(new HeroEquipmentInfo(equipments.Get(i)));
		}
		// This needs heroInfo_ set above, because the hero's slots are stored under its character
		// id.
		InitHeroEquipData(json.Get("hero").Get("suit"));
		JsonValue eidolons = json.Get("eidolonInfo");
		for (int i = 0; i < eidolons.GetLength(); ++i) {
			RefreshEidolonEquipData(eidolons.Get(i));
		}
		JsonValue honors = json.Get("openHonorIds");
		for (int i = 0; i < honors.GetLength(); ++i) {
			openHonorIds_.Add(honors.Get(i).GetInt());
		}
		mUseHonorId = json.Get("useHonorId").GetInt();
		appShareCount_ = json.Get("appShareCount").GetInt();
		appShareRecvRewardCount_ = json.Get("appShareRecvRewardCount").GetInt();
		// Without advance-star info, the null set by ClearNetInfo stays.
		if (!json.Get("advanceStarInfo").IsNull()) {
			advanceStarInfo_ = new HeroAdvanceStarInfo(json.Get("advanceStarInfo"));
		}
		if (onHeroInfoChangeDel != null) {
			onHeroInfoChangeDel();
		}
	}

	public void ClearNetInfo() {
		heroInfo_ = null;
		oldHeroInfo_ = null;
		mOldAdvInfo = null;
		heroEquipmentData_.Clear();
		totalEquipInfo_.Clear();
		suitMap_.Clear();
		roleEquipMap_.Clear();
		tempEquipmentMap_.Clear();
		openHonorIds_.Clear();
		advanceStarInfo_ = null;
		mUseHonorId = 0;
		isUpgradeLevel_ = false;
		isDelayUpgrade_ = false;
		advanceFailToken_ = string.Empty;
	}

	// ---------- hero ----------

	public HeroInfo GetHeroInfo() {
		return heroInfo_;
	}

	public HeroInfo GetOldHeroInfo() {
		return oldHeroInfo_;
	}

	public HeroInfo GetOldAdvHeroInfo() {
		return mOldAdvInfo;
	}

	/// <summary>
	/// Keeps the replaced info as the old one; a higher level marks a pending level-up tip.
	/// </summary>
	public void HeroInfoPropChange(HeroInfo info) {
		// The old info must be saved before the swap, because the level and star checks below
		// compare against it.
		oldHeroInfo_ = heroInfo_;
		heroInfo_ = info;
		// This only ever raises the level-up flag and never clears it; on the first call after a
		// clear there is no old info, so nothing is compared.
		if (oldHeroInfo_ != null && info.GetLevel() > oldHeroInfo_.GetLevel()) {
			isUpgradeLevel_ = true;
		}
		if (oldHeroInfo_ != null && info.GetStar() != oldHeroInfo_.GetStar() && upStarStateChange != null) {
			upStarStateChange();
		}
		if (onHeroInfoChangeDel != null) {
			onHeroInfoChangeDel();
		}
		if (onHeroInfoChangeDelEffect != null) {
			// For example, with a config max of 5, a new star of 5 passes true and a star of 4
			// passes false.
			onHeroInfoChangeDelEffect(info.GetStar() >= GetHeroMaxStar());
		}
	}

	public int GetLevel() {
		// Returns 0 when no snapshot is loaded, so IsEnoughLevel fails for any needed level above
		// 0.
		if (heroInfo_ == null) {
			return 0;
		}
		return heroInfo_.GetLevel();
	}

	public int GetExp() {
		return heroInfo_.GetExp();
	}

	/// <summary>
	/// Adds exp and raises the level while the total reaches the next level's threshold.
	/// </summary>
	public void AddHeroExp(int exp) {
		if (heroInfo_ == null) {
			return;
		}
		heroInfo_.AddExp(exp);
		// The stored exp counts from the current level's threshold, so adding that threshold gives
		// a total comparable with the cumulative thresholds; for example, level 2 with a threshold
		// of 100 and 60 exp gives 160.
		int total = heroInfo_.GetExp() + GetHeroLevelExp(heroInfo_.GetCharactorId(), heroInfo_.GetLevel());
		// At level 1 or below no base threshold is added, so the exp itself is the total.
		if (heroInfo_.GetLevel() <= 1) {
			total = heroInfo_.GetExp();
		}
		// The level climbs while the next level exists and its threshold is reached. With level 3
		// at 150 and level 4 at 300, a total of 160 stops at level 3. At the top level the loop
		// ends because the next key is missing.
		while (heroLevelExpMap_.ContainsKey(GetLevelKey(heroInfo_.GetCharactorId(), heroInfo_.GetLevel() + 1))
			&& total >= GetHeroLevelExp(heroInfo_.GetCharactorId(), heroInfo_.GetLevel() + 1)) {
			oldHeroInfo_ = heroInfo_;
			heroInfo_.SetLevel(heroInfo_.GetLevel() + 1);
			isUpgradeLevel_ = true;
		}
	}

	/// <summary>
	/// Builds the heroId_level key; for example, hero 1001 at level 5 gives "1001_5".
	/// </summary>
	static string GetLevelKey(int heroId, int level) {
		return heroId + "_" + level;
	}

	public int GetHeroLevelExp(int heroId, int level) {
		HeroLevelExpConfig config = GetHeroLevelExpMapByKey(heroId, level);
		// A missing row counts as 0 exp, which GetExpPercent turns into a full bar at the top
		// level.
		if (config == null) {
			return 0;
		}
		return config.GetExp();
	}

	public HeroLevelExpConfig GetHeroLevelExpMapByKey(int heroId, int level) {
		string key = GetLevelKey(heroId, level);
		if (heroLevelExpMap_.ContainsKey(key)) {
			return heroLevelExpMap_[key];
		}
		return null;
	}

	/// <summary>
	/// Share of the way from this level's threshold to the next one, 1 at the top level.
	/// </summary>
	public float GetExpPercent(int exp, int level) {
		// Hero id 0 is used for the lookups when no hero is loaded.
		int heroId = heroInfo_ != null ? heroInfo_.GetCharactorId() : 0;
		// The need is the gap between this level's cumulative threshold and the next, matching how
		// AddHeroExp stores exp; thresholds of 100 and 150 give a need of 50, so 25 exp shows 0.5.
		int need = GetHeroLevelExp(heroId, level + 1) - GetHeroLevelExp(heroId, level);
		// At level 1 or below there is no base to subtract, so the whole next threshold is the
		// need.
		if (level <= 1) {
			need = GetHeroLevelExp(heroId, level + 1);
		}
		// With no next row, or a threshold that does not grow, the bar shows full instead of
		// dividing by zero or by a negative number.
		if (need <= 0) {
			return 1f;
		}
		// Clamped so that exp beyond the gap still shows 1.
		return Mathf.Clamp01((float)exp / need);
	}

	public float GetCurrentExpPercent() {
		return GetExpPercent(heroInfo_.GetExp(), heroInfo_.GetLevel());
	}

	public bool IsEnoughLevel(int needLevel) {
		return GetLevel() >= needLevel;
	}

	public bool IsUpgradeLevel() {
		return isUpgradeLevel_;
	}

	public void ResetUpgradeLevel() {
		isUpgradeLevel_ = false;
	}

	public bool IsDelayUpgrade() {
		return isDelayUpgrade_;
	}

	public void SetIsDelayUpgrade(bool val) {
		isDelayUpgrade_ = val;
	}

	public Dictionary<int, int> GetUpgradeAddPp() {
		return upgradeAddPp_;
	}

	public Dictionary<int, int> GetUpgradeAddMaxPp() {
		return upgradeAddMaxPp_;
	}

	public Dictionary<int, HeroConfig> GetHeroMap() {
		return heroMap_;
	}

	public HeroConfig GetHeroConfigById(int id) {
		if (heroMap_.ContainsKey(id)) {
			return heroMap_[id];
		}
		return null;
	}

	public HeroConfig GetMyHeroConfig() {
		return GetHeroConfigById(heroInfo_.GetCharactorId());
	}

	/// <summary>
	/// Builds the model from the current hero's id and fashions under the given parent, so a
	/// snapshot must be loaded.
	/// </summary>
	public HeroModel LoadHeroModel(GameObject parent) {
		return CharactorFactory.GetInstance().LoadHero(heroInfo_.GetCharactorId(), heroInfo_.GetFashions(), parent);
	}

	/// <summary>
	/// This lookup and the star growth lookups below pass the same hero, level and star straight to
	/// EidolonManager.
	/// </summary>
	public EidolonLevelConfig GetLevel_StarConfig(int heroId, int level, int star) {
		return EidolonManager.GetInstance().GetLevel_StarConfig(heroId, level, star);
	}

	public int GetStarATKGrowth(int heroId, int level, int star) {
		return EidolonManager.GetInstance().GetStarATKGrowth(heroId, level, star);
	}

	public int GetStarDEFGrowth(int heroId, int level, int star) {
		return EidolonManager.GetInstance().GetStarDEFGrowth(heroId, level, star);
	}

	public int GetStarMagDEFGrowth(int heroId, int level, int star) {
		return EidolonManager.GetInstance().GetStarMagDEFGrowth(heroId, level, star);
	}

	public int GetStarHPGrowth(int heroId, int level, int star) {
		return EidolonManager.GetInstance().GetStarHPGrowth(heroId, level, star);
	}

	public int GetStarSpeedGrowth(int heroId, int level, int star) {
		return EidolonManager.GetInstance().GetStarSpeedGrowth(heroId, level, star);
	}

	// ---------- advance star ----------

	public int GetHeroMaxStar() {
		return heroMaxStar_;
	}

	public string GetNextKey(int heroId, int star) {
		// Clamped at the max star, so at the top star the next key is the current one; with a max
		// of 5, star 3 gives 4 and star 5 gives 5.
		int next = star >= GetHeroMaxStar() ? star : star + 1;
		return HeroAdvanceStarConfig.FormatKey(heroId, next);
	}

	public HeroAdvanceStarConfig[] GetAdvanceConfigStepList(string key) {
		if (advanceStarMap_.ContainsKey(key)) {
			// Returns a new array in step order, or an empty one for an unknown key, so callers
			// can loop over it without a null check.
			return advanceStarMap_[key].ToArray();
		}
		return new HeroAdvanceStarConfig[0];
	}

	/// <summary>
	/// The row of this key at the hero's current step, else the key's first row.
	/// </summary>
	public HeroAdvanceStarConfig GetAdvanceStarConfigByKey(string key) {
		// Returns null only when the key is absent or has no rows.
		if (!advanceStarMap_.ContainsKey(key) || advanceStarMap_[key].Count == 0) {
			return null;
		}
		// With no hero loaded, or no row at the hero's step, the result is index 0, the lowest
		// step after the load-time sort.
		if (heroInfo_ != null) {
			foreach (HeroAdvanceStarConfig config in advanceStarMap_[key]) {
				if (config.GetStep() == heroInfo_.GetStarStep()) {
					return config;
				}
			}
		}
		return advanceStarMap_[key][0];
	}

	public HeroAdvanceStarConfig GetAdvanceStarConfigByKey(int heroId, int star) {
		return GetAdvanceStarConfigByKey(HeroAdvanceStarConfig.FormatKey(heroId, star));
	}

	public HeroAdvanceStarConfig GetCurAdvanceConfig() {
		// Reads the current star key from the snapshot, so a hero must be loaded; the same holds
		// for GetNextStarAdvanceConfig.
		return GetAdvanceStarConfigByKey(heroInfo_.GetStarAdcKey());
	}

	public HeroAdvanceStarConfig GetNextStarAdvanceConfig() {
		return GetAdvanceStarConfigByKey(GetNextKey(heroInfo_.GetCharactorId(), heroInfo_.GetStar()));
	}

	public string GetCurAdvanceStarDesc() {
		HeroAdvanceStarConfig config = GetCurAdvanceConfig();
		// A missing config gives an empty string instead of a language lookup.
		if (config == null) {
			return string.Empty;
		}
		return LanguageManager.GetInstance().GetText(config.GetStarDesc());
	}

	/// <summary>
	/// The growth row of the key with the highest level not above the given level.
	/// </summary>
	public HeroAdvanceGrowthConfig GetAdvConfigByLvRange(string key, int level) {
		if (!advanceGrowthMap_.ContainsKey(key)) {
			return null;
		}
		// This relies on ascending level order: each row at or below the level replaces the
		// result, leaving the highest such row. When even the first row is above the level, it is
		// taken anyway and the higher rows after it do not replace it. With rows at 10, 20 and 30,
		// level 25 gives 20, level 5 gives 10 and level 40 gives 30.
		HeroAdvanceGrowthConfig result = null;
		foreach (HeroAdvanceGrowthConfig config in advanceGrowthMap_[key]) {
			if (config.GetLevel() <= level || result == null) {
				result = config;
			}
		}
		return result;
	}

	public List<HeroPromoteStartConfig> GetPromoteStartConfig() {
		return promoteStartList_;
	}

	public HeroPromoteStartConfig GetAdvanceStarConfigById(int id) {
		// A linear scan in file order, where the first row with the id wins.
		foreach (HeroPromoteStartConfig config in promoteStartList_) {
			if (config.GetId() == id) {
				return config;
			}
		}
		return null;
	}

	public HeroAdvanceStarInfo GetAdvanceStarInfo() {
		return advanceStarInfo_;
	}

	public void SetStarBattleResult(bool val) {
		isStarBattleResult_ = val;
	}

	public void SetStarAdvance(bool val) {
		isStarAdvance_ = val;
	}

	public void SetAdvanFailToken(string token) {
		advanceFailToken_ = token;
	}

	public string GetAdvanceFailToken() {
		return advanceFailToken_;
	}

	// ---------- equipment configs ----------

	public Dictionary<int, HeroEquipmentConfig> GetEquipmentMap() {
		return equipmentMap_;
	}

	public HeroEquipmentConfig GetEquipmentByType(int type) {
		if (equipmentMap_.ContainsKey(type)) {
			return equipmentMap_[type];
		}
		return null;
	}

	public HeroEquipmentStepConfig GetEquipmentStepByKey(int equipmentId, int step) {
		if (equipmentStepMap_.ContainsKey(equipmentId) && equipmentStepMap_[equipmentId].ContainsKey(step)) {
			return equipmentStepMap_[equipmentId][step];
		}
		return null;
	}

	public Dictionary<int, Dictionary<int, HeroEquipmentUpgradeConfig>> GetEquipSetMap() {
		return equipSetMap_;
	}

	public HeroEquipmentUpgradeConfig GetUpgradeConfigByLvKey(int equipmentId, int level) {
		if (equipSetMap_.ContainsKey(equipmentId) && equipSetMap_[equipmentId].ContainsKey(level)) {
			return equipSetMap_[equipmentId][level];
		}
		return null;
	}

	public HeroEquipFusionConfig GetFusionConfig(int equipmentId, int star) {
		if (fusionMap_.ContainsKey(equipmentId) && fusionMap_[equipmentId].ContainsKey(star)) {
			return fusionMap_[equipmentId][star];
		}
		return null;
	}

	/// <summary>
	/// A new array of the category's rows in ascending level, or an empty array for an unknown
	/// category.
	/// </summary>
	public EquipmentEnchantConfig[] GetEquipEnchantConfigs(int category) {
		if (equipEnchantMap_.ContainsKey(category)) {
			return equipEnchantMap_[category].ToArray();
		}
		return new EquipmentEnchantConfig[0];
	}

	public EquipmentEnchantConfig GetEquipEnchantConfig(int category, int lv) {
		// The first row with the matching level wins, or null if none matches.
		foreach (EquipmentEnchantConfig config in GetEquipEnchantConfigs(category)) {
			if (config.GetLv() == lv) {
				return config;
			}
		}
		return null;
	}

	public EquipUpgradeConfig GetEquipUpgradeConfig(int suitId) {
		if (equipUpgradeMap_.ContainsKey(suitId)) {
			return equipUpgradeMap_[suitId];
		}
		return null;
	}

	/// <summary>
	/// Store and gift items may name a bag type that maps per hero to the real equipment type.
	/// </summary>
	public int GetRealHeroEquipmentId(int itemId) {
		// Without a loaded hero or a mapping row for the item, the item id is returned unchanged.
		if (heroInfo_ != null && heroBagTypeMappingMap_.ContainsKey(itemId)) {
			return heroBagTypeMappingMap_[itemId].GetTypeByHeroId(heroInfo_.GetCharactorId());
		}
		return itemId;
	}

	public Dictionary<int, HeroBagTypeMappingConfig> GetHeroBagTypeMappingMap() {
		return heroBagTypeMappingMap_;
	}

	public HeroBagTypeMappingConfig GetHeroBagTypeMappingByType(int type) {
		if (heroBagTypeMappingMap_.ContainsKey(type)) {
			return heroBagTypeMappingMap_[type];
		}
		return null;
	}

	/// <summary>
	/// The equipment whose compose cost is paid in this fragment.
	/// </summary>
	public int GetEquiIdByDebrisType(int debrisType) {
		// Only the first cost item of each compose cost is checked; the first match in the map's
		// enumeration order is returned, and 0 means no equipment uses this fragment.
		foreach (HeroEquipmentConfig config in equipmentMap_.Values) {
			RewardInfo cost = config.GetComposeCostInfo();
			if (cost != null && cost.GetCostItems().Count > 0 && cost.GetCostItems()[0].GetItemType() == debrisType) {
				return config.GetEquipmentType();
			}
		}
		return 0;
	}

	// ---------- suits ----------

	public Dictionary<int, HeroSuitConfig> GetHeroSuitMap() {
		return heroSuitMap_;
	}

	public HeroSuitConfig GetHeroSuitById(int id) {
		if (heroSuitMap_.ContainsKey(id)) {
			return heroSuitMap_[id];
		}
		return null;
	}

	public Dictionary<int, HeroSuitInfoConfig> GetHeroSuitInfoMap() {
		return heroSuitInfoMap_;
	}

	public HeroSuitInfoConfig GetHeroSuitInfoByKey(string key) {
		if (heroSuitInfoKeyMap_.ContainsKey(key)) {
			return heroSuitInfoKeyMap_[key];
		}
		return null;
	}

	/// <summary>
	/// Equipment types of a suit in category order.
	/// </summary>
	public List<int> GetAllSuitEquipIconBySuitId(int suitId) {
		// Collects every equipment config of the suit and sorts them by category before taking
		// their types; an unknown suit gives an empty list.
		List<HeroEquipmentConfig> configs = new List<HeroEquipmentConfig>();
		foreach (HeroEquipmentConfig config in equipmentMap_.Values) {
			if (config.GetSuitId() == suitId) {
				configs.Add(config);
			}
		}
		configs.Sort((a, b) => a.GetCategory().CompareTo(b.GetCategory()));
		List<int> ids = new List<int>();
		foreach (HeroEquipmentConfig config in configs) {
			ids.Add(config.GetEquipmentType());
		}
		return ids;
	}

	public int GetSuitOneEquipId(int suitId) {
		List<int> ids = GetAllSuitEquipIconBySuitId(suitId);
		// 0 stands for a suit with no equipment configs.
		return ids.Count > 0 ? ids[0] : 0;
	}

	public int GetSuitLevel(int suitId) {
		// The highest level limit among the suit's pieces, or 0 when the suit has none.
		int level = 0;
		foreach (HeroEquipmentConfig config in equipmentMap_.Values) {
			if (config.GetSuitId() == suitId) {
				level = Math.Max(level, config.GetLevelLimit());
			}
		}
		return level;
	}

	// ---------- master (strengthen) ----------

	public Dictionary<int, HeroEquipmentAdvanceConfig> GetSMConfig() {
		return equipmentAdvanceMap_;
	}

	public HeroEquipmentAdvanceConfig GetHeroEquipmentAdvance(int level) {
		if (equipmentAdvanceMap_.ContainsKey(level)) {
			return equipmentAdvanceMap_[level];
		}
		return null;
	}

	public HeroEquipmentEnchantConfig GetHeroEquipmentEnchant(int level) {
		if (equipmentEnchantMap_.ContainsKey(level)) {
			return equipmentEnchantMap_[level];
		}
		return null;
	}

	public HeroEquipmentPithyConfig GetHeroEquipmentPithy(int level) {
		if (equipmentPithyMap_.ContainsKey(level)) {
			return equipmentPithyMap_[level];
		}
		return null;
	}

	/// <summary>
	/// Highest advance master level whose required step every worn piece of the role reaches.
	/// </summary>
	public int GetHeroAdvanceLevel(int roleId) {
		List<HeroEquipmentInfo> equips = GetWornEquips(roleId);
		int level = 0;
		// With no worn pieces the result is 0; otherwise the empty Exists check would never fail
		// and the loop would climb to the top level.
		if (equips.Count == 0) {
			return level;
		}
		// The level climbs from 1 while every worn piece meets the next level's step. Required
		// steps of 2, 4 and 6 with worn steps of 5 and 4 give level 2. A gap in the level keys
		// also stops the climb.
		while (equipmentAdvanceMap_.ContainsKey(level + 1)) {
			int need = equipmentAdvanceMap_[level + 1].GetStep();
			if (equips.Exists(e => e.GetStep() < need)) {
				break;
			}
			level++;
		}
		return level;
	}

	public int GetHeroPithyLevel(int roleId) {
		List<HeroEquipmentInfo> equips = GetWornEquips(roleId);
		int level = 0;
		if (equips.Count == 0) {
			return level;
		}
		// The same climb as the advance level, checked against each worn piece's star.
		while (equipmentPithyMap_.ContainsKey(level + 1)) {
			int need = equipmentPithyMap_[level + 1].GetStar();
			if (equips.Exists(e => e.GetStar() < need)) {
				break;
			}
			level++;
		}
		return level;
	}

	public int GetHeroEnchantLevel(int roleId) {
		List<HeroEquipmentInfo> equips = GetWornEquips(roleId);
		int level = 0;
		if (equips.Count == 0) {
			return level;
		}
		// The same climb again, checked against each worn piece's enchant level.
		while (equipmentEnchantMap_.ContainsKey(level + 1)) {
			int need = equipmentEnchantMap_[level + 1].GetEnchantLevel();
			if (equips.Exists(e => e.GetEnchantLv() < need)) {
				break;
			}
			level++;
		}
		return level;
	}

	/// <summary>
	/// Empty slots hold null and are skipped; an unknown role gives an empty list.
	/// </summary>
	List<HeroEquipmentInfo> GetWornEquips(int roleId) {
		List<HeroEquipmentInfo> equips = new List<HeroEquipmentInfo>();
		if (roleEquipMap_.ContainsKey(roleId)) {
			foreach (HeroEquipmentInfo info in roleEquipMap_[roleId].Values) {
				if (info != null) {
					equips.Add(info);
				}
			}
		}
		return equips;
	}

	// ---------- owned equipment ----------

	/// <summary>
	/// Rebuilds the hero's worn pieces from the "suit" array of the hero object.
	/// </summary>
	public void InitHeroEquipData(JsonValue suitJson) {
		// Needs heroInfo_, because the slots are stored under the hero's character id.
		int roleId = heroInfo_.GetCharactorId();
		// The old worn pieces are dropped from the all-pieces map before the rebuild, so pieces no
		// longer worn are not left there.
		foreach (HeroEquipmentInfo info in suitMap_.Values) {
			totalEquipInfo_.Remove(info.GetId());
		}
		suitMap_.Clear();
		// Fresh slots 1 to 4 start empty; a piece whose category is outside that range adds a new
		// key.
		Dictionary<int, HeroEquipmentInfo> data = NewEquipSlots();
		for (int i = 0; i < suitJson.GetLength(); ++i) {
			// A null entry marks an empty slot.
			if (suitJson.Get(i).IsNull()) {
				continue;
			}
			HeroEquipmentInfo info = new HeroEquipmentInfo(suitJson.Get(i));
			data[info.GetEquipmentCategroyInt()] = info;
			suitMap_[info.GetId()] = info;
			totalEquipInfo_[info.GetId()] = info;
			// A worn piece is taken out of the bag, so it is kept in one place only.
			heroEquipmentData_.Remove(info.GetId());
		}
		roleEquipMap_[roleId] = data;
	}

	/// <summary>
	/// Replaces one eidolon's worn pieces from its "suit" array.
	/// </summary>
	public void RefreshEidolonEquipData(JsonValue eidolonJson) {
		// Unlike the hero, an eidolon's pieces are kept only in its role slots and the all-pieces
		// map, not in suitMap_.
		int roleId = eidolonJson.Get("eidolonId").GetInt();
		Dictionary<int, HeroEquipmentInfo> data = NewEquipSlots();
		if (roleEquipMap_.ContainsKey(roleId)) {
			foreach (HeroEquipmentInfo info in roleEquipMap_[roleId].Values) {
				if (info != null) {
					totalEquipInfo_.Remove(info.GetId());
				}
			}
		}
		JsonValue suitJson = eidolonJson.Get("suit");
		for (int i = 0; i < suitJson.GetLength(); ++i) {
			if (suitJson.Get(i).IsNull()) {
				continue;
			}
			HeroEquipmentInfo info = new HeroEquipmentInfo(suitJson.Get(i));
			data[info.GetEquipmentCategroyInt()] = info;
			totalEquipInfo_[info.GetId()] = info;
			heroEquipmentData_.Remove(info.GetId());
		}
		roleEquipMap_[roleId] = data;
	}

	/// <summary>
	/// Slots keyed 1 to EQUIP_SLOT_NUM, all empty, so category lookups find a key before anything
	/// is worn.
	/// </summary>
	static Dictionary<int, HeroEquipmentInfo> NewEquipSlots() {
		Dictionary<int, HeroEquipmentInfo> data = new Dictionary<int, HeroEquipmentInfo>();
		for (int i = 1; i <= EQUIP_SLOT_NUM; ++i) {
			data[i] = null;
		}
		return data;
	}

	/// <summary>
	/// Creates empty slots only once; a role that already has slots keeps its pieces.
	/// </summary>
	public void AddNewEidolonEquips(int eidolonId) {
		if (!roleEquipMap_.ContainsKey(eidolonId)) {
			roleEquipMap_[eidolonId] = NewEquipSlots();
		}
	}

	/// <summary>
	/// This and the map getters below return the live dictionaries, so a caller's changes alter
	/// this manager's state directly.
	/// </summary>
	public Dictionary<string, HeroEquipmentInfo> GetHeroEquipmentData() {
		return heroEquipmentData_;
	}

	public Dictionary<string, HeroEquipmentInfo> GetTotalEquipInfo() {
		return totalEquipInfo_;
	}

	public Dictionary<string, HeroEquipmentInfo> GetSuitMap() {
		return suitMap_;
	}

	public Dictionary<int, Dictionary<int, HeroEquipmentInfo>> GetRoleEquipMap() {
		return roleEquipMap_;
	}

	/// <summary>
	/// The role's live slot map, or null for a role that has no slots.
	/// </summary>
	public Dictionary<int, HeroEquipmentInfo> GetEquipmentInfoById(int roleId) {
		if (roleEquipMap_.ContainsKey(roleId)) {
			return roleEquipMap_[roleId];
		}
		return null;
	}

	public HeroEquipmentInfo GetHeroInfoById(string id) {
		// The null check matters because ContainsKey throws on a null key.
		if (id != null && totalEquipInfo_.ContainsKey(id)) {
			return totalEquipInfo_[id];
		}
		return null;
	}

	public HeroEquipmentInfo GetKnapsackEquipById(string id) {
		if (id != null && heroEquipmentData_.ContainsKey(id)) {
			return heroEquipmentData_[id];
		}
		return null;
	}

	/// <summary>
	/// Bag pieces of this equipment type.
	/// </summary>
	public int GetEquipNumByIntId(int equipmentId) {
		// Counts only bag pieces; worn pieces of the same type are not included.
		int count = 0;
		foreach (HeroEquipmentInfo info in heroEquipmentData_.Values) {
			if (info.GetEquipmentId() == equipmentId) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// The role wearing the piece, or 0 when it is in the bag or unknown.
	/// </summary>
	public int FindRoleByEquip(string equipId) {
		// Scans every role's slots, and the first match wins.
		foreach (KeyValuePair<int, Dictionary<int, HeroEquipmentInfo>> pair in roleEquipMap_) {
			foreach (HeroEquipmentInfo info in pair.Value.Values) {
				if (info != null && info.GetId() == equipId) {
					return pair.Key;
				}
			}
		}
		return 0;
	}

	public List<int> GetSuitEquipIds() {
		List<int> ids = new List<int>();
		foreach (HeroEquipmentInfo info in suitMap_.Values) {
			ids.Add(info.GetEquipmentId());
		}
		return ids;
	}

	/// <summary>
	/// Reads the equipment ids directly from a suit array, skipping null slots, without touching
	/// any stored state.
	/// </summary>
	public List<int> GetHeroSuitEquipIds(JsonValue suitJson) {
		List<int> ids = new List<int>();
		for (int i = 0; i < suitJson.GetLength(); ++i) {
			if (!suitJson.Get(i).IsNull()) {
				ids.Add(suitJson.Get(i).Get("equipmentId").GetInt());
			}
		}
		return ids;
	}

	/// <summary>
	/// Ordered by step, then star, then suit id, each from high to low.
	/// </summary>
	public HeroEquipmentInfo[] SortHeroEquipmentData(Dictionary<string, HeroEquipmentInfo> equipMap) {
		// Sorts a copy, so the given map is unchanged; for example, a step 3 piece with star 1
		// comes before a step 2 piece with star 5.
		List<HeroEquipmentInfo> list = new List<HeroEquipmentInfo>(equipMap.Values);
		HeroEquipmentInfo[] equipList = list.ToArray();
		Array.Sort(equipList, (a, b) => {
			if (a.GetStep() != b.GetStep()) {
				return b.GetStep().CompareTo(a.GetStep());
			}
			if (a.GetStar() != b.GetStar()) {
				return b.GetStar().CompareTo(a.GetStar());
			}
			return b.GetSuitId().CompareTo(a.GetSuitId());
		});
		return equipList;
	}

	public bool IsCanPutOn(HeroEquipmentInfo info) {
		// Only the piece's level limit is checked against the hero level.
		return IsEnoughLevel(info.GetLimitLv());
	}

	/// <summary>
	/// Best bag piece of the category the role can wear and that beats the one it wears.
	/// </summary>
	public HeroEquipmentInfo GetBestEquipmentByCategory(int category, int roleId) {
		// Starts from the worn piece, so a bag piece must have a strictly higher combat value to
		// replace it.
		HeroEquipmentInfo best = null;
		Dictionary<int, HeroEquipmentInfo> worn = GetEquipmentInfoById(roleId);
		if (worn != null && worn.ContainsKey(category)) {
			best = worn[category];
		}
		HeroEquipmentInfo wornInfo = best;
		foreach (HeroEquipmentInfo info in heroEquipmentData_.Values) {
			if (info.GetEquipmentCategroyInt() != category || !IsCanPutOn(info)) {
				continue;
			}
			if (best == null || info.GetEquipmentComBatValue() > best.GetEquipmentComBatValue()) {
				best = info;
			}
		}
		// Null when nothing beats the worn piece, which includes an empty slot with no wearable
		// bag piece.
		return best == wornInfo ? null : best;
	}

	public List<string> GetBestEquips(int roleId) {
		List<string> ids = new List<string>();
		// Categories 1 to 4 match the equipment slots.
		for (int category = 1; category <= EQUIP_SLOT_NUM; ++category) {
			HeroEquipmentInfo info = GetBestEquipmentByCategory(category, roleId);
			if (info != null) {
				ids.Add(info.GetId());
			}
		}
		return ids;
	}

	public bool JudgeEquipmentIsFull() {
		// The bag limit comes from the global config key equipmentBagMax, and reaching it counts
		// as full.
		return heroEquipmentData_.Count >= GlobalConfig.GetInstance().GetGameIntByKey("equipmentBagMax", int.MaxValue);
	}

	/// <summary>
	/// Takes the piece off whoever wears it, returns the target's piece of that category to the
	/// bag, then puts it on the target.
	/// </summary>
	public void PutOnEquipment(HeroEquipmentInfo info, int roleId) {
		// A piece already worn by any role, including the target, is first returned to the bag,
		// which also empties its old slot.
		int fromRole = FindRoleByEquip(info.GetId());
		if (fromRole != 0) {
			GetOffSuitEquipment(info, fromRole);
		}
		// Ensures the target has slots before they are indexed.
		AddNewEidolonEquips(roleId);
		Dictionary<int, HeroEquipmentInfo> worn = roleEquipMap_[roleId];
		int category = info.GetEquipmentCategroyInt();
		// The piece already in the target slot goes back to the bag before it is replaced.
		if (worn.ContainsKey(category) && worn[category] != null) {
			GetOffSuitEquipment(worn[category], roleId);
		}
		worn[category] = info;
		// Only the hero's pieces are mirrored in suitMap_.
		if (heroInfo_ != null && roleId == heroInfo_.GetCharactorId()) {
			suitMap_[info.GetId()] = info;
		}
		// Takes the piece out of the bag again, since the take-off steps above may have put it
		// there, and keeps it in the all-pieces map.
		CostEquipment(info, true);
	}

	public void GetOffSuitEquipment(HeroEquipmentInfo info, int roleId) {
		if (roleEquipMap_.ContainsKey(roleId)) {
			// Empties the slot of the piece's category without checking which piece it holds.
			roleEquipMap_[roleId][info.GetEquipmentCategroyInt()] = null;
		}
		suitMap_.Remove(info.GetId());
		AddEquipmentInBag(info);
	}

	/// <summary>
	/// When a piece is put on, it stays in the all-pieces map; otherwise it is treated as used up
	/// and dropped from both maps.
	/// </summary>
	public void CostEquipment(HeroEquipmentInfo info, bool isPutOn) {
		heroEquipmentData_.Remove(info.GetId());
		if (isPutOn) {
			totalEquipInfo_[info.GetId()] = info;
			return;
		}
		totalEquipInfo_.Remove(info.GetId());
	}

	public void AddEquipmentInBag(HeroEquipmentInfo info) {
		// A bag piece is always in the all-pieces map as well.
		heroEquipmentData_[info.GetId()] = info;
		totalEquipInfo_[info.GetId()] = info;
	}

	/// <summary>
	/// Replaces a changed piece wherever it is kept.
	/// </summary>
	public void ChangeEquipmentProp(HeroEquipmentInfo info) {
		string id = info.GetId();
		if (heroEquipmentData_.ContainsKey(id)) {
			heroEquipmentData_[id] = info;
		}
		if (suitMap_.ContainsKey(id)) {
			suitMap_[id] = info;
		}
		// An unworn piece gives role 0, so the slot update applies only if role 0 has slots.
		int roleId = FindRoleByEquip(id);
		if (roleEquipMap_.ContainsKey(roleId)) {
			roleEquipMap_[roleId][info.GetEquipmentCategroyInt()] = info;
		}
		totalEquipInfo_[id] = info;
	}

	public Dictionary<string, HeroEquipmentInfo> GetTempEquipmentMap() {
		return tempEquipmentMap_;
	}

	public void RemoveTempEquipmentData(HeroEquipmentInfo info) {
		tempEquipmentMap_.Remove(info.GetId());
	}

	public void ClearTempEquipmentData() {
		tempEquipmentMap_.Clear();
	}

	// ---------- honor ----------

	public Dictionary<int, HeroHonorConfig> GetAllHonorConfig() {
		return honorMap_;
	}

	public HeroHonorConfig GetHonorConfigById(int id) {
		if (honorMap_.ContainsKey(id)) {
			return honorMap_[id];
		}
		return null;
	}

	public List<int> GetOpenHonorIds() {
		return openHonorIds_;
	}

	/// <summary>
	/// The honor a bag item unlocks, or 0.
	/// </summary>
	public int GetHonorId(int itemId) {
		// The first honor in map order whose unlock conditions name this bag item wins.
		foreach (HeroHonorConfig config in honorMap_.Values) {
			Dictionary<HonorLockType, int> types = config.GetHonorUnLockTypes();
			if (types.ContainsKey(HonorLockType.HonorBagItem) && types[HonorLockType.HonorBagItem] == itemId) {
				return config.GetId();
			}
		}
		return 0;
	}

	// ---------- share ----------

	public int GetAppShareCount() {
		return appShareCount_;
	}

	public int GetAppShareRecvRewardCount() {
		return appShareRecvRewardCount_;
	}

	public void AddAppShareRecvRewardCount() {
		// A local counter only; the next snapshot overwrites it.
		appShareRecvRewardCount_++;
	}
}
