/// <summary>
/// Plain record of a skill id, a level and a float rate, each exposed through a matching getter.
/// </summary>
public class SkillLevelRateConfig
{
    public SkillLevelRateConfig() { }

    public int skillId { get; set; }

    public int level { get; set; }

    public float levelRate { get; set; }

    public int GetSkillID()
    {
        return skillId;
    }

    public int GetRoleLv()
    {
        return level;
    }

    public float GetSkillLvRate()
    {
        return levelRate;
    }
}
