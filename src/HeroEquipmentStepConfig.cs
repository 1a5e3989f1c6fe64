/*
 * Holds one equipment step row filled through public setters. Init must run after they are set: it
 * replaces a null cost list with an empty one and builds the base BattleProp from propType and the
 * string form of propVal.
 */
using System.Collections.Generic;
public class HeroEquipmentStepConfig
{
	private BattleProp basePropInfo;

	public int equipmentId
	{
		get;
		set;
	}

	public int maxStep
	{
		get;
		set;
	}

	public int propType
	{
		get;
		set;
	}

	public int propVal
	{
		get;
		set;
	}

	public int step
	{
		get;
		set;
	}

	public List<KnapsackItem> costInfo
	{
		get;
		set;
	}

	public void Init()
	{
		if (this.costInfo == null)
		{
			this.costInfo = new List<KnapsackItem>();
		}
		this.basePropInfo = new BattleProp();
		this.basePropInfo.InitProp(this.propType, this.propVal.ToString());
	}

	/// <summary>
	/// The key is only the equipment id, so rows for different steps of one equipment share it.
	/// </summary>
	public int GetKey()
	{
		return this.equipmentId;
	}

	public int GetStep()
	{
		return this.step;
	}

	public int GetMaxStep()
	{
		return this.maxStep;
	}

	public BattleProp GetBasePropInfo()
	{
		return this.basePropInfo;
	}

	public List<KnapsackItem> GetCostInfo()
	{
		return this.costInfo;
	}
}
