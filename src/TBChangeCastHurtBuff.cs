/// <summary>
/// Supplies a cast hurt rate only when the target passes the filter read from extraData. The none
/// filter always applies, the debuff filter needs any debuff, and other filters become a buff
/// category the target must carry. Merging takes the newer value and turns when it is stronger in
/// the current sign; equal values use the base merge, and weaker ones are ignored.
/// </summary>
public class TBChangeCastHurtBuff : TBLogicBuff
{
   protected FilterType filterType_;

    public TBChangeCastHurtBuff(TBLogicSkill skill) : base(skill)
    {
        filterType_ = (FilterType)JsonUtility.GetInt(skillInfo_.GetBuffData(), "extraData", 0);
    }

    public int GetCastHurtRate(TBLogicAgent targetAgent)
    {
        int result = 0;
        if(FilterType.none != filterType_)
        {
            if(FilterType.debuff == filterType_)
            {
                if(targetAgent.HasDebuff())
                {
                    result = value_;
                }
            }
            else
            {
                BuffCategory buffCategory = TBFindTargetStrategy.GetInstance().ConvertBuffCategory(filterType_);
                if (targetAgent.HasBuffCategory(buffCategory))
                {
                    result = value_;
                }
            }
        }
        else
        {
            result = value_;
        }
        return result;
    }

    public override void MergeBuff(TBLogicBuff buff)
    {
        bool isNonNegative = (value_ >= 0);
        if ((buff.GetValue() > value_ && isNonNegative) || (buff.GetValue() < value_ && !isNonNegative))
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
}
