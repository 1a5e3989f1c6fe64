/*
 * Keeps the placement state of home buildings as a singleton. Init loads land and unit configs
 * from JSON and subscribes NetLoadInfo to "fetch_player_info", which rebuilds the open lands,
 * their cell grids and the placed units. Each land grid is a dictionary of rows of cell signs: 1
 * marks a free cell, 2 a cell taken by a unit. UpdateLandMapInfo writes a footprint,
 * RefreshCanPutMap rebuilds the free-node list, and JudgeIsCanPut and SearchCanBuildNode read
 * both. A node is a row-major index (row = node / land columns) naming a unit's left-bottom cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitManager : MonoBehaviour
{
    private static UnitManager instance_;

    public const string UNIT_PATH = "unit";
    public const string HOME_BUILDINGS = "homeBuildings";

    public const string UNIT_CONFIG_NAME = "GameConfigHomeBuilding";

    public const string LAND_CONFIG_NAME = "GameConfigLand";

    public const string INIT_BUILDING = "initBuilding";

    public const string UNIT_ICON = "unit_atlas";
	//用于存储升级中的建筑Id
    private string mCurUnitId;
    
    //存储房间中所有单位信息
    private Dictionary<string, UnitInfo> unitInfos_ = new Dictionary<string, UnitInfo>();
    //存储所有地面地形信息
    private Dictionary<string, UnitConfig> landMap_ = new Dictionary<string, UnitConfig>();
    //存储所有物体地形信息
    private Dictionary<string, UnitConfig> unitMap_ = new Dictionary<string, UnitConfig>();
    //存储地面的地形信息
    private Dictionary<string, Dictionary<int, int[]>> landMapInfo_ = new Dictionary<string, Dictionary<int, int[]>>();
    //存储需要显示的地面的类型
    private List<string> landTypes_ = new List<string>();

    /// <summary>
    /// Per land type, the node ids of free cells (sign 1); seeded from config in Init and rebuilt
    /// by RefreshCanPutMap.
    /// </summary>
    private Dictionary<string, List<int>> landCanPutMap_ = new Dictionary<string, List<int>>();

    void Awake()
    {

        // A second instance only logs an error and then replaces the first as the singleton.
        if (instance_)
        {
            Debug.LogError("Constructor twice!!!");
        }
        DontDestroyOnLoad(gameObject);
        instance_ = this;

    }

    public static UnitManager GetInstance()
    {
        return instance_;
    }

    public void Clear()
    {
        unitMap_.Clear();
        unitInfos_.Clear();
        landTypes_.Clear();
        landMap_.Clear();
        landMapInfo_.Clear();
        EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
    }


    public bool HasBuild(string buildType)
    {
        foreach (var t in unitInfos_.Values)
        {
            if (t.GetUnitType() == buildType)
            {
                return true;
            }
        }
        return false;
    }

    public void Init()
    {
        JsonValue js = BJUtility.LoadJsonConfig(LAND_CONFIG_NAME).Get("root");
        for (int i = 0; i < js.GetLength(); ++i)
        {
            UnitConfig item = new UnitConfig(js.Get(i));
            landMap_[item.GetLandType()] = item;
            landCanPutMap_[item.GetLandType()] = item.GetCanPutList();
        }

        JsonValue unitJs = BJUtility.LoadJsonConfig(UNIT_CONFIG_NAME).Get("root");
        for (int i = 0; i < unitJs.GetLength(); ++i)
        {
            UnitConfig item = new UnitConfig(unitJs.Get(i));
            unitMap_[item.GetUnitType()] = item;
        }

        // Subscribed last, since NetLoadInfo reads landMap_ and unitMap_, which the loops above
        // fill.
        EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
    }

    public void NetLoadInfo(JsonValue userLandJson)
    {
        // Lands and grids are rebuilt from scratch, but unitInfos_ is not cleared; entries are
        // only added or replaced by id.
        landTypes_.Clear();
        landMapInfo_.Clear();
        JsonValue userLand = userLandJson.Get("landInfo");

        for (int i = 0; i < userLand.Get("openLands").GetLength(); i++)
        {
            landTypes_.Add(userLand.Get("openLands").Get(i).GetString());
            var landType = userLand.Get("openLands").Get(i).GetString();
            // Each open land starts from its config grid; the building loop below then marks
            // occupied cells.
            landMapInfo_[landType] = GetLandInfoByLandType(landType).GetMap();
        }
        for (int i = 0; i < userLand.Get(HOME_BUILDINGS).GetLength(); i++)
        {
            UnitInfo item = new UnitInfo(userLand.Get(HOME_BUILDINGS).Get(i));
            unitInfos_[item.GetId()] = item;
            // Sign 2 marks the footprint occupied, and it must be written before RefreshCanPutMap
            // so those cells drop out of the free list.
            UpdateLandMapInfo(item, 2);
        }
        foreach (string i in landTypes_)
        {
            RefreshCanPutMap(i);
        }
    }

    public Dictionary<int, int[]> GetMapInfoByType(string landType)
    {
        return landMapInfo_[landType];
    }

    public int[] GetColMapByRow(string landType, int rowIndex)
    {
        return landMapInfo_[landType][rowIndex];
    }

    public void SetUnitInfo(UnitInfo unitInfo)
    {
        unitInfos_[unitInfo.GetId()] = unitInfo;
        UpdateLandMapInfo(unitInfo, 2);
        RefreshCanPutMap(unitInfo.GetLandType());
    }

    public void RemoveUnitInfo(string unitId)
    {
        if (!unitInfos_.ContainsKey(unitId))
        {
            return;
        }
        // Frees the footprint (sign 1) while the record still exists, since the land and node are
        // read from it.
        UpdateLandMapInfo(unitInfos_[unitId], 1);
        string landType = unitInfos_[unitId].GetLandType();
        unitInfos_.Remove(unitId);
        RefreshCanPutMap(landType);
    }

    public List<int> GetCanPutListByLandType(string landType)
    {
        return landCanPutMap_[landType];
    }

    /// <summary>
    /// Writes sign into every cell of the footprint: GetCol() columns by GetRow() rows from the
    /// left-bottom node. With 10 land columns and node 23, row = 2 and col = 3, so a 2 by 2 unit
    /// sets [2][3], [2][4], [3][3] and [3][4]. Unlike JudgeIsCanPut, this does no bounds check.
    /// </summary>
    public void UpdateLandMapInfo(UnitInfo unitInfo, int sign)
    {
        UnitConfig land = unitInfo.GetLandConfig();
        UnitConfig unit = unitInfo.GetUnitConfig();
        int nodeId = unitInfo.GetNodeId();
        int row = nodeId / land.GetLandCol();
        int col = nodeId - row * land.GetLandCol();

        for (int j = 0; j < unit.GetCol(); ++j)
        {
            for (int k = 0; k < unit.GetRow(); ++k)
            {
                landMapInfo_[unitInfo.GetLandType()][row + k][col + j] = sign;
            }
        }

    }

    private void RefreshCanPutMap(string landType)
    {
        UnitConfig land = GetLandInfoByLandType(landType);
        Dictionary<int, int[]> infoMap = landMapInfo_[landType];
        List<int> list = new List<int>();
        // Assumes the grid's row keys run from 0 to Count - 1.
        for (int i = 0; i < infoMap.Count; ++i)
        {
            for (int j = 0; j < infoMap[i].Length; ++j)
            {
                int node = land.GetNodeId(i, j);
                if (landMapInfo_[landType][i][j] == 1)
                { 
                    list.Add(node);
                }
            }
        }
        // Replaces the list object, so a list fetched earlier with GetCanPutListByLandType does
        // not see the update.
        landCanPutMap_[landType] = list;
    }
	/// <summary>
	/// 在指定单元中搜索可建造的节点
	/// </summary>
	/// <param name="unitType"></param>
	/// <returns></returns>
    public UnitPlace  SearchCanBuildNode(string unitType)
    {
		UnitPlace place;
		place = new UnitPlace();
        // First fit wins: lands in landTypes_ order, then free nodes in list order.
        for (int i = 0; i < landTypes_.Count; ++i)
        {
            List<int> mapInfo = GetCanPutListByLandType(landTypes_[i]);
            for (int j = 0; j < mapInfo.Count; ++j)
            {
                if (JudgeIsCanPut(unitType, landTypes_[i], mapInfo[j]))
                { 
					place.land = landTypes_[i];
					place.node = mapInfo[j];
					return place;
                }
            }
        }
        // A node of -1 signals that no open land has room; land keeps its default.
        place.node = -1;
        return place;
    }
    public bool JudgeIsCanPut(string unitType, string landType, int leftBottomNode)
    {
        // Negative nodes, such as the -1 from SearchCanBuildNode, are rejected before any index is
        // computed.
        if (leftBottomNode < 0)
        {
            return false;
        }
        Dictionary<int, int[]> mapInfo = GetMapInfoByType(landType);
        UnitConfig landConfig = GetLandInfoByLandType(landType);
        UnitConfig unitConfig = GetUnitConfig(unitType);
        int row = leftBottomNode / landConfig.GetLandCol();
        int col = leftBottomNode - row * landConfig.GetLandCol();
        for (int i = 0; i < unitConfig.GetCol(); ++i)
        {
            // With 10 land columns, a 2-column unit at col 9 fails here at i = 1 because col 10 is
            // past the edge.
            if (col + i >= landConfig.GetLandCol())
            {
                return false;
            }
            int signCol = mapInfo[row][col + i];
            if (signCol != 1)
            {
                return false;
            }
            for (int j = 0; j < unitConfig.GetRow(); ++j)
            {
                if (row + j >= landConfig.GetLandRow())
                {
                    return false;
                }
                int signRow = mapInfo[row + j][col + i];
                if (signRow != 1)
                { 
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Argument order is column then row, the reverse of the grid's [row][col] indexing.
    /// </summary>
    public int GetNodeSign(string landType, int col, int row)
    { 
        return landMapInfo_[landType][row][col];
    }

    // 得到该地图应有的地面贴图配
    public List<string> GetLandData()
    {
        // Returns the live list, so a caller that changes it changes the manager's open lands.
        return landTypes_;
    }

    public void AddLandType(string landType)
    {
        landTypes_.Add(landType);
        // This land's free-node list is not rebuilt here; it keeps its earlier value until
        // SetUnitInfo or RemoveUnitInfo refreshes it.
        landMapInfo_[landType] = GetLandInfoByLandType(landType).GetMap();
         
    }

    public Dictionary<string, UnitInfo> GetUnitInfos()
    {
        return unitInfos_;
    }
    public UnitInfo GetUnitInfo(string unitId)
    {
        if (unitInfos_.ContainsKey(unitId))
        {
            return unitInfos_[unitId];
        }

        // Returns null for an unknown id, unlike the config getters below, which index their
        // dictionaries directly.
        return null;
    }
    public Dictionary<string, UnitConfig> GetLandMap()
    {
        return landMap_;
    }
    public UnitConfig GetLandInfoByLandType(string landType)
    {
        return landMap_[landType];
    }

    public Dictionary<string, UnitConfig> GetUnitMap()
    { 
        return unitMap_;
    }
    public UnitConfig GetUnitConfig(string unitType)
    { 
        return unitMap_[unitType];
    }
    
    public int GetBuildedSumByType(string unitType)
    {
        int n = 0;
        foreach (var t in unitInfos_)
        {
            if (t.Value.GetUnitType() == unitType)
            {
                n++;
            }
        }
        return n;
    }
    /// <summary>
    /// Returns the first unlock level above the hero level in the map's enumeration order, or 0
    /// when none is above. With levels 5, 10, 20 and hero level 12, it returns 20. That is the next
    /// level only if the map yields keys in ascending order.
    /// </summary>
    public int GetNexeUnlockLv(UnitConfig config)
    {
        Dictionary<int, int> list = config.GetUnlockMap();
        int level = HeroManager.GetInstance().GetLevel();
        int nextLevel = 0;
        foreach (var kvp in list)
        {
            if (level < kvp.Key)
            { 
                nextLevel = kvp.Key;
                return nextLevel;
            }
        }
        return nextLevel;
    }

    /// <summary>
    /// Walks level-to-VIP pairs, skipping levels the hero has not reached, and returns the first
    /// VIP level the player lacks, or 0. With pairs 1→0 and 10→3, hero level 15 and VIP 2, the
    /// first pair is met and the second returns 3.
    /// </summary>
    public int GetNextUnlockVipLv(UnitConfig config)
    {
        int level = HeroManager.GetInstance().GetLevel();
        int playerVipLv = PlayerInfo.GetInstance().GetVipLevel();
        var vipUnlockMap = config.GetVipUnlockMap();
        foreach (var t in vipUnlockMap)
        {
            if (level >= t.Key)
            {
                if (playerVipLv < t.Value)
                { 
                    return t.Value;
                }
            }
        }
        return 0;
    }

    //目前vip已经解锁该单位的个数 用于判断是否可以点击
    public int GetCurVipLvUnlockSum(UnitConfig config)
    {
        int playerVipLv = PlayerInfo.GetInstance().GetVipLevel();
        int level = HeroManager.GetInstance().GetLevel();
        int sum = 0;
        var vipUnlockMap = config.GetVipUnlockMap();
        // Stops at the first unmet VIP requirement, so later entries never count even if their VIP
        // level is lower.
        foreach (var t in vipUnlockMap)
        {
            if (playerVipLv >= t.Value)
            {
                sum += config.GetNumByLv(t.Key);
            }
            else
            {
                break;
            }
        }
        return sum;
    }

    //目前等级已经解锁该单位的个数用于判断是否可以点击
    public int GetCurLvUnlockSum(UnitConfig config)
    {
        int level = HeroManager.GetInstance().GetLevel();
        Dictionary<int, int> list = config.GetUnlockMap();
        int sum = 0;
        foreach (var kvp in list)
        {
            // Sums unit counts for each unlock level reached: 5→1, 10→2, 20→3 at hero level 12
            // give 3.
            if (level >= kvp.Key)
            {
                sum += kvp.Value;
            }
        }
        return sum;
    }
    public static string GetAtlasName()
    {
        return GetAtlasName(false);
    }

    public static string GetGrayAtlasName()
    {
        return GetAtlasName(true);
    }

    public static string GetAtlasName(bool isGray)
    {
        return isGray ? "unit_gray_atlas" : UNIT_ICON;
    }
}
