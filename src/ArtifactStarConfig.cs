using System.Collections.Generic;

/// <summary>
/// 圣物升星表
/// </summary>
public class ArtifactStarConfig
{
    public int id { get; set; }

    /// <summary>
    /// 星级
    /// </summary>
    public int star { get; set; }

    /// <summary>
    /// 加成攻击
    /// </summary>
    public int attack { get; set; }

    /// <summary>
    /// 加成生命
    /// </summary>
    public int hp { get; set; }

    /// <summary>
    /// 加成物防
    /// </summary>
    public int armor { get; set; }

    /// <summary>
    /// 加成魔防
    /// </summary>
    public int magicArmor { get; set; }

    /// <summary>
    /// 助战加成比例，千分比
    /// </summary>
    public int assistRate { get; set; }

    /// <summary>
    /// 加强技能等级
    /// </summary>
    public int normalSkillLevel { get; set; }

    /// <summary>
    /// 加强技能等级
    /// </summary>
    public int mainSkillLevel { get; set; }

    /// <summary>
    /// 一键升星材料消耗
    /// </summary>
    public List<KnapsackItem> costInfo { get; set; }

    /// <summary>
    /// Gives an empty list when the data has no cost entry, so iteration never sees null.
    /// </summary>
    public void Init()
    {
        if (costInfo == null)
        {
            costInfo = new List<KnapsackItem>();
        }
    }
}
