/// <summary>
/// Holds one equipment fusion row: type, star, raw extraProps and a cost parsed from the
/// fusionCostInfo JSON string. Name and description are looked up in GlobalConfig by type. The
/// whole row is kept only until GetExtraProp first builds a BattleExtraProp from its
/// propType/propVal fields.
/// </summary>
public class HeroEquipFusionConfig
{
	private int type_;

	private int star_;

	private JsonValue extraProps_;

	private BattleExtraProp mExtraProp;

	private JsonValue mExtraTotalValue;

	private RewardInfo funsionCostInfo_;

	public HeroEquipFusionConfig(JsonValue json)
	{
		this.mExtraTotalValue = json;
		this.type_ = json.Get("type").GetInt();
		this.star_ = json.Get("star").GetInt();
		this.extraProps_ = json.Get("extraProps");
		this.funsionCostInfo_ = RewardInfo.CreateCostInfo(JsonUtility.ToObjectFromJS(json.Get("fusionCostInfo").GetString()));
	}

	public RewardInfo GetFunsionCostInfo()
	{
		return this.funsionCostInfo_;
	}

	public int GetEquipmentType()
	{
		return this.type_;
	}

	public int GetStar()
	{
		return this.star_;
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

	public BattleExtraProp GetExtraProp()
	{
		if (this.mExtraProp == null)
		{
			this.mExtraProp = new BattleExtraProp();
			this.mExtraProp.InitProp(this.mExtraTotalValue, "propType", "propVal");
			// Releases the raw row after the one-time build. Every later call returns the cached
			// instance, and the row cannot be read again.
			this.mExtraTotalValue = null;
		}
		return this.mExtraProp;
	}
}
