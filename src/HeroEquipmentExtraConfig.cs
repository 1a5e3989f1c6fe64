/// <summary>
/// Holds an extra bonus row for one suit and category, with a step. Its BattleExtraProp is built
/// from the whole row on first request, and the row is then dropped.
/// </summary>
public class HeroEquipmentExtraConfig
{
	private int mSuitId;

	private int mCategory;

	private int mStep;

	private BattleExtraProp mExtraProp;

	private JsonValue mExtraTotalValue;

	public HeroEquipmentExtraConfig(JsonValue json)
	{
		this.mExtraTotalValue = json;
		this.mSuitId = json.Get("suitId").GetInt();
		this.mCategory = json.Get("category").GetInt();
		this.mStep = json.Get("step").GetInt();
	}

	/// <summary>
	/// Suit 502, category 3 gives "502_3". The step is not part of the key.
	/// </summary>
	public string GetKey()
	{
		return this.mSuitId.ToString() + "_" + this.mCategory.ToString();
	}

	public int GetStep()
	{
		return this.mStep;
	}

	public BattleExtraProp GetExtraProp()
	{
		if (this.mExtraProp == null)
		{
			this.mExtraProp = new BattleExtraProp();
			this.mExtraProp.Init(this.mExtraTotalValue);
			// Cleared after the build, so the cached prop object is the only source from then on.
			this.mExtraTotalValue = null;
		}
		return this.mExtraProp;
	}
}
