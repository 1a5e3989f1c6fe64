/*
 * Config row for one level of a spirit talent, found in EidolonManager by prop type and level. It
 * holds the strengthen amount, the cost items and a name key. After loading, call Init, which
 * replaces a null cost list with an empty one. EidolonGiftInfo reads the first cost entry as the
 * price and sums strengthen across levels.
 */
using System.Collections.Generic;

/// <summary>
/// 精灵属性奖励信息
/// </summary>
public class EidolonGiftPropConfig
{
    public int level { get; set; }

     public int propType { get; set; }

     
     public int strengthen { get; set; }

     
     public List<KnapsackItem> costInfo { get; set; }

     
     public string nameKey { get; set; }

    public void Init()
    {
        if (costInfo == null)
        {
            costInfo = new List<KnapsackItem>(); 
        }
    }

    public string GetNmaeKey()
    {
        return nameKey;
    }

    public int GetLevel()
    {
        return level;
    }

    public int GetPropType()
    {
        return propType;
    }

    public int GetStrengthen()
    {
        return strengthen;
    }

    public List<KnapsackItem> GetCostInfo()
    {
        return costInfo;
    }


    
}
