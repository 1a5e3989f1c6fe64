/*
 * Holds one equipment row identified by level and a star read from the JSON key step. Its props
 * are built lazily from the row's propType/propVal pairs through BattleProp.InitPropMore, after
 * which the row is released.
 */
using System.Collections.Generic;
public class HeroEquipmentPithyConfig
{
	private int level;

	private int star;

	private int attack;

	private int armor;

	private int hp;

	private int magicAttack;

	private int magicArmor;

	private Dictionary<string, int> mPropMaps;

	private BattleProp mExtraProp;

	private JsonValue mExtraTotalValue;

	public HeroEquipmentPithyConfig(JsonValue json)
	{
		this.mExtraTotalValue = json;
		this.level = json.Get("level").GetInt();
		// The star is read from the step key, not a star key.
		this.star = json.Get("step").GetInt();
		this.mPropMaps = new Dictionary<string, int>();
	}

	public static Dictionary<string, int> GetInitPropMap()
	{
		return new Dictionary<string, int>
		{

		};
	}

	/// <summary>
	/// Returns mPropMaps directly. Unlike the advance and enchant configs, it does not trigger or
	/// read the lazy GetExtraProp build.
	/// </summary>
	public Dictionary<string, int> GetAllPropMap()
	{
		return this.mPropMaps;
	}

	public int GetLevel()
	{
		return this.level;
	}

	public int GetStar()
	{
		return this.star;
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
			// Released after the single build; the cached BattleProp serves every later call.
			this.mExtraTotalValue = null;
		}
		return this.mExtraProp;
	}
}
