/*
 * Absorbs incoming hurt with an hp armor pool and ends the buff when the pool empties. Value buffs
 * use the value itself. For hpRate, the pool is a per-thousand share of hp read with false;
 * otherwise it is a share of the value-type attribute read with true. A rate of 200 on 1000 hp
 * gives 200. Merging recomputes the pool and takes the new life turns.
 */
using System;

public class TBHpArmorBuff : TBLogicBuff
{
    protected int hpArmor_;

    protected bool isValue_;

    public TBHpArmorBuff(TBLogicSkill skill) : base(skill)
    {
        isValue_ = (mValueType == ValueType.value);
        hpArmor_ = value_;
        isSendEvent_ = true;
    }

    public override void MergeBuff(TBLogicBuff buff)
    {
        lifeTurn_ = buff.GetLifeTurns();
        hpArmor_ = GetHpArmor(buff.GetValue());
        SendMerge();
    }

    protected override void DoMount()
    {
        hpArmor_ = GetHpArmor(value_);
    }

    public int OnChangeHurt(int hurt)
    {
        // Returns the hurt left once the pool is gone: a pool of 50 with hurt 80 returns 30.
        int remain = hpArmor_ - hurt;
        if (remain > 0)
        {
            hpArmor_ = remain;
            remain = 0;
        }
        else
        {
            hpArmor_ = 0;
            lifeTurn_ = 0;
        }
        return -remain;
    }

    protected int GetHpArmor(int rate)
    {
        int result = rate;
        if (!isValue_)
        {
            if (mValueType == ValueType.hpRate)
            {
                result = BattleParam.GetInt(mountAgent_.GetAttributeByType(AgentAttributeType.hp, false) * (rate * 1.0 / 1000.0));
            }
            else
            {
                result = BattleParam.GetInt(mountAgent_.GetAttributeByType((AgentAttributeType)mValueType, true) * (double)rate * 1.0 / 1000.0);
            }
        }
        return result;
    }
}
