/// <summary>
/// Changes one attribute only while the mounted agent's hp is below a threshold. On mount it
/// computes both the change amount and the hp limit through the changeVar skill effect; the limit
/// uses extraData as a rate, defaulting to 1000. GetChangePropValue returns the change for the
/// buff's own attribute type while hp is below the limit, and 0 otherwise.
/// </summary>
public class TBAutoAjustPropBuff : TBLogicBuff
{
    protected int changeVar;

    protected int limitHp;

    protected TBSkillChangeVarEffect skillEffect_;

    public TBAutoAjustPropBuff(TBLogicSkill skill) : base(skill)
    {
        skillEffect_ = (TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.changeVar) as TBSkillChangeVarEffect);
    }

    protected override void DoMount()
    {
        changeVar = skillEffect_.GetChangeAttributeValue(mountAgent_, changePropValue_, value_, (AgentAttributeType)mValueType);
        int limitRate = JsonUtility.GetInt(skillInfo_.GetBuffData(), "extraData", 1000);
        limitHp = skillEffect_.GetChangeAttributeValue(mountAgent_, 0, limitRate, AgentAttributeType.hp);
    }

    public int GetChangePropValue(AgentAttributeType attributeType)
    {
        if (attributeType == (AgentAttributeType)mValueType && CanChangeProp())
        {
            return changeVar;
        }
        return 0;
    }

    protected bool CanChangeProp()
    {
        return mountAgent_.GetAttributeByType(AgentAttributeType.hp) < limitHp;
    }
}
