/// <summary>
/// 圣物技能信息
/// </summary>
public class ArtifactSkillInfo
{
    /// <summary>
    /// Pairs a skill with the level it is granted at.
    /// </summary>
    public int skillId { get; set; }

    public int level { get; set; }
}
