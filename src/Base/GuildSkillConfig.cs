/*
 * Holds one guild skill level entry: an id, a level, stat bonuses keyed by name, and the items
 * that level costs. All of these are filled through public setters.
 */
using System.Collections.Generic;
using SystemDelegate;
namespace Base
{
public class GuildSkillConfig
{
    public GuildSkillConfig()
    {

    }

    public int id { get; set; }

    public int level { get; set; }

    public Dictionary<string,int> strengthenInfo { get; set; }

    public List<KnapsackItem> costInfo { get; set; }

    /// <summary>
    /// Init replaces a null cost list with an empty one, so GetCost returns a list after Init runs.
    /// strengthenInfo gets no such default.
    /// </summary>
    public void Init()
    {
        if(costInfo == null)
        {
            costInfo = new List<KnapsackItem>();
        }
    }

    public int GetId()
    {
        return id;
    }
    public int GetLevel()
    {
        return level;
    }
    public List<KnapsackItem> GetCost()
    {
        return costInfo;
    }
    public Dictionary<string,int> GetStrengthenInfo()
    {
        return strengthenInfo;
    }
}
}
