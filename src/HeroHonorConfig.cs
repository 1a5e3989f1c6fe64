/*
 * Parses one honor row: id, name key, icon id, the unlock conditions gathered into a type-to-value
 * dictionary, and two prop maps built from the strengthenInfo and collectStrengthenInfo JSON
 * strings. Only the first unlock type is also exposed on its own through MUnlockType1. All
 * retained conditions are reached through GetHonorUnLockTypes.
 */
using System.Collections.Generic;
/// <summary>
/// Honor with up to two unlock conditions; zero (no lock) entries are skipped, and the same type
/// used twice keeps the second value.
/// </summary>
public class HeroHonorConfig
{
	private int mId;

	private string mNameKey;

	private string mIconId;

	private HonorLockType mUnlockType1;

	private HonorLockType mUnlockType2;

	private Dictionary<HonorLockType, int> mUnlockTypes = new Dictionary<HonorLockType, int>(default(FastEnumIntEqualityComparer<HonorLockType>));

	private Dictionary<string, string> BattlePropMap;

	private Dictionary<string, string> BattleCollectPropMap;

	public HonorLockType MUnlockType1
	{
		get
		{
			return this.mUnlockType1;
		}
	}

	public HeroHonorConfig(JsonValue json)
	{
		this.mId = json.Get("id").GetInt();
		this.mNameKey = json.Get("name").GetString();
		this.mIconId = json.Get("icon").GetString();
		// The int is cast without a range check, so a value with no named member is kept as an
		// unnamed HonorLockType.
		this.mUnlockType1 = (HonorLockType)json.Get("unlockType1").GetInt();
		if (this.mUnlockType1 != HonorLockType.zero)
		{
			// A row with a nonzero unlockType1, unlockVal1 10 and unlockType2 zero yields a single
			// entry mapping that type to 10.
			this.mUnlockTypes[this.mUnlockType1] = json.Get("unlockVal1").GetInt();
		}
		this.mUnlockType2 = (HonorLockType)json.Get("unlockType2").GetInt();
		if (this.mUnlockType2 != HonorLockType.zero)
		{
			this.mUnlockTypes[this.mUnlockType2] = json.Get("unlockVal2").GetInt();
		}
		// Each source is a JSON string parsed before Init. A new BattleProp is created for the
		// collect map, so each map comes from its own instance.
		BattleProp battleProp = new BattleProp();
		battleProp.Init(JsonUtility.ToObjectFromJS(json.Get("strengthenInfo").GetString()));
		this.BattlePropMap = battleProp.GetPropMap();
		battleProp = new BattleProp();
		battleProp.Init(JsonUtility.ToObjectFromJS(json.Get("collectStrengthenInfo").GetString()));
		this.BattleCollectPropMap = battleProp.GetPropMap();
	}

	public int GetId()
	{
		return this.mId;
	}

	public string GetIconId()
	{
		return this.mIconId;
	}

	public Dictionary<HonorLockType, int> GetHonorUnLockTypes()
	{
		return this.mUnlockTypes;
	}

	public string GetNameKey()
	{
		return this.mNameKey;
	}

	public Dictionary<string, string> GetBattleProp()
	{
		return this.BattlePropMap;
	}

	public Dictionary<string, string> GetCollectBattleProp()
	{
		return this.BattleCollectPropMap;
	}
}
