/*
 * Holds one skill level's cost items, value growth list and description, all filled through
 * property setters. Init replaces null lists with empty ones. CostEnough checks each cost item
 * against KnapsackManager, and GetSkillConfig looks up the skill's config by skillId.
 */
using System.Collections.Generic;

public class SkillLevelConfig
{
    public SkillLevelConfig() { }
    public int skillId { get; set; }
    public int level { get; set; }
    
    public string desc { get; set; }

    public List<KnapsackItem> costInfo { get; set; }
    public List<int> levelValueGrowth { get; set; }

    /// <summary>
    /// CostEnough and GetCostItem read costInfo directly, so it must be non-null by then, through
    /// either a setter or this call.
    /// </summary>
    public void Init()
    {
        if (costInfo == null)
        {
            costInfo = new List<KnapsackItem>();
        }

        if (levelValueGrowth == null)
        {
            levelValueGrowth = new List<int>();
        }
    }

    public int GetID()
    {
        return skillId;
    }

    public int GetBaseLevel()
    {
        return level;
    }

    //cosst
    public List<KnapsackItem> GetCostReward()
    {
        return costInfo;
    }

    //成长数据
    public List<int> GetValueGrowth()
    {
        return levelValueGrowth;
    }

    public string GetDesc()
    {
        return desc;
    }

    /// <summary>
    /// Stops at the first item the knapsack lacks; an empty cost list counts as enough.
    /// </summary>
    public bool CostEnough()
    {
        for( int i = 0; i < costInfo.Count; i++ )
        {
            if (KnapsackManager.GetInstance().IsItemEnough(costInfo[i]))
            {
                continue;
            }

            return false;
        }
             
        return true;
    }

    public SkillConfig GetSkillConfig()
    {
        return SkillManager.GetInstance().GetSkillMapByID(skillId);
    }

    /// <summary>
    /// Returns the first cost item whose item type equals t, or null if none does.
    /// </summary>
    public KnapsackItem GetCostItem(int t)
    {
        KnapsackItem costItem = null;
        foreach (KnapsackItem item in costInfo)
        {
            if (item.GetItemType() == t)
            {
                costItem = item;
                break;
            }
        }

        return costItem;
    }
}
