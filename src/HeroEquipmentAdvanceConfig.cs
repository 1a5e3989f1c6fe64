/*
 * Holds one equipment advance row identified by level and step. Its props come lazily from
 * GetExtraProp, which reads propType/propVal pairs from the whole row through
 * BattleProp.InitPropMore and then releases the row.
 */
using System.Collections.Generic;
public class HeroEquipmentAdvanceConfig
{
	private int level;

	private int step;

	private int attack;

	private int armor;

	private int hp;

	private int magicAttack;

	private int magicArmor;

	private Dictionary<string, int> mPropMaps;

	private BattleProp mExtraProp;

	private JsonValue mExtraTotalValue;

	public HeroEquipmentAdvanceConfig(JsonValue json)
	{
		this.mExtraTotalValue = json;
		this.level = json.Get("level").GetInt();
		this.step = json.Get("step").GetInt();
		this.mPropMaps = new Dictionary<string, int>();
	}

	public static Dictionary<string, string> GetInitPropMap()
	{
		return new Dictionary<string, string>
		{

		};
	}

	/// <summary>
	/// Forces the lazy build, so the first call here consumes mExtraTotalValue just as a direct
	/// GetExtraProp call would. The map comes from the built BattleProp.
	/// </summary>
	public Dictionary<string, string> GetAllPropMap()
	{
		return this.GetExtraProp().GetPropMap();
	}

	public int GetLevel()
	{
		return this.level;
	}

	public int GetStep()
	{
		return this.step;
	}

	public int GetAttack()
	{
		return this.attack;
	}

	public int GetArmor()
	{
		return this.armor;
	}

	public int GetHp()
	{
		return this.hp;
	}

	public int GetMagicAttack()
	{
		return this.magicAttack;
	}

	public int GetMagicArmor()
	{
		return this.magicArmor;
	}

	public BattleProp GetExtraProp()
	{
		if (this.mExtraProp == null)
		{
			this.mExtraProp = new BattleProp();
			this.mExtraProp.InitPropMore(this.mExtraTotalValue, "propType", "propVal");
			// Cleared after the single build, so GetExtraProp must stay the only reader of
			// mExtraTotalValue.
			this.mExtraTotalValue = null;
		}
		return this.mExtraProp;
	}
}
