/*
 * Holds the game's tuning values loaded from one JSON config of key/value strings. Init fills a
 * string dictionary, then uses reflection to copy each value into the public static or instance
 * field of the same name, and parses the list, array and dictionary fields by hand. Later getters
 * read the dictionary on every call and parse the string as int, long, float, JSON or struct
 * fields, so they reflect the last Init and fall back to defaults after Clear. The remaining
 * helpers build localization keys, map id ranges and star or quality numbers, and format colors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Base;
using UnityEngine;

public class GlobalConfig : IBaseManager
{
    /// <summary>
    /// Const, so Init's reflection loop skips it as a literal field.
    /// </summary>
    public const string GAME_VALUE_CONFIG = "GameConfigGameValue";

    /// <summary>
    /// Init sets these static fields from keys with exactly their names, so a field and its key
    /// must keep the same name.
    /// </summary>
    public static int ChatMaxCount;
    public static int ChatterMaxCount;
    public static int WAREHOUSE_COLUMN_COUNT;
    public static int WarehouseMaxCount;
    public static int maxRecentContactsCount;
    public static int friendMaxCount;
    public static int MaxLootCount;
    public static int MaxConvoyCount;
    public static int EscortTime;
    public static int PillageSupplyMins;
    public static int InBatchDownObjTime;
    public static int EquipmentMaxStar;
    public static int EquipmentMaxCount;
    public static int BusinessmanMinLevel;
    public static int BusinessmanMaxLevel;
    public static float FishCoinRate;
    public static float FishCoinParam;
    public static long FishRefreshMaxTime;
    public static bool IsBattleStartSpeedUp;
    public static string DIALOG_LANAGUAGE_LIST;
    public static string DIALOG_LANAGUAGE_LIST_SELMETO;
    public static string DIALOG_LANAGUAGE_LIST_INDOFUN;

    /// <summary>
    /// Instance fields load the same way; any without a matching key keep their default or previous
    /// value.
    /// </summary>
    public bool askRateGame;
    public bool isFakeHide;
    public bool isFirstPillage;
    public bool summonExtreceIsShow;
    public int isOpenMainSceneOtherPlayerFollower;
    public int moreBtnAndroidOpen;
    public int moreBtnOpenLevel;
    public int baseTimeOfDarkCaveSweep;
    public int sweepTimeOfDarkCave;
    public float ratioOfDarkCaveSweep;
    public int bundleFileCount;
    public long bundleRequestSize;
    public long bundleZipSize;
    public float chatMsgRefreshTime;
    public int darkCaveBuyRestartTimeCost;
    public int darkCaveFirstClearanceRewardTimes;
    public int darkCaveSweepCaveLimit;
    public int darkCaveSweepMaxCaveInc;
    public int equipOpenLevel;
    public int medalOpenLevel;
    public int medalFusionUnlockLevel;
    public int interludeOtherPlayerMaxCount;
    public int mainPageOtherPlayerDefaultCount;
    public float mainScenePlayerPosUpTime;
    public float mainScenePlayerRefreshTime;
    public int newEidolonEventFreeTimeCd;
    public int newEidolonEvent1CostInfo;
    public int newEidolonEvent10CostInfo;
    public bool IsMainTaskComplete;
    public int newEidolonEventRefreshCd;
    public int nightmareMenberNum;
    public int ornamentPillageAvoidWarTime;
    public int ornamentPillageBeginHour;
    public int ornamentPillageBeginMin;
    public int ornamentPillageEndHour;
    public int ornamentPillageEndMin;
    public int ornamentPillageMaxCount;
    public int shadowIslandTeamLevelLimit;
    public int signInRepairLimitCount;
    public int worldPvpSignUpCoinCost;
    public int worldPvpSignUpLevelLimit;
    public string bjWebUrlFormat;
    public string fbShareLinkUrl;
    public string fbShareLinkUrl_selmeto;
    public string shopPriceSignFromat;
    public string shopPriceSignIndofunFromat;
    public string shopPriceSignThaiFormat;
    public JsonValue offersGiftChoosePay;
    /// <summary>
    /// The reflection loop does not set these four collection fields; Init fills each from its own
    /// key afterwards.
    /// </summary>
    public List<float> battleSpeedUpRates = new List<float>();
    public List<string> interludeDontClosePanel = new List<string>();
    public float[] mainSceneOtherPlayerRandomMoveSpaceTime = new float[2];
    public Dictionary<ChatType, int> localMsgMaxCount = new Dictionary<ChatType, int>();

    private static GlobalConfig instance_;
    /// <summary>
    /// Each value is kept as the raw config string; parsing happens in the reflection loop or at
    /// each getter call.
    /// </summary>
    private Dictionary<string, string> gameValues_ = new Dictionary<string, string>();

    public static GlobalConfig GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new GlobalConfig();
        }
        return instance_;
    }

    public IEnumerator Init()
    {
        gameValues_.Clear();
        // The config's "root" is an array of objects, each with "key" and "value" strings; a key
        // repeated later overwrites the earlier value.
        JsonValue root = BJUtility.LoadJsonConfig(GAME_VALUE_CONFIG).Get("root");
        for (int i = 0; i < root.GetLength(); ++i)
        {
            JsonValue item = root.Get(i);
            gameValues_[item.Get("key").GetString()] = item.Get("value").GetString();
        }
        foreach (FieldInfo field in typeof(GlobalConfig).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance))
        {
            string value;
            // IsLiteral skips const fields, which cannot be assigned; fields with no key in the
            // config are left untouched.
            if (field.IsLiteral || !gameValues_.TryGetValue(field.Name, out value))
            {
                continue;
            }
            // Static fields are set with a null target, instance fields on this object.
            object target = field.IsStatic ? null : this;
            if (field.FieldType == typeof(string))
            {
                field.SetValue(target, value);
            }
            else if (field.FieldType == typeof(bool))
            {
                // Only "1" or "true" in any letter case gives true; "0", "yes" or anything else
                // gives false.
                field.SetValue(target, value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase));
            }
            else if (field.FieldType == typeof(JsonValue))
            {
                field.SetValue(target, JsonUtility.ToObject(value));
            }
            else if (field.FieldType.IsPrimitive)
            {
                // Other primitives such as int, long and float go through Convert.ChangeType with
                // the invariant culture, so "0.5" reads as 0.5 on any device locale; a value that
                // does not parse throws and ends Init there. Types not matched here, like the
                // lists, are skipped.
                field.SetValue(target, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
            }
        }
        JsonUtility.CopyJsonToFloatList(JsonUtility.ToObject(GetGameValueByKey("battleSpeedUpRates")), battleSpeedUpRates);
        JsonUtility.CopyJsonToStringList(JsonUtility.ToObject(GetGameValueByKey("interludeDontClosePanel")), interludeDontClosePanel);
        JsonValue spaceTime = JsonUtility.ToObject(GetGameValueByKey("mainSceneOtherPlayerRandomMoveSpaceTime"));
        // Reads exactly two entries, since the array was created with length 2.
        for (int i = 0; i < mainSceneOtherPlayerRandomMoveSpaceTime.Length; ++i)
        {
            mainSceneOtherPlayerRandomMoveSpaceTime[i] = spaceTime.Get(i).GetFloat();
        }
        localMsgMaxCount.Clear();
        JsonValue msgCount = JsonUtility.ToObject(GetGameValueByKey("localMsgMaxCount"));
        foreach (string key in msgCount.GetKeys())
        {
            // Keys are numeric strings cast to ChatType: {"3": 100} stores 100 under (ChatType)3.
            // The dictionary is cleared first, so keys dropped from the config disappear.
            localMsgMaxCount[(ChatType)int.Parse(key)] = msgCount.Get(key).GetInt();
        }
        // Everything is set before this single yield, so the caller has all values once the
        // enumerator's first step finishes.
        yield return 0;
    }

    public void Clear()
    {
        // Only the string dictionary is emptied; fields set by Init keep their values, while
        // key-based getters fall back to their defaults.
        gameValues_.Clear();
    }

    public string GetGameValueByKey(string key)
    {
        string value;
        // A null or unknown key gives string.Empty rather than null, which every typed getter
        // below builds on.
        if (key != null && gameValues_.TryGetValue(key, out value))
        {
            return value;
        }
        return string.Empty;
    }

    public int GetGameIntByKey(string key, int defaultValue = 0)
    {
        int value;
        // Missing keys and non-integer text such as "12.5" both return defaultValue.
        if (int.TryParse(GetGameValueByKey(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return value;
        }
        return defaultValue;
    }

    public int[] GetGameIntArrayByKey(string key)
    {
        JsonValue json = JsonUtility.ToObject(GetGameValueByKey(key));
        int[] result = new int[json.GetLength()];
        for (int i = 0; i < result.Length; ++i)
        {
            result[i] = json.Get(i).GetInt();
        }
        return result;
    }

    /// <summary>
    /// Six-digit hex RGB strings indexed by quality; out-of-range qualities are clamped to the
    /// first or last entry.
    /// </summary>
    private static readonly string[] QUALITY_COLORS = { "ffffff", "ffffff", "2dd52d", "3aa6ff", "d34dff", "ff9a1f", "ff3b3b" };

    public JsonValue GetGameJsonByKey(string key)
    {
        return JsonUtility.ToObject(GetGameValueByKey(key));
    }

    public float GetGameFloatByKey(string key)
    {
        float value;
        // A missing or unparsable value leaves the out variable at 0, since TryParse sets it so on
        // failure; the long getter behaves the same.
        float.TryParse(GetGameValueByKey(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    public long GetGameLongByKey(string key)
    {
        long value;
        long.TryParse(GetGameValueByKey(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        return value;
    }

    private T GetGameParam<T>() where T : struct
    {
        // The struct is boxed into an object so FieldInfo.SetValue changes that one boxed copy;
        // setting fields through a plain T variable would box a temporary copy and lose the
        // values.
        object param = new T();
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            // Each public field of T is looked up by its own name as a key; fields without a key
            // keep their type's default.
            string value = GetGameValueByKey(field.Name);
            if (value != string.Empty)
            {
                field.SetValue(param, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
            }
        }
        return (T)param;
    }

    private int GetClampedInt(string key, int index)
    {
        int[] values = GetGameIntArrayByKey(key);
        if (values.Length == 0)
        {
            return 0;
        }
        // Indexes past either end clamp: for [10, 20, 30], index 5 gives 30 and -1 gives 10; an
        // empty array gives 0.
        return values[Mathf.Clamp(index, 0, values.Length - 1)];
    }

    public static string GetDialogLocalName(string key)
    {
        return "dialog_" + key;
    }

    public static string GetKnapsackName(int type)
    {
        return string.Format(KnapsackManager.LOCAL_FORMAT, type);
    }

    public static string GetKnapsackDesc(int type)
    {
        return string.Format(KnapsackManager.LOCAL_DESC_FORMAT, type);
    }

    public static string GetKnapsackNotEnoughTip(int type, bool isBuy = false)
    {
        // Builds the key from type alone, e.g. "knapsack_item_3_not_enough_tip" for type 3.
        return LanguageManager.GetInstance().GetText(string.Format("knapsack_item_{0}_not_enough_tip", type));
    }

    public static string GetKnapsackGroupBgName(int type)
    {
        KnapsackGroup group = KnapsackManager.GetInstance().GetGroupId(type);
        // An unknown group gives string.Empty.
        return group != null ? group.iconBgViewKey : string.Empty;
    }

    public static string GetSceneName(int sceneId)
    {
        return "fish_scene_" + sceneId;
    }

    public static int ConvertEquipId(int equipId)
    {
        // The equip id, as a string, is looked up in the "convertEquipId" JSON object; when that
        // lookup IsNull, the original id is returned unchanged.
        JsonValue id = GetInstance().GetGameJsonByKey("convertEquipId").Get(equipId.ToString());
        return id.IsNull() ? equipId : id.GetInt();
    }

    public static int ConverEidolonSoulStoneId(int soulStoneId)
    {
        // Keeps the last three digits on top of 70000: 123045 gives 70045, which falls in the
        // IsEidolonById range.
        return 70000 + soulStoneId % 1000;
    }

    public bool IsEidolonById(int id)
    {
        // All four range checks include both bounds.
        return id >= 70000 && id <= 70999;
    }

    public bool IsDragonById(int id)
    {
        return id >= 71001 && id <= 71999;
    }

    public bool IsEquipmentById(int id)
    {
        return id >= 800001 && id <= 809999;
    }

    public bool IsFashionId(int id)
    {
        return id >= 830001 && id <= 869999;
    }

    public float DecTime(float deltaTime, float time)
    {
        return time - deltaTime;
    }

    public DateTime ConvertUnixTimeToDateTime(long time)
    {
        return BJUtility.ToDataTimeSec(time);
    }

    public void SetCharacterLimit(UIInput input)
    {
        int count = 0;
        string value = string.Empty;
        foreach (char c in input.value)
        {
            // Characters with codes from 19968 to 40891 count as two, others as one; once the
            // count passes characterLimit, the text is cut back to the characters before it.
            count += (c >= 19968 && c <= 40891) ? 2 : 1;
            if (count > input.characterLimit)
            {
                // With characterLimit 5, "ab" followed by three such characters counts 1, 2, 4, 6,
                // so the value becomes "ab" plus the first of them.
                input.value = value;
                return;
            }
            value += c;
        }
    }

    public Color GetQualityColor(int quality)
    {
        // The hex string is parsed as base 16 and split into bytes: "ff8000" gives red 255, green
        // 128, blue 0, with alpha always 255.
        int rgb = Convert.ToInt32(GetQualityColorString(quality), 16);
        return new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
    }

    public string GetQualityColorString(int quality)
    {
        return QUALITY_COLORS[Mathf.Clamp(quality, 0, QUALITY_COLORS.Length - 1)];
    }

    public Color GetEidolonQualityColor(int quality)
    {
        return GetQualityColor(quality);
    }

    public string GetNature(int nature)
    {
        // Enum.GetName returns null when no NatureType member has this value.
        return Enum.GetName(typeof(NatureType), nature);
    }

    public int GetNatureTypeByDragonId(int dragonId)
    {
        DragonConfig config = DragonManager.GetInstance().GetConfigById(dragonId);
        // A dragon id with no config gives nature 0.
        return config != null ? config.GetNature() : 0;
    }

    public string GetDragonName(int nature)
    {
        return "eidolon_nature_color_" + nature;
    }

    public string GetDamageTypeDesc(int battleType)
    {
        // Battle types 1 and 3 share the "ad_label" text and 2 and 4 the "ap_label" text; any
        // other value gives string.Empty.
        if (battleType == 1 || battleType == 3)
        {
            return LanguageManager.GetInstance().GetText("ad_label");
        }
        if (battleType == 2 || battleType == 4)
        {
            return LanguageManager.GetInstance().GetText("ap_label");
        }
        return string.Empty;
    }

    public int GetEidolonStarQuality(int star)
    {
        // Splits stars into groups of eidolonStarUpgrade (1 when unset): with 5, star 7 gives
        // quality (6 / 5) + 1 = 2 and step (6 % 5) + 1 = 2, and star 0 or below gives 1 for both.
        return Math.Max(star - 1, 0) / GetEidolonStarUpgrade() + 1;
    }

    public int GetEidolonStarStep(int star)
    {
        return Math.Max(star - 1, 0) % GetEidolonStarUpgrade() + 1;
    }

    public string GetStarName(int star, bool isText)
    {
        string key = "eidolon_level_lv_" + GetEidolonStarQuality(star);
        // With isText false, only the localization key is returned; otherwise the localized text
        // is formatted with the star step as its first argument.
        return isText ? string.Format(LanguageManager.GetInstance().GetText(key), GetEidolonStarStep(star)) : key;
    }

    public string GetRuneStepName(int quality, bool isText)
    {
        string key = "eidolon_rune_step_" + EidolonTool.GetQualityStep(quality);
        return isText ? LanguageManager.GetInstance().GetText(key) : key;
    }

    public string GetEidolonNameByRuneQuality(int eidolonId, int runeLv, bool isConfig)
    {
        EidolonConfig config = EidolonManager.GetInstance().GetEidolonConfig(eidolonId);
        // Falls back to the knapsack localization name when the eidolon has no config.
        string name = config != null ? config.GetName() : LanguageManager.GetInstance().GetText(GetKnapsackName(eidolonId));
        // The part of runeLv above its quality step's level is shown as "+n", but only when
        // isConfig is false and n is positive.
        int plus = runeLv - EidolonTool.GetQualityStepLv(runeLv);
        if (!isConfig && plus > 0)
        {
            name += "+" + plus;
        }
        // Wraps the name in "[rrggbb]name[-]" color markup chosen by the rune level's quality
        // step.
        return "[" + GetQualityColorString(EidolonTool.GetQualityStep(runeLv)) + "]" + name + "[-]";
    }

    public List<int> GetRuneQualityStep()
    {
        return new List<int>(GetGameIntArrayByKey("runeQualityStep"));
    }

    public List<float> GetAllCommonRefreshTime()
    {
        List<float> list = new List<float>();
        JsonUtility.CopyJsonToFloatList(GetGameJsonByKey("allCommonRefreshTime"), list);
        return list;
    }

    public float GetPpRewardTaskOpenHour(int taskId, int index)
    {
        // Looks up the task id as a string key, then the index inside that entry's array.
        return GetGameJsonByKey("ppRewardTaskOpenHour").Get(taskId.ToString()).Get(index).GetFloat();
    }

    public int GetTrialsIconCount(int iconId)
    {
        return GetGameJsonByKey("trialsIcon").Get(iconId.ToString()).GetLength();
    }

    public int GetTrialsIcon(int iconId, int index)
    {
        return GetGameJsonByKey("trialsIcon").Get(iconId.ToString()).Get(index).GetInt();
    }

    public int GetHeroStoryMinCost(int currencyType)
    {
        return GetGameJsonByKey("heroStoryMinCost").Get(currencyType.ToString()).GetInt();
    }

    public int GetOrnamentPillagerRate(int rate)
    {
        int[] steps = GetGameIntArrayByKey("ornamentPillagerRate");
        for (int i = 0; i < steps.Length; ++i)
        {
            // Returns the first index whose threshold rate reaches: for [80, 50, 20], rate 60
            // gives 1; below every threshold, e.g. 10, gives the last index 2, and an empty array
            // gives -1.
            if (rate >= steps[i])
            {
                return i;
            }
        }
        return steps.Length - 1;
    }

    public int GetSignInRepairCostMoneyListCount()
    {
        return GetGameIntArrayByKey("signInRepairCostMoneyList").Length;
    }

    public int GetSignInRepairCostMoneyList(int index)
    {
        // The list getters clamp their index through GetClampedInt, while the count getters report
        // the raw array length.
        return GetClampedInt("signInRepairCostMoneyList", index);
    }

    public int GetSIResetCountMoneyCount()
    {
        return GetGameIntArrayByKey("SIResetCountMoney").Length;
    }

    public int GetSIResetCountMoney(int index)
    {
        return GetClampedInt("SIResetCountMoney", index);
    }

    public int GetGiftPropIntervalLv(int index)
    {
        return GetClampedInt("giftPropIntervalLv", index);
    }

    public int GetTalentOpenLv(int index)
    {
        return GetClampedInt("talentOpenLv", index);
    }

    public int GetEidolonMaxLevel() { return GetGameIntByKey("eidolonMaxLevel"); }
    public int GetEidolonMaxStar() { return GetGameIntByKey("eidolonMaxStar"); }
    /// <summary>
    /// eidolonStarUpgrade and storyInterval default to 1 rather than 0 when missing or unparsable.
    /// </summary>
    public int GetEidolonStarUpgrade() { return GetGameIntByKey("eidolonStarUpgrade", 1); }
    public int GetHeroMaxLv() { return GetGameIntByKey("heroMaxLv"); }
    public int GetHeroMaxStar() { return GetGameIntByKey("heroMaxStar"); }
    public int GetDragonMaxStar() { return GetGameIntByKey("dragonMaxStar"); }
    public int GetStoryInterval() { return GetGameIntByKey("storyInterval", 1); }
    public int GetArenaLogsShowCount() { return GetGameIntByKey("arenaLogsShowCount"); }
    public long GetArenaLastLogTime() { return GetGameLongByKey("arenaLastLogTime"); }
    public int GetEnemyRefreshTime() { return GetGameIntByKey("enemyRefreshTime"); }
    public int GetStoreItemShowNum() { return GetGameIntByKey("storeItemShowNum"); }
    public int GetTaskOpenHourMaxCount() { return GetGameIntByKey("taskOpenHourMaxCount"); }
    public int GetBuyPayBackRewardVipLevel() { return GetGameIntByKey("buyPayBackRewardVipLevel"); }
    public int GetFinishDiamondCount() { return GetGameIntByKey("finishDiamondCount"); }
    public int GetMaxGiftPropPoint() { return GetGameIntByKey("maxGiftPropPoint"); }
    public int GetRecoverHscTime() { return GetGameIntByKey("recoverHscTime"); }
    public int GetRecoverPhysicalPowerTime() { return GetGameIntByKey("recoverPhysicalPowerTime"); }
    public int GetShrineUnitMin() { return GetGameIntByKey("shrineUnitMin"); }
    public int GetShrineUnitLimit() { return GetGameIntByKey("shrineUnitLimit"); }
    public int GetShrineExpPerUnit() { return GetGameIntByKey("shrineExpPerUnit"); }
    public int GetEidolonAIRateCount() { return GetGameIntByKey("eidolonAIRateCount"); }
    /// <summary>
    /// Reads the field set by Init, not the dictionary, so it keeps its value after Clear.
    /// </summary>
    public int GetNewEidolonEventFreeTimeCd() { return newEidolonEventFreeTimeCd; }
    public long GetHeroPromoteWishTime() { return GetGameLongByKey("heroPromoteWishTime"); }
    public float GetCommandTime() { return GetGameFloatByKey("commandTime"); }
    /// <summary>
    /// These JSON-based getters parse the stored string again on every call.
    /// </summary>
    public JsonValue GetBaseFunctionBtns() { return GetGameJsonByKey("baseFunctionBtns"); }
    public JsonValue GetCreateCharaterEquipsSuitId() { return GetGameJsonByKey("createCharaterEquipsSuitId"); }
    public JsonValue GetStoryStartRewardDifficulty() { return GetGameJsonByKey("storyStartRewardDifficulty"); }
    public JsonValue GetEidolonAIRate() { return GetGameJsonByKey("eidolonAIRate"); }
    public JsonValue GetHeroPromoteWishProp() { return GetGameJsonByKey("heroPromoteWishProp"); }
    public RewardInfo GetHeroPromoteWishCost() { return RewardInfo.CreateCostInfo(GetGameJsonByKey("heroPromoteWishCost")); }
    public RewardInfo GetHeroPromoteClearCDCost() { return RewardInfo.CreateCostInfo(GetGameJsonByKey("heroPromoteClearCDCost")); }
    public RewardInfo GetBuyPayBackRewardCost() { return RewardInfo.CreateCostInfo(GetGameJsonByKey("buyPayBackRewardCost")); }
    public RewardInfo GetEidolonExpTypeInfo() { return RewardInfo.CreateRewardInfo(GetGameJsonByKey("eidolonExpTypeInfo")); }
    public BattleCoef GetBattleCoef() { return GetGameParam<BattleCoef>(); }
    public CameraMoveParam GetCameraMoveParam() { return GetGameParam<CameraMoveParam>(); }
    public GoldParam GetGoldParam() { return GetGameParam<GoldParam>(); }
    public MacrotiaRelicParam GetMacrotiaRelicParam() { return GetGameParam<MacrotiaRelicParam>(); }

    public KnapsackItem GetOrnamentPillageAvoidWarCost()
    {
        KnapsackItem item = new KnapsackItem();
        item.Init(GetGameJsonByKey("ornamentPillageAvoidWarCost"));
        return item;
    }

    public string GetUploadUrl(string filename)
    {
        // The stored value serves as the format string, with the file name filling its {0}.
        return string.Format(GetGameValueByKey("picUploadUrl"), filename);
    }

    public string GetDownloadUrl(string filename)
    {
        return string.Format(GetGameValueByKey("picDownloadUrl"), filename);
    }

    public static string GetMaterialLogPath(string gpId)
    {
        // Paths are "FishLog/<gpId>/material" and "FishLog/<gpId>/<sceneId>", so both kinds of log
        // for one player share a folder.
        return "FishLog/" + gpId + "/material";
    }

    public static string GetFishLogPath(string gpId, int sceneId)
    {
        return "FishLog/" + gpId + "/" + sceneId;
    }
}
