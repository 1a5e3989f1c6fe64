/*
 * Holds one hero star-advancement row whose public properties are filled through their setters,
 * then read through plain getters. Init must run once the properties are set so the cost list is
 * never null. GetKey and its static twin FormatKey build the same lookup key, so a caller can find
 * a row from raw values without an instance.
 */
using System.Collections.Generic;
using UnityEngine;
public class HeroAdvanceStarConfig
{
	public int heroId
	{
		get;
		set;
	}

	public int levelLimit
	{
		get;
		set;
	}

	public int star
	{
		get;
		set;
	}

	public int step
	{
		get;
		set;
	}

	public string starDesc
	{
		get;
		set;
	}

	public string desc
	{
		get;
		set;
	}

	public List<KnapsackItem> costInfo
	{
		get;
		set;
	}

	public int advancePropType
	{
		get;
		set;
	}

	public int mirrorLevelLimit
	{
		get;
		set;
	}

	public Dictionary<string, int> mirrorStrengthenInfo
	{
		get;
		set;
	}

	public bool needBattle
	{
		get;
		set;
	}

	/// <summary>
	/// Replaces a null costInfo with an empty list so GetCostItem and users of GetCostInfo can
	/// iterate it. A list that is already set is kept as it is.
	/// </summary>
	public void Init()
	{
		if (costInfo == null)
		{
			costInfo = new List<KnapsackItem>();
		}
	}

	public int GetId()
	{
		return heroId;
	}

	public int GetLevelLimit()
	{
		return levelLimit;
	}

	public bool IsNeedBattle()
	{
		return needBattle;
	}

	public Dictionary<string, int> GetMirrorStrength()
	{
		return mirrorStrengthenInfo;
	}

	public int GetMirrorLevelLimit()
	{
		return mirrorLevelLimit;
	}

	public int GetStar()
	{
		return star;
	}

	public int GetStep()
	{
		return step;
	}

	public string GetStarDesc()
	{
		return starDesc;
	}

	public string GetDesc()
	{
		return desc;
	}

	public List<KnapsackItem> GetCostInfo()
	{
		return costInfo;
	}

	public int GetAdvancePropType()
	{
		return advancePropType;
	}

	/// <summary>
	/// Builds "heroId_star": hero 1001 at star 3 gives "1001_3". Step and the other fields are not
	/// part of the key.
	/// </summary>
	public string GetKey()
	{
		return string.Concat(new string[]
		{
			heroId.ToString(),
			"_",
			star.ToString()
		});
	}

	public static string FormatKey(int heroId, int star)
	{
		return string.Concat(new string[]
		{
			heroId.ToString(),
			"_",
			star.ToString()
		});
	}

	/// <summary>
	/// Linear scan that returns the first cost item whose item type equals t, or null when none
	/// matches. A foreach over a null costInfo would throw, hence Init.
	/// </summary>
	public KnapsackItem GetCostItem(int t)
	{
		KnapsackItem result = null;
		foreach (KnapsackItem current in this.costInfo)
		{
			if (current.GetItemType() == t)
			{
				result = current;
				break;
			}
		}
		return result;
	}
}
