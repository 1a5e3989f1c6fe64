/// <summary>
/// Counts triggers and becomes invalid once the count reaches a limit, read as an int from
/// extraData or taken from the life turns when it is absent. TriggerCount adds one per call and
/// returns the new count, except for events whose id maps to one of the caster's attach-type
/// skills. With a limit of 2, two counted triggers make the buff invalid.
/// </summary>
public class TBLogicCountStateBuff : TBLogicBuff
{
    protected int mCurCount;

    protected int mCount = 1;

    public TBLogicCountStateBuff(TBLogicSkill skill) : base(skill)
    {
        JsonValue jsonValue = skillInfo_.GetBuffData().Get("extraData");
        if (jsonValue != null && !jsonValue.IsNull())
        {
            mCount = jsonValue.GetInt();
        }
        else
        {
            mCount = lifeTurn_;
        }
    }

    public int GetMCurCount()
    {
        return mCurCount;
    }

    public void SetMCurCount(int count)
    {
        mCurCount = count;
    }

    public int TriggerCount(TBLogicAgent castAgent, TBSkillEvent skillEvent)
    {
        if (castAgent != null && castAgent.GetInfo() != null && skillEvent != null
            && castAgent.GetInfo().GetSkillMap() != null)
        {
            if (castAgent.GetInfo().GetSkillMap().ContainsKey(skillEvent.GetEventId()))
            {
                if (castAgent.GetInfo().GetSkillMap()[skillEvent.GetEventId()].GetSkillType() != SkillType.attach)
                {
                    mCurCount++;
                }
            }
            else
            {
                mCurCount++;
            }
        }
        else
        {
            mCurCount++;
        }
        return mCurCount;
    }

    public override bool IsInvalid()
    {
        bool isInvalid = mCurCount >= mCount;
        isInvalid = (isInvalid || base.IsInvalid());
        return isInvalid;
    }
}
