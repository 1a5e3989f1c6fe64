/*
 * Holds one equipment enchant row identified by level and an enchant level. Its props are built
 * lazily from the row's propType/propVal pairs through BattleProp.InitPropMore, after which the
 * row is released.
 */
using System.Collections.Generic;
public class HeroEquipmentEnchantConfig
{
	private int level;

	private int enchantLevel;

	private int attack;

	private int armor;

	private int hp;

	private int magicAttack;

	private int magicArmor;

	private Dictionary<string, int> mPropMaps;

	private BattleProp mExtraProp;

	private JsonValue mExtraTotalValue;

	public HeroEquipmentEnchantConfig(JsonValue json)
	{
		this.mExtraTotalValue = json;
		// The enchant level is stored under the JSON key step, not enchantLevel.
		this.enchantLevel = json.Get("step").GetInt();
		this.level = json.Get("level").GetInt();
		this.mPropMaps = new Dictionary<string, int>();
	}

	/// <summary>
	/// Triggers the lazy build on first use and returns the map of the built BattleProp.
	/// </summary>
	public Dictionary<string, string> GetAllPropMap()
	{
		return this.GetExtraProp().GetPropMap();
	}

	public int GetLevel()
	{
		return this.level;
	}

	public int GetEnchantLevel()
	{
		return this.enchantLevel;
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
			// Released after the single build; later calls return the cached BattleProp.
			this.mExtraTotalValue = null;
		}
		return this.mExtraProp;
	}
}
