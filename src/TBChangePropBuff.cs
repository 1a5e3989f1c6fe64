/// <summary>
/// Changes one or more attributes of the mounted agent by rate through the changeVar effect,
/// applying on mount and reverting the same amounts on unmount. Without extraData it is single mode
/// and changes only its value-type attribute. With extraData it reads attribute index and value
/// pairs into mAllValues. A stronger merge applies only the difference, so unmount still reverts
/// the total.
/// </summary>
public class TBChangePropBuff : TBLogicBuff
{
    protected AgentAttributeType attributeType_;

    protected TBSkillChangeVarEffect skillEffect_;

    protected bool mSingle = true;

    /// <summary>
    /// Apply, revert and merge loops start at index 1, so slot 0 never affects the agent.
    /// </summary>
    protected int[] mAllValues = new int[10];

    public TBChangePropBuff(TBLogicSkill skill) : base(skill)
    {
        InitAttributeData();
        attributeType_ = (AgentAttributeType)mValueType;
        // These writes run after InitAttributeData, so the value-type slot ends up holding value_
        // even in multi mode; doubleArmor writes it into slots 3 and 4.
        if (attributeType_ == AgentAttributeType.doubleArmor)
        {
            mAllValues[3] = value_;
            mAllValues[4] = value_;
        }
        else
        {
            mAllValues[(int)mValueType] = value_;
        }
        skillEffect_ = (TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.changeVar) as TBSkillChangeVarEffect);
    }

    protected override void DoMount()
    {
        ChangeVar(false);
    }

    public override void MergeBuff(TBLogicBuff buff)
    {
        bool isNonNegative = value_ >= 0;
        if (buff.GetValue() > value_ && isNonNegative || buff.GetValue() < value_ && !isNonNegative)
        {
            TBChangePropBuff propBuff = buff as TBChangePropBuff;
            if (propBuff != null)
            {
                if (mSingle)
                {
                    int changeValue = buff.GetValue() - value_;
                    skillEffect_.ChangeVarEffectByRate(mountAgent_, changeValue, attributeType_);
                }
                else
                {
                    // Applies each slot's difference from the incoming buff and adds it to
                    // mAllValues: a slot at 20 against an incoming 35 applies 15 and then holds
                    // 35.
                    int[] offSetAttribute = GetOffSetAttribute(propBuff);
                    for (int i = 1; i < 10; i++)
                    {
                        int offset = offSetAttribute[i];
                        if (offset != 0)
                        {
                            skillEffect_.ChangeVarEffectByRate(mountAgent_, offset, (AgentAttributeType)i);
                        }
                        mAllValues[i] += offSetAttribute[i];
                    }
                }
                value_ = buff.GetValue();
                lifeTurn_ = buff.GetLifeTurns();
                SendMerge();
            }
        }
        else if (buff.GetValue() == value_)
        {
            base.MergeBuff(buff);
        }
    }

    protected override void DoUnMount()
    {
        ChangeVar(true);
    }

    protected void InitAttributeData()
    {
        JsonValue buffData = skillInfo_.GetBuffData();
        JsonValue extraData = buffData.Get("extraData");
        if (extraData != null && !extraData.IsNull())
        {
            JsonValue valueTypes = extraData.Get("valueTypes");
            JsonValue values = extraData.Get("values");
            int value = 0;
            int index = 0;
            mSingle = false;
            // valueTypes and values are parallel arrays; entry i sets slot valueTypes[i] to
            // values[i], so each index must be below 10.
            for (int i = 0; i < valueTypes.GetLength(); i++)
            {
                index = valueTypes.Get(i).GetInt();
                value = values.Get(i).GetInt();
                mAllValues[index] = value;
            }
        }
    }

    protected void ChangeVar(bool isRevert)
    {
        if (mSingle)
        {
            // Revert negates exactly what mounting applied.
            int changeValue = (!isRevert) ? value_ : (-value_);
            skillEffect_.ChangeVarEffectByRate(mountAgent_, changeValue, attributeType_);
        }
        else
        {
            for (int i = 1; i < 10; i++)
            {
                int changeValue2 = (!isRevert) ? mAllValues[i] : (-mAllValues[i]);
                if (changeValue2 != 0)
                {
                    skillEffect_.ChangeVarEffectByRate(mountAgent_, changeValue2, (AgentAttributeType)i);
                }
            }
        }
    }

    protected int[] GetOffSetAttribute(TBChangePropBuff targetBuff)
    {
        int[] array = new int[10];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = targetBuff.mAllValues[i] - mAllValues[i];
        }
        return array;
    }
}
