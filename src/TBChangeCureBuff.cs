/// <summary>
/// Holds a cure change rate. A merge takes the newer value and life turns when it is larger, or
/// smaller when the current value is negative; equal values fall back to the base merge, and weaker
/// ones are dropped.
/// </summary>
public class TBChangeCureBuff : TBLogicBuff
{
    public TBChangeCureBuff(TBLogicSkill skill) : base(skill)
    {
    }

    public override void MergeBuff(TBLogicBuff buff)
    {
        bool isNonNegative = value_ >= 0;
        if (buff.GetValue() > value_ && isNonNegative || buff.GetValue() < value_ && !isNonNegative)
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

    public int GetChangeRate()
    {
        return value_;
    }
}
