/// <summary>
/// Heals a target: the base amount is value itself when valueType is none, or GetRate(value) times
/// the caster's attribute of type valueType; the bonus is magicAttackRate flat when isMagic is
/// none, or GetRate(magicAttackRate) times the caster's attribute of type isMagic. The sum is
/// adjusted by the target's be-cure rate through BattleParam and applied with OnCure, and the
/// amount OnCure returns, not the requested one, is recorded as the event's HP offset for the
/// target.
/// </summary>
public class TBSkillNormalCureEffect : TBSkillEffect
{
    //普通治疗类
    public TBSkillNormalCureEffect()
    {

    }

    //技能效果的处理
    override public TBSkillEvent HandlerSkillEffect(TBLogicAgent castAgent, TBLogicAgent targetAgent, JsonValue valueData, int isMagic, int magicAttackRate, TBSkillEvent skillEvent)
    {
        int valueType = JsonUtility.GetInt(valueData, "valueType", 0);
        int target = 0;
        int value = JsonUtility.GetInt(valueData, "value", 0);

        if (valueType != (int)AgentAttributeType.none)
        {
            int result = castAgent.GetAttributeByType((AgentAttributeType)valueType, true);
            target = BattleParam.GetInt(battleParam_.GetRate(value) * result);
        }
        else
        {
            target = value;
        }

        if (isMagic == (int)AgentAttributeType.none)
        {
            target += magicAttackRate;
        }
        else
        {
            int result = castAgent.GetAttributeByType((AgentAttributeType)isMagic, true);
            result = BattleParam.GetInt(battleParam_.GetRate(magicAttackRate) * result);
            target += result;
        }
        return CureAgent(castAgent, targetAgent, target, skillEvent);
    }

    //治疗目标
    protected TBSkillEvent CureAgent(TBLogicAgent castAgent, TBLogicAgent targetAgent, int addValue, TBSkillEvent skillEvent)
    {
        addValue = CureAgent(targetAgent.GetInfo().GetBeCureRate(), addValue);
        int truthValue = targetAgent.OnCure(castAgent, addValue);
        skillEvent.SetTarget(targetAgent.GetId());
        skillEvent.SetHpOffset(truthValue);
        return skillEvent;
    }

    //计算治疗值
    protected int CureAgent(int beCureRate, int addValue)
    {
        int hurt = battleParam_.CalCuerAddHp(beCureRate, addValue);
        return hurt;
    }
}
