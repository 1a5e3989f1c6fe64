/*
 * Applies damage, with the valueType and value fields of the skill data choosing the path. Any
 * type other than absolutely is reinterpreted as an agent attribute and handled by the
 * one-attribute handler, while absolutely uses the other handler. Missing fields read as 0.
 */
using System;
using UnityEngine;

/// <summary>
/// 伤害效果
/// </summary>
public class TBSkillAttackEffect : TBSkillEffect
{

    public TBSkillAttackEffect()
        : base()
    {


    }



    public override TBSkillEvent HandlerSkillEffect(TBLogicAgent castAgent, TBLogicAgent targetAgent,  JsonValue valueData, int isMagic, int magicAttackRate, TBSkillEvent skillEvent)
    {
        ValueType valueType = (ValueType)JsonUtility.GetInt(valueData, "valueType", 0);
        int value = JsonUtility.GetInt(valueData, "value", 0);
        if (valueType != ValueType.absolutely)
        {
            // Cast by number, so ValueType and AgentAttributeType must keep matching values.
            AgentAttributeType skillValueType = (AgentAttributeType)valueType;
            return HandlerSkillAttackOneEffect(castAgent, targetAgent, value, skillEvent, isMagic, magicAttackRate, skillValueType);
        }
        return HandlerSkillAttackTwoEffect(castAgent, targetAgent, isMagic, magicAttackRate, value, skillEvent);
    }

 

}
