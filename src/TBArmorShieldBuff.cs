/*
 * Absorbs incoming hurt with an armor pool and ends the buff once the pool is used up. The pool is
 * set on mount either from the buff value directly or as a per-thousand share of an attribute of
 * the mounted agent.
 */
using System;

public class TBArmorShieldBuff : TBLogicBuff
{
    protected int armorValue_;

    protected bool isValue_;

    public TBArmorShieldBuff(TBLogicSkill skill) : base(skill)
    {
        isValue_ = (mValueType == ValueType.value);
        armorValue_ = value_;
        isSendEvent_ = true;
    }

    public override void MergeBuff(TBLogicBuff buff)
    {
        lifeTurn_ = buff.GetLifeTurns();
        armorValue_ = GetArmorShieldValue(buff.GetValue());
        SendMerge();
    }

    protected int GetArmorShieldValue(int rate)
    {
        int result = rate;
        if (!isValue_)
        {
            result = BattleParam.GetInt(mountAgent_.GetAttributeByType((AgentAttributeType)mValueType, true) * (rate * 1.0 / 1000.0));
        }
        return result;
    }

    protected override void DoMount()
    {
        armorValue_ = GetArmorShieldValue(value_);
    }

    public int OnChangeHurt(int hurt)
    {
        // With armor 100, hurt 30 leaves 70 armor and returns 0. Hurt 130 empties the armor, sets
        // lifeTurn_ to 0 and returns the 30 that got through.
        int remain = armorValue_ - hurt;
        if (remain > 0)
        {
            armorValue_ = remain;
            remain = 0;
        }
        else
        {
            armorValue_ = 0;
            lifeTurn_ = 0;
        }
        return -remain;
    }
}
