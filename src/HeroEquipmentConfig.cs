/// <summary>
/// Parses one equipment definition row: type, category, star, suit id, level limit, extra-prop
/// count and rate, and the fusion equipment count. A recycling reward and a compose cost are parsed
/// from JSON strings embedded in the row. Name and description are looked up in GlobalConfig by
/// type. The extra props are built lazily from the whole row and then the row is released.
/// HeroEquipmentInfo resolves this config by equipment id and reads its suit id, level limit and
/// category from it.
/// </summary>
public class HeroEquipmentConfig
{
	private int type_;

	private int category_;

	private int star_;

	private int suitId_;

	private int levelLimit_;

	private int extraPropNum_;

	private JsonValue extraProps_;

	private JsonValue extraPropRate_;

	private BattleExtraProp mExtraProp;

	private JsonValue mExtraTotalValue;

	private RewardInfo recyclingRewardInfo_;

	private RewardInfo composeCostInfo_;

	private int fusionEquipNum_;

	public HeroEquipmentConfig(JsonValue json)
	{
		this.mExtraTotalValue = json;
		this.type_ = json.Get("type").GetInt();
		this.category_ = json.Get("category").GetInt();
		this.star_ = json.Get("star").GetInt();
		this.suitId_ = json.Get("suitId").GetInt();
		this.levelLimit_ = json.Get("levelLimit").GetInt();
		this.extraPropNum_ = json.Get("extraPropNum").GetInt();
		this.extraPropRate_ = json.Get("extraPropRate");
		this.extraProps_ = json.Get("extraProps");
		// The JSON key is fusionEquipmentNum, which differs from the field and getter names.
		this.fusionEquipNum_ = json.Get("fusionEquipmentNum").GetInt();
		// Both fields are JSON strings holding nested JSON, so each is parsed with ToObjectFromJS
		// first. The reward goes through CreateRewardInfo and the cost through CreateCostInfo.
		this.recyclingRewardInfo_ = RewardInfo.CreateRewardInfo(JsonUtility.ToObjectFromJS(json.Get("recyclingRewardInfo").GetString()));
		this.composeCostInfo_ = RewardInfo.CreateCostInfo(JsonUtility.ToObjectFromJS(json.Get("composeCostInfo").GetString()));
	}

	public int GetFusionEquipNum()
	{
		return this.fusionEquipNum_;
	}

	public RewardInfo GetrecyclingRewardInfo()
	{
		return this.recyclingRewardInfo_;
	}

	public RewardInfo GetComposeCostInfo()
	{
		return this.composeCostInfo_;
	}

	public int GetEquipmentType()
	{
		return this.type_;
	}

	public int GetCategory()
	{
		return this.category_;
	}

	public int GetStar()
	{
		return this.star_;
	}

	public int GetSuitId()
	{
		return this.suitId_;
	}

	public int GetLevelLimit()
	{
		return this.levelLimit_;
	}

	public int GetExtraPropNum()
	{
		return this.extraPropNum_;
	}

	public JsonValue GetExtraPropRate()
	{
		return this.extraPropRate_;
	}

	public JsonValue GetExtraPropJs()
	{
		return this.extraProps_;
	}

	public string GetName()
	{
		return GlobalConfig.GetKnapsackName(this.type_);
	}

	public string GetDesc()
	{
		return GlobalConfig.GetKnapsackDesc(this.type_);
	}

	/// <summary>
	/// Built on first call from the entire row, not only extraProps, through BattleExtraProp.Init.
	/// The row reference is then cleared, so every caller shares this one instance and it is never
	/// rebuilt.
	/// </summary>
	public BattleExtraProp GetExtraProp()
	{
		if (this.mExtraProp == null)
		{
			this.mExtraProp = new BattleExtraProp();
			this.mExtraProp.Init(this.mExtraTotalValue);
			this.mExtraTotalValue = null;
		}
		return this.mExtraProp;
	}
}
