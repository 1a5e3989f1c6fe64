/*
 * Changes the caster's own attributes by rate when it triggers, and returns no event. It either
 * applies one value to one attribute type or, when extraData is present, applies a list of type
 * and value pairs kept in mAllValues. The trigger is limited to events from the caster's own side
 * or from the other side, as chosen by findTargetType.
 */
using System;
using UnityEngine;

/// <summary>
/// 改变属性触发技能
/// </summary>
public class TBChangePropsSkill : TBLogicSkill
{
    protected AgentAttributeType attributeType_;
    protected TBSkillChangeVarEffect skillEffect_;
    protected ValueType mValueType;
    protected bool isTeamMateDead;
    protected int value_;
    protected bool mSingle = true;
    /// <summary>
    /// Indexed by attribute type number; entries stay 0 unless the skill data sets them.
    /// </summary>
    protected int[] mAllValues = new int[15];

    public TBChangePropsSkill(TBLogicAgent agent, SkillInfo skillInfo) : base(agent, skillInfo)
    {
        InitAttributeData();
        attributeType_ = (AgentAttributeType)mValueType;
        // Runs after InitAttributeData, so the slot for mValueType ends up holding value_ even in
        // list mode.
        mAllValues[(int)mValueType] = value_;
        skillEffect_ = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.changeVar) as TBSkillChangeVarEffect;
    }

    public override bool CanTriggerSkill(TBSkillEvent skillEvent)
    {
        if (skillEvent != null)
        {
            // True when the event's side matches the caster's; the trigger passes only if this
            // equals isTeamMateDead.
            bool teamMateIsDead = skillEvent.IsAttack() == agent_.IsAttack();

            if (teamMateIsDead != isTeamMateDead)
            {
                return false;
            }
        }

        return base.CanTriggerSkill(skillEvent);
    }

    protected override TBSkillEvent DoCastImpl()
    {
        ChangeProp();
        return null;
    }

    public override TBSkillEvent DoCastImpl(TBSkillEvent skillEvent)
    {
        ChangeProp();
        return null;
    }

    protected void ChangeProp()
    {
        if (mSingle)
        {
            int v = value_;
            skillEffect_.ChangeVarEffectByRate(agent_, v, attributeType_);
        }
        else
        {
            // Only slots 1 to 9 are read, and zero entries are skipped; for example, valueTypes
            // [2,5] with values [10,-5] changes attributes 2 and 5.
            for (int i = 1; i < 10; ++i)
            {
                int v = mAllValues[i];
                if(v != 0)
                {
                    skillEffect_.ChangeVarEffectByRate(agent_, v, (AgentAttributeType)i);
                }
            }
        }
    }

    protected void InitAttributeData()
    {
        JsonValue data = skillInfo_.GetSkillValueData();

        JsonValue extraData = data.Get("extraData");

        if (extraData != null && !extraData.IsNull())
        {
            JsonValue types = extraData.Get("valueTypes");
            JsonValue values = extraData.Get("values");

            int v = 0;
            int t = 0;

            mSingle = false;

            for (int i = 0; i < types.GetLength(); i++)
            {
                t = types.Get(i).GetInt();
                v = values.Get(i).GetInt();

                mAllValues[t] = v;
            }
        }

        mValueType = (ValueType)JsonUtility.GetInt(data, "valueType");
        value_ = JsonUtility.GetInt(data, "value");
        // A missing findTargetType counts as 4.
        isTeamMateDead = JsonUtility.GetInt(data, "findTargetType", 4) == 4;
    }
}
