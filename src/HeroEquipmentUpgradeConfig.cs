/// <summary>
/// Holds one equipment upgrade row keyed by the equipment id as a string. The raw JSON is kept for
/// the object's lifetime, because the base props (BattleProp.Init) and the cost (RewardInfo
/// constructor) are each built from the whole row on first request and then cached.
/// </summary>
public class HeroEquipmentUpgradeConfig
{
	private int equipmentId_;

	private int level_;

	private int maxStep_;

	private BattleProp basePropInfo_;

	private RewardInfo costInfo_;

	private JsonValue mEquipJson;

	public HeroEquipmentUpgradeConfig(JsonValue json)
	{
		this.mEquipJson = json;
		this.equipmentId_ = json.Get("equipmentId").GetInt();
		this.level_ = json.Get("level").GetInt();
		this.maxStep_ = json.Get("maxStep").GetInt();
	}

	public string GetKey()
	{
		return this.equipmentId_.ToString();
	}

	public int GetLevel()
	{
		return this.level_;
	}

	/// <summary>
	/// Returns maxStep, which is read from the maxStep key.
	/// </summary>
	public int GetStep()
	{
		return this.maxStep_;
	}

	public BattleProp GetBasePropInfo()
	{
		if (this.basePropInfo_ == null)
		{
			this.basePropInfo_ = new BattleProp();
			this.basePropInfo_.Init(this.mEquipJson);
		}
		return this.basePropInfo_;
	}

	public RewardInfo GetCostInfo()
	{
		if (this.costInfo_ == null)
		{
			this.costInfo_ = new RewardInfo(this.mEquipJson);
		}
		return this.costInfo_;
	}
}
