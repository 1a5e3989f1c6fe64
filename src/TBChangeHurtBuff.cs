/// <summary>
/// Adds its value to the mounted agent's hurt rate on mount and subtracts it on unmount. A stronger
/// merge applies only the difference: going from 100 to 150 adds 50, so unmounting with the new
/// value removes exactly the 150 applied in total.
/// </summary>
public class TBChangeHurtBuff : TBLogicBuff
{
    public TBChangeHurtBuff(TBLogicSkill skill) : base(skill)
    {
    }
    protected override void DoMount()
    {
        mountAgent_.ChangeHurtRate(value_);
    }

    public override void MergeBuff(TBLogicBuff buff)
    {
        bool isNonNegative = value_ >= 0;
        if((buff.GetValue() > value_ && isNonNegative ) || 
            (buff.GetValue() < value_ && !isNonNegative))
        {
            int rateOffset = buff.GetValue() - value_;
            mountAgent_.ChangeHurtRate( rateOffset);
            value_ = buff.GetValue();
            lifeTurn_ = buff.GetLifeTurns();
            SendMerge();
        }
        else if(buff.GetValue() == value_)
        {
            base.MergeBuff(buff);
        }
    }
    protected override void DoUnMount()
    {
        mountAgent_.ChangeHurtRate(-value_);
    }
}
