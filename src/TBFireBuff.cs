/*
 * Damages the mounted agent on each settle through the specialSkillAttack effect, adjusted by fire
 * halos when the buff category is FIRE. For a rate buff, the halo total is converted by the
 * battle's rate, scales value_, and is added to value_. For a value buff, it is added directly.
 * Merging keeps only a larger value, and settle always returns false.
 */
using System;

public class TBFireBuff : TBLogicBuff
{
    private TBSkillSpecialAttackEffect skillEffect;

    public TBFireBuff(TBLogicSkill skill) : base(skill)
    {
        skillEffect = (TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.specialSkillAttack)
            as TBSkillSpecialAttackEffect);
    }

    public override void MergeBuff(TBLogicBuff buff)
    {
        if (buff.GetValue() > value_)
        {
            value_ = buff.GetValue();
            lifeTurn_ = buff.GetLifeTurns();
            SendMerge();
        }
        else if (buff.GetValue() == value_)
        {
            base.MergeBuff(buff);
        }
    }
    protected override bool OnSettleBuffImpl()
    {
        int damage = 0;
        if (buffCategory_ == BuffCategory.FIRE)
        {
            damage = battle_.GetHaloManager().GetFireOffsetRate(mountAgent_);
        }
        if (mValueType == ValueType.rate)
        {
            damage = BattleParam.GetInt(value_ * battle_.GetBattleParam().GetRate(damage)) + value_;
        }
        else
        {
            damage += value_;
        }
        TBSkillEvent skillEvent = new TBSkillEvent(castAgent_.GetId(), TBEventType.buffPlay, buffKind_);
        // The fourth argument tells SpecialAttack whether the damage is a flat value.
        int hpOffset = skillEffect.SpecialAttack(castAgent_, mountAgent_, damage, mValueType == ValueType.value, skillEvent);
        if (hpOffset != 0)
        {
            skillEvent.SetHpOffset(hpOffset);
        }
        skillEvent.SetTarget(mountAgent_.GetId());
        battle_.SendEvent(skillEvent, true, true);
        return false;
    }
}
