/*
 * Config row for raising a spirit's star: spirit id, star, step, level cap and the items it costs.
 * After loading, call Init, which replaces a null cost list with an empty one so GetCostInfo and
 * GetCostItem can iterate it.
 */
using System.Collections.Generic;

/// <summary>
/// 精灵进阶升星配置表
/// </summary>
public class EidolonAdvanceStarConfig
{
    public int eidolonId { get; set; }

    public int star { get; set; }
    
    public int step { get; set; }

    public int levelLimit { get; set; }

    public List<KnapsackItem> costInfo { get; set; }


    public void Init()
    {
        if (costInfo == null)
        {
            costInfo = new List<KnapsackItem>(); 
        }
    }
    
    public int GetId()
    {
        return eidolonId;
    }

    public int GetStar()
    {
        return star;
    }

    public int GetStep()
    {
        return step;
    }

    public List<KnapsackItem> GetCostInfo()
    {
        return costInfo;
    }

    //格式化字符串
    public string GetKeyFormat()
    {
        // Key of spirit id and star, e.g. 1001 and 3 give "1001_3".
        return eidolonId.ToString() + "_" + star.ToString();
    }

    public int GetLevelLimit()
    {
        return levelLimit;
    }

    /// <summary>
    /// Returns the first cost entry whose item type equals t, or null when none matches.
    /// </summary>
    public KnapsackItem GetCostItem(int t)
    {
        KnapsackItem k = null;
        for (int i = 0; i < costInfo.Count; i++)
        {
            if (costInfo[i].GetItemType() == t)
            {
                k = costInfo[i];
                break;
            }
        }
 
        return k;
    }
}
