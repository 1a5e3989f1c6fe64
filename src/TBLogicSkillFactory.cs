/*
 * Maps each skill type to the TBLogicSkill subclass that runs it, through one lazily created
 * shared factory. Each skill is built with its info and owning agent. Types with no case fall back
 * to TBNormalSkill, and the special type is resolved by skill id in a second switch.
 */
using Newtonsoft.Json;

public class TBLogicSkillFactory
{

    /// <summary>
    /// Created on the first GetInstance call. The public constructor still allows separate
    /// instances.
    /// </summary>
    private static TBLogicSkillFactory instance_;

    public TBLogicSkillFactory()
    {
    }

    public static TBLogicSkillFactory GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new TBLogicSkillFactory();
        }

        return instance_;
    }

    /// <summary>
    /// 创建相应的技能
    /// </summary>
    /// <returns>The skill.</returns>
    /// <param name="skillInfo">Skill info.</param>
    /// <param name="agent">技能挂载者</param>
    public TBLogicSkill CreateSkill(SkillInfo skillInfo, TBLogicAgent agent)
    {
        SkillType skilltype = skillInfo.GetSkillType();
        TBLogicSkill skill = null;
        switch (skilltype)
        {
            case SkillType.attack:
                skill = new TBNormalAttack(agent, skillInfo);
                break;
            case SkillType.normal:
                skill = new TBNormalSkill(agent, skillInfo);
                break;
            case SkillType.empty:
                skill = new TBEmptySkill(agent, skillInfo);
                break;
            case SkillType.turnAttack:
                skill = new TBTurnAttack(agent, skillInfo);
                break;
            case SkillType.counter:
                skill = new TBCounterSkill(agent, skillInfo);
                break;
            case SkillType.cure:
                skill = new TBCureSkill(agent, skillInfo);
                break;
            case SkillType.attach:
                skill = new TBAttachSkill(agent, skillInfo);
                break;
            case SkillType.baptism:
                skill = new TBBaptismSkill(agent, skillInfo);
                break;
            case SkillType.attachCure:
                skill = new TBAttachCureSkill(agent, skillInfo);
                break;
            case SkillType.talent:
                skill = new TBTalentSkill(agent, skillInfo);
                break;
            case SkillType.revive:
                skill = new TBReviveSkill(agent, skillInfo);
                break;
            case SkillType.halo:
                skill = new TBHaloSkill(agent, skillInfo);
                break;
            case SkillType.embodiment:
                skill = new TBEmbodimentSkill(agent, skillInfo);
                break;
            case SkillType.changeprops:
                skill = new TBChangePropsSkill(agent, skillInfo);
                break;
            // This is the only branch that can leave skill null, because CreateSpecialSkill
            // returns null for ids it does not list.
            case SkillType.special:
                skill = CreateSpecialSkill(agent, skillInfo);
                break;
            case SkillType.buffAddHurt:
                skill = new TBBuffAddHurtSkill(agent, skillInfo);
                break;
            // Unknown skill types still get a normal skill, unlike the buff factory, which returns
            // null for unknown types.
            default:
                skill = new TBNormalSkill(agent, skillInfo);
                break;
        }

        return skill;
    }

    /// <summary>
    /// 特殊技能，对于不能归类的技能使用此接口来处理
    /// </summary>
    /// <returns></returns>
    /// <param name="skillInfo"></param>
    protected TBLogicSkill CreateSpecialSkill(TBLogicAgent agent, SkillInfo skillInfo)
    {
        TBLogicSkill skill = null;
        // Matches by exact id, with several ids sharing one class. An id not listed, such as
        // 700043, returns null.
        switch (skillInfo.GetId())
        {
            case 90001:
                skill = new TBBaptismAndCureSkill(agent, skillInfo);
                break;
            case 700042:
            case 700099:
            case 700349:
                skill = new TBBaptismAndHurtSkill(agent, skillInfo);
                break;
            case 700152:
                skill = new TBTransferSkill(agent, skillInfo);
                break;
            case 700041:
            case 700189:
            case 700229:
            case 700439:
            case 710031:
            case 7002191:
                skill = new TBVampireSkill(agent, skillInfo);
                break;
            // 连续攻击
            case 700271:
                skill = new TBComboAttack(agent, skillInfo);
                break;
        }

        return skill;
    }
}
