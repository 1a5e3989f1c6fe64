using System.Collections.Generic;

/// <summary>
/// 圣物进阶表
/// </summary>
public class ArtifactStepConfig
{
    public int id { get; set; }

    public int step { get; set; }

    /// <summary>
    /// 所需要的经验
    /// </summary>
    public int needExp { get; set; }

    /// <summary>
    /// 等级上限
    /// </summary>
    public int levelLimit { get; set; }

    /// <summary>
    /// 布阵技能信息
    /// </summary>
    public List<ArtifactSkillInfo> placeSkillInfo { get; set; }

    /// <summary>
    /// 全属性加成，千分比
    /// </summary>
    public int allPropRate { get; set; }

    /// <summary>
    /// Gives an empty list when the data has no skill entry, so iteration never sees null.
    /// </summary>
    public void Init()
    {
        if (placeSkillInfo == null)
        {
            placeSkillInfo = new List<ArtifactSkillInfo>();
        }
    }
}
