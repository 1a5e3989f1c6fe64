using System.Collections.Generic;

/// <summary>
/// 圣物表
/// </summary>
public class ArtifactConfig
{
    /// <summary>
    /// 圣物ID 同时也代表SummoneID
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 1物理 2魔法
    /// </summary>
    public int type { get; set; }

    /// <summary>
    /// 基础攻击力
    /// </summary>
    public int attack { get; set; }

    /// <summary>
    /// 基础生命
    /// </summary>
    public int hp { get; set; }

    /// <summary>
    /// 基础物防
    /// </summary>
    public int armor { get; set; }

    /// <summary>
    /// 基础魔防
    /// </summary>
    public int magicArmor { get; set; }

    //升级类型 1.强化石 2.经验药水
    public int levelUpType { set; get; }

    /// <summary>
    /// 攻击成长
    /// </summary>
    public int attackGrowth { get; set; }

    /// <summary>
    /// 生命成长
    /// </summary>
    public int hpGrowth { get; set; }

    /// <summary>
    /// 物理防御成长
    /// </summary>
    public int armorGrowth { get; set; }

    /// <summary>
    /// 魔法防御成长
    /// </summary>
    public int magicArmorGrowth { get; set; }

    /// <summary>
    /// 普攻技能id
    /// </summary>
    public int normalSkillId { get; set; }

    /// <summary>
    /// 大招技能id
    /// </summary>
    public int mainSkillId { get; set; }

    /// <summary>
    /// 一键升星材料消耗
    /// </summary>
    public List<KnapsackItem> costInfo { get; set; }

    public void Init()
    {
        // Called after loading so code reading costInfo can iterate it without a null check when
        // the table has no cost entry.
        if (costInfo == null)
        {
            costInfo = new List<KnapsackItem>();
        }
    }

    public string GetName()
    {
        // The display name comes from a language key built from the id, for example id 3 gives
        // "artifact_3_name".
        return LanguageManager.GetInstance().GetText("artifact_" + id + "_name");
    }
}
