/*
 * Holds one enchant level row read from JSON: category, level, the experience needed to upgrade,
 * and battle properties filled from the propType and propVal fields.
 */
using UnityEngine;

public class EquipmentEnchantConfig 
{
	private int mCategory;
	private int mLevel;
	private int mUpgradeExp;
	private BattleProp mBattleProp = new BattleProp(); 

	public EquipmentEnchantConfig (JsonValue json)
	{
		mCategory = json.Get ("category").GetInt ();
		mLevel = json.Get ("level").GetInt ();
		mUpgradeExp = json.Get ("exp").GetInt ();
		mBattleProp.InitPropMore(json,new string [2]{"propType","propVal"});
	}

	public int GetCategory()
	{
		return this.mCategory;
	}

	public int GetLv ()
	{
		return this.mLevel;
	}

	public int GetUpgradeExp ()
	{
		return this.mUpgradeExp;
	}

	public BattleProp GetBattleProp ()
	{
		return this.mBattleProp;
	}
}
