/*
 * Applies a passive talent straight to the caster. DoCast skips the base cast, changes one
 * attribute, mounts the skill's buff on the caster, logs, and returns null, so no event is
 * produced. The attribute comes from valueType, read once in the constructor, and the amount comes
 * from value, read on each cast.
 */
using UnityEngine;


/// <summary>
/// 天赋技能
/// </summary>
public class TBTalentSkill : TBLogicSkill
{

    protected AgentAttributeType attributeType;
    public TBTalentSkill(TBLogicAgent agent, SkillInfo skillInfo)
        : base(agent, skillInfo)
    {
        attributeType = (AgentAttributeType)JsonUtility.GetInt(skillInfo_.GetSkillValueData(), "valueType", 0);
    }

    public override TBSkillEvent DoCast()
    {
        DoCastImpl();
        MountBuff();

        BJDebug.Log(string.Concat("<size=20><color=white>天赋技能 ", "</color></size>释放者: ", agent_.GetAgentName(), "\n", "技能名称: ", skillInfo_.GetName(),  "\n释放者ID: ", agent_.GetId(), "\n"));
        return null;


    }

    protected override TBSkillEvent DoCastImpl()
    {
        // A value of -1 marks a missing entry and skips the attribute change; DoCast still mounts
        // the buff.
        int valueType = JsonUtility.GetInt(skillInfo_.GetSkillValueData(), "value", -1);
        if (valueType == -1)
        {
            return null;
        }
        switch (attributeType)
        {
            case AgentAttributeType.hp:
				HandlerExtendHpMax(valueType);
                break;
            default:
				HandlerAgentVar(valueType);
                break;

        }
        return null;
    }


	protected void HandlerExtendHpMax(int value)
	{
		int baseHp = agent_.GetAttributeByType(attributeType, false);
		// value is per mille: base HP 2000 with value 150 gives (1 + 0.15) * 2000 = 2300, which is
		// passed to ExtendHpMax.
		baseHp = BattleParam.GetInt((1 + value*1.0/1000) * baseHp);
		agent_.GetInfo().ExtendHpMax(baseHp);
	}
	
	 
	protected void HandlerAgentVar(int value)
	{
		TBSkillChangeVarEffect changeVarEffect = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.changeVar) as TBSkillChangeVarEffect;
		
		// Nothing changes when the factory's effect is not a TBSkillChangeVarEffect.
		if(changeVarEffect != null)
		{
			changeVarEffect.ChangeVarEffectByRate(agent_, value, attributeType);
		}
	}

    protected void MountBuff()
    {
        // The buff is mounted on the caster only, with no rate roll.
        if (skillInfo_.GetBuffType() != BuffType.none)
        {
            TBLogicBuff buff = TBLogicBuffFactory.GetInstance().CreateBuff(this);
            agent_.MountBuff(buff);
        }

    }

}
