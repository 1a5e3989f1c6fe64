/// <summary>
/// 圣物等级配置表
/// </summary>
public class ArtifactLevelConfig
{
    /// <summary>
    /// Together with level, identifies the experience needed for a level of one artifact type.
    /// </summary>
    public int type { get; set; }

    public int level { get; set; }

    public int needExp { get; set; }
}
