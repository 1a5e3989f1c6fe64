/*
 * Holds one unit type's static settings parsed from a JSON record: names, footprint size, costs,
 * bundle data, level unlock tables, function ids and a placement grid. Several fields arrive as
 * JSON text inside the record and are parsed again before use. Everything is filled in the
 * constructor. The collection getters hand out the live lists and dictionaries, so changes made by
 * callers affect the config itself.
 */
using System.Collections.Generic;

public class UnitConfig
{
	private string type_;

	private string name_;

	public string desc_;

	private string functionDesc_;

	private int buildingType_;

	private int canUpgrade_;

	private List<int> functionList_ = new List<int>();

	private Dictionary<int, int> unlockMap_ = new Dictionary<int, int>();

	private Dictionary<int, int> mVipUnlockMap = new Dictionary<int, int>();

	private int col_;

	private int row_;

	private RewardInfo costInfo_;

	private RewardInfo removeCostInfo_;

	private string bundleName_;

	private string dependency_;

	private JsonValue unlockInfo_;

	private int initUnLockLv_;

	private JsonValue functionInfo_;

	private int isOpen_;

	private Dictionary<int, int[]> mMapInfo = new Dictionary<int, int[]>();

	private JsonValue mLandData;

	private List<int> canPutList = new List<int>();

	public UnitConfig(JsonValue json)
	{
		this.type_ = json.Get("buildingId").GetString();
		this.name_ = json.Get("name").GetString();
		this.desc_ = json.Get("desc").GetString();
		this.functionDesc_ = json.Get("functionDesc").GetString();
		this.buildingType_ = json.Get("buildingType").GetInt();
		this.canUpgrade_ = json.Get("canUpgrade").GetInt();
		this.col_ = json.Get("col").GetInt();
		this.row_ = json.Get("row").GetInt();
		this.costInfo_ = new RewardInfo(json);
		// removeCostInfo, unlockInfo, functionInfo and mapInfo hold JSON as strings, so each is
		// parsed by ToObjectFromJS before it is read.
		this.removeCostInfo_ = RewardInfo.CreateCostInfo(JsonUtility.ToObjectFromJS(json.Get("removeCostInfo").GetString()));
		this.bundleName_ = json.Get("bundleName").GetString();
		this.dependency_ = json.Get("dependency").GetString();
		this.unlockInfo_ = JsonUtility.ToObjectFromJS(json.Get("unlockInfo").GetString());
		// Without levelLimit, the starting unlock level is the level of the first unlockInfo
		// entry, which must then exist.
		if (!json.Get("levelLimit").IsNull())
		{
			this.initUnLockLv_ = json.Get("levelLimit").GetInt();
		}
		else
		{
			BJDebug.Log(this.desc_ + json.Get("unlockInfo").GetString());
			this.initUnLockLv_ = this.unlockInfo_.Get(0).Get("level").GetInt();
		}
		this.InitUnlockMap(this.unlockInfo_);
		this.InitVipUnlock(this.unlockInfo_);
		// type_ is set again here and landId wins when present, so the type, unit type and land
		// type getters all return the land id for land records.
		if (!json.Get("landId").IsNull())
		{
			this.type_ = json.Get("landId").GetString();
		}
		else
		{
			this.type_ = json.Get("buildingId").GetString();
		}
		this.isOpen_ = json.Get("isOpen").GetInt();
		this.mLandData = json.Get("mapInfo");
		this.InitMapInfo(this.mLandData);
		this.functionInfo_ = JsonUtility.ToObjectFromJS(json.Get("functionInfo").GetString());
		this.InitFunctionList(this.functionInfo_);
	}

	private void InitVipUnlock(JsonValue vipUnlockJson)
	{
		// Maps each unlock level to its VIP level, or to 0 when the entry has none; a repeated
		// level keeps the last entry.
		for (int i = 0; i < vipUnlockJson.GetLength(); i++)
		{
			if (!vipUnlockJson.Get(i).Get("vipLevel").IsNull())
			{
				this.mVipUnlockMap[vipUnlockJson.Get(i).Get("level").GetInt()] = vipUnlockJson.Get(i).Get("vipLevel").GetInt();
			}
			else
			{
				this.mVipUnlockMap[vipUnlockJson.Get(i).Get("level").GetInt()] = 0;
			}
		}
	}

	private void InitUnlockMap(JsonValue unlockJson)
	{
		for (int i = 0; i < unlockJson.GetLength(); i++)
		{
			// Maps each unlock level to the count unlocked at it; a repeated level keeps the last
			// entry, and GetNumByLv returns 0 for levels not listed.
			this.unlockMap_[unlockJson.Get(i).Get("level").GetInt()] = unlockJson.Get(i).Get("num").GetInt();
		}
	}

	private void InitFunctionList(JsonValue functionJson)
	{
		for (int i = 0; i < this.functionInfo_.GetLength(); i++)
		{
			this.functionList_.Add(functionJson.Get(i).GetInt());
		}
	}

	private void InitMapInfo(JsonValue data)
	{
		// Reads the grid rows bottom-up, so the last JSON row becomes row 0. For [[0,1],[1,0]]
		// with row_ 2, mMapInfo[0] is [1,0] and mMapInfo[1] is [0,1], and the cells equal to 1
		// give node ids 0 and 3.
		JsonValue mapJson = JsonUtility.ToObjectFromJS(data.GetString());
		int row = 0;
		for (int i = mapJson.GetLength(); i > 0; i--)
		{
			JsonValue rowJson = mapJson.Get(i - 1);
			int[] rowCells = new int[rowJson.GetLength()];
			for (int j = 0; j < rowJson.GetLength(); j++)
			{
				rowCells[j] = rowJson.Get(j).GetInt();
				if (rowJson.Get(j).GetInt() == 1)
				{
					this.canPutList.Add(this.GetNodeId(row, j));
				}
			}
			this.mMapInfo[row] = rowCells;
			row++;
		}
	}

	public List<int> GetFunctionInfo()
	{
		return this.functionList_;
	}

	public List<int> GetCanPutList()
	{
		return this.canPutList;
	}

	public int GetNodeId(int rowIndex, int colIndex)
	{
		// Node ids use row_ as the stride: with row_ 4, row index 1 and column 2 give 4 * 1 + 2 =
		// 6.
		return this.row_ * rowIndex + colIndex;
	}

	public Dictionary<int, int> GetUnlockMap()
	{
		return this.unlockMap_;
	}

	public int GetNumByLv(int lv)
	{
		if (this.unlockMap_.ContainsKey(lv))
		{
			return this.unlockMap_[lv];
		}
		return 0;
	}

	public Dictionary<int, int> GetVipUnlockMap()
	{
		return this.mVipUnlockMap;
	}

	public int GetCol()
	{
		return this.col_;
	}

	public int GetRow()
	{
		return this.row_;
	}

	public string GetDependency()
	{
		return this.dependency_;
	}

	public string GetBundleName()
	{
		return this.bundleName_;
	}

	public string GetUnitType()
	{
		return this.type_;
	}

	/// <summary>
	/// Hides object.GetType with a string return, so calls through a UnitConfig reference get the
	/// type id, not the runtime type.
	/// </summary>
	public string GetType()
	{
		return this.type_;
	}

	public RewardInfo GetRemoveCostInfo()
	{
		return this.removeCostInfo_;
	}

	public int GetInitUnLockLevel()
	{
		return this.initUnLockLv_;
	}

	public Dictionary<int, int[]> GetMap()
	{
		return this.mMapInfo;
	}

	public string GetLandType()
	{
		return this.type_;
	}

	public string GetName()
	{
		return this.name_;
	}

	public string GetDesc()
	{
		return this.desc_;
	}

	public int GetBuildingType()
	{
		return this.buildingType_;
	}

	public int GetCanUpgrade()
	{
		return this.canUpgrade_;
	}

	public string GetFunctionDesc()
	{
		return this.functionDesc_;
	}

	public RewardInfo GetCostInfo()
	{
		return this.costInfo_;
	}

	public int GetLandCol()
	{
		return this.col_;
	}

	public int GetLandRow()
	{
		return this.row_;
	}

	public JsonValue GetLandData()
	{
		return this.mLandData;
	}

	public bool GetIsOpen()
	{
		// Any positive isOpen counts as open.
		return this.isOpen_ > 0;
	}
}
