using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Base;

public class GlobalConfig : IBaseManager
{
    public const string GAME_VALUE_CONFIG = "GameConfigGameValue";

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
    public List<float> battleSpeedUpRates = new List<float>();
    public List<string> interludeDontClosePanel = new List<string>();
    public float[] mainSceneOtherPlayerRandomMoveSpaceTime = new float[2];
    public Dictionary<ChatType, int> localMsgMaxCount = new Dictionary<ChatType, int>();

    private static GlobalConfig instance_;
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
        JsonValue root = BJUtility.LoadJsonConfig(GAME_VALUE_CONFIG).Get("root");
        for (int i = 0; i < root.GetLength(); ++i)
        {
            JsonValue item = root.Get(i);
            gameValues_[item.Get("key").GetString()] = item.Get("value").GetString();
        }
        foreach (FieldInfo field in typeof(GlobalConfig).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance))
        {
            string value;
            if (field.IsLiteral || !gameValues_.TryGetValue(field.Name, out value))
            {
                continue;
            }
            object target = field.IsStatic ? null : this;
            if (field.FieldType == typeof(string))
            {
                field.SetValue(target, value);
            }
            else if (field.FieldType == typeof(bool))
            {
                field.SetValue(target, value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase));
            }
            else if (field.FieldType == typeof(JsonValue))
            {
                field.SetValue(target, JsonUtility.ToObject(value));
            }
            else if (field.FieldType.IsPrimitive)
            {
                field.SetValue(target, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
            }
        }
        JsonUtility.CopyJsonToFloatList(JsonUtility.ToObject(GetGameValueByKey("battleSpeedUpRates")), battleSpeedUpRates);
        JsonUtility.CopyJsonToStringList(JsonUtility.ToObject(GetGameValueByKey("interludeDontClosePanel")), interludeDontClosePanel);
        JsonValue spaceTime = JsonUtility.ToObject(GetGameValueByKey("mainSceneOtherPlayerRandomMoveSpaceTime"));
        for (int i = 0; i < mainSceneOtherPlayerRandomMoveSpaceTime.Length; ++i)
        {
            mainSceneOtherPlayerRandomMoveSpaceTime[i] = spaceTime.Get(i).GetFloat();
        }
        localMsgMaxCount.Clear();
        JsonValue msgCount = JsonUtility.ToObject(GetGameValueByKey("localMsgMaxCount"));
        foreach (string key in msgCount.GetKeys())
        {
            localMsgMaxCount[(ChatType)int.Parse(key)] = msgCount.Get(key).GetInt();
        }
        yield return 0;
    }

    public void Clear()
    {
        gameValues_.Clear();
    }

    public string GetGameValueByKey(string key)
    {
        string value;
        if (key != null && gameValues_.TryGetValue(key, out value))
        {
            return value;
        }
        return string.Empty;
    }

    public int GetGameIntByKey(string key, int defaultValue = 0)
    {
        int value;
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

    public static string GetMaterialLogPath(string gpId)
    {
        return "FishLog/" + gpId + "/material";
    }

    public static string GetFishLogPath(string gpId, int sceneId)
    {
        return "FishLog/" + gpId + "/" + sceneId;
    }
}
