/// <summary>
/// Deals special damage without dodge or crit rolls: valueType selects a flat amount or
/// GetRate(value) times the target's HP attribute, forced hurt still fixes it at 1, and immunity
/// leaves it at 0 while counting the immune buff. Whatever is computed passes through the target's
/// SpecialHurt, and HandlerSkillEffect records that result as the HP offset only when it is
/// non-zero, though it always sets the target id.
/// </summary>
public class TBSkillSpecialAttackEffect : TBSkillEffect
{
    //特殊攻击类
    public TBSkillSpecialAttackEffect()
    {

    }

    //技能效果的处理
    override public TBSkillEvent HandlerSkillEffect(TBLogicAgent castAgent, TBLogicAgent targetAgent, JsonValue valueData, int isMagic, int magicAttackRate, TBSkillEvent skillEvent)
    {
        ValueType valueType = (ValueType)JsonUtility.GetInt(valueData, "valueType", 0);
        int value = JsonUtility.GetInt(valueData, "value", 0);
        int hurt = SpecialAttack(castAgent, targetAgent, value, valueType == ValueType.value, skillEvent);

        skillEvent.SetTarget(targetAgent.GetId());

        if (hurt != 0)
        {
            skillEvent.SetHpOffset(hurt);
        }
        return skillEvent;
    }

    //计算特殊攻击的伤害值
    public int SpecialAttack(TBLogicAgent castAgent, TBLogicAgent targetAgent, int rate, bool isValue = false, TBSkillEvent skillEvent = null)
    {
        int hurt = 0;
        if (!targetAgent.IsImmuneHurt())
        {//不免伤
            if (targetAgent.IsForceHurt())
            {
                hurt = 1;
                TBLogicCountStateBuff buff = targetAgent.GetForceHurtBuff();
                buff.TriggerCount(castAgent, skillEvent);
            }
            else if (isValue)
            {
                hurt = rate;
            }
            else
            {
                hurt = GetChangeAttributeValue(targetAgent, 0, rate, AgentAttributeType.hp);
                //只有燃烧的时候才有这个特殊处理，所以写死了。
                foreach (TBLogicBuff buff in targetAgent.GetBuffList())
                {
                    // Only the first FIRE buff on the target is examined: its extraData, when
                    // present and non-empty, caps hurt at maxhurt, so 500 becomes 300 with maxhurt
                    // 300, and the loop stops after that buff either way.
                    if (buff.GetBuffCategory() == BuffCategory.FIRE)
                    {
                        JsonValue otherdata = buff.GetSkillInfo().GetBuffData().Get("extraData");
                        if (otherdata != null && otherdata.GetString() != string.Empty)
                        {
                            if (hurt > otherdata.Get("maxhurt").GetInt())
                            {
                                hurt = otherdata.Get("maxhurt").GetInt();
                                break;
                            }
                        }
                        break;
                    }
                }
            }
        }
        else
        {//免伤
            TBLogicCountStateBuff countBuff = targetAgent.GetImmuneHurtBuff();
            int immuneBuffNum = 0;
            if (countBuff != null)
            {
                immuneBuffNum = countBuff.TriggerCount(castAgent, skillEvent);
            }
            // skillEvent is optional here, so immunity is recorded only when a caller passes one.
            if (skillEvent != null)
            {
                skillEvent.SetImmuneNum(immuneBuffNum);
                skillEvent.SetImmune(true);
            }
        }
        int attackHurt = targetAgent.SpecialHurt(castAgent, hurt, skillEvent);
        return attackHurt;
    }
}
