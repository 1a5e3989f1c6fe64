/// <summary>
/// 战斗技能
/// </summary>
public class BattleSkill
{
    private const string SKILL_ICON_PR = "skill_icon_atlas";

    private const string SKILL_GRAY_ICON_PR = "skill_icon_gray_atlas";
    private const int ICON_PIC_NUM_COUNT = 36;

    private int star_;
    private int level_;
    private SkillConfig skillConfig_;

    private int skillId_ = -1;

    public BattleSkill()
    {

    }

    /// <summary>
    /// Leaves the skill unlearned: level 0 makes IsLearn false and star -1 marks that no star has
    /// been assigned.
    /// </summary>
    public BattleSkill(int skillid)
    {
        SkillConfig skillConfig = SkillManager.GetInstance().GetSkillMapByID(skillid);

        skillId_ = skillid;
        level_ = 0;
        star_ = -1;

        skillConfig_ = SkillManager.GetInstance().GetSkillMapByID(skillId_);
    }

    /// <summary>
    /// Built from server data; star_ is not read here, so it stays at its previous value (0 for a
    /// new instance).
    /// </summary>
    public void Init(JsonValue skillJson)
    {
        skillId_ = skillJson.Get("skillId").GetInt();
        level_ = skillJson.Get("level").GetInt();

        skillConfig_ = SkillManager.GetInstance().GetSkillMapByID(skillId_);
    }

    /// <summary>
    /// A level of 0 leaves level_ unchanged rather than resetting it, so re-initialising never
    /// downgrades a learned skill.
    /// </summary>
    public void Init(int skillId, int star, int level = 0)
    {
        skillId_ = skillId;
        star_ = star;
        if (level != 0)
        {
            level_ = level;
        }

        skillConfig_ = SkillManager.GetInstance().GetSkillMapByID(skillId_);
    }

    /// <summary>
    /// 获取技能id
    /// </summary>
    public int GetSkillID()
    {
        return skillId_;
    }

    /// <summary>
    /// 获取技能配置
    /// </summary>
    public SkillConfig GetSkillConfig()
    {
        return skillConfig_;
    }

    ///<summary>
    ///是否是主动技
    ///</summary>
    public bool IsMain()
    {
        return skillConfig_.IsMain();
    }

    ///<summary>
    ///是否是附加技
    ///</summary>
    public bool IsAttached()
    {
        return skillConfig_.IsAttached();
    }

    ///<summary>
    ///技能是否已学习
    ///</summary>
    public bool IsLearn()
    {
        if (level_ <= 0)
        {
            return false;
        }

        return true;
    }

    //格式化字符串
    public string GetKeyFormat()
    {
        return skillId_ + "_" + star_;
    }

    public int GetStar()
    {
        return star_;
    }

    public int GetLevel()
    {
        return level_;
    }

    /// <summary>
    /// 获取指定图集
    /// </summary>
    public static string GetAtlas(bool isGray)
    {
        return isGray ? SKILL_GRAY_ICON_PR : SKILL_ICON_PR;
    }
}
