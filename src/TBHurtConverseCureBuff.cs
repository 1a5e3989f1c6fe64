/// <summary>
/// Turns hurt into healing for a limited number of hits. Each handled hit heals the mounted agent
/// by the converted hurt plus an extra amount and returns 0 hurt. Once the hit counter reaches
/// mCount, hurt passes through unchanged. mCount and the extra amount come from extraData; without
/// extraData, mCount falls back to the life turns. The buff is invalid once the counter is used up
/// or the base check says so.
/// </summary>
public class TBHurtConverseCureBuff : TBLogicBuff
{
    protected int mCount;

    protected int mCurCount;

    protected int extraValueType;

    protected int extraValue;

    protected int converseCureValue;

    public TBHurtConverseCureBuff(TBLogicSkill skill) : base(skill)
    {
        JsonValue jsonValue = skillInfo_.GetBuffData().Get("extraData");
        if (jsonValue != null && !jsonValue.IsNull())
        {
            mCount = jsonValue.Get("turnCount").GetInt();
            extraValueType = jsonValue.Get("valueTypes").Get(0).GetInt();
            extraValue = jsonValue.Get("values").Get(0).GetInt();
        }
        else
        {
            mCount = lifeTurn_;
        }
        converseCureValue = value_;
    }

    public override bool IsInvalid()
    {
        bool isInvalid = mCurCount >= mCount;
        isInvalid = (isInvalid || base.IsInvalid());
        return isInvalid;
    }

    public int HandlerConverseBuff(int hurt, TBSkillEvent skillEvent, TBLogicAgent castAgent)
    {
        if (mCurCount >= mCount)
        {
            return hurt;
        }
        // The extra amount is flat when its value type is 0, otherwise a per-thousand share of
        // that attribute of the mounted agent.
        int cure = BattleParam.GetInt((double)hurt * ConverseRate(converseCureValue));
        if (extraValueType == 0)
        {
            cure += extraValue;
        }
        else
        {
            cure += BattleParam.GetInt(mountAgent_.GetAttributeByType((AgentAttributeType)extraValueType, true) * (extraValue * 1.0 / 1000.0));
        }
        mountAgent_.DirectAddHp(cure);
        if (skillEvent != null)
        {
            skillEvent.SetHpOffset(cure);
            TBSkillEvent cureEvent = new TBSkillEvent(mountAgent_.GetId(), TBEventType.buffPlay, skillInfo_.GetId());
            cureEvent.SetTarget(mountAgent_.GetId());
            skillEvent.AddExtra("hurtConvertCure", cureEvent);
        }
        // A hit counts unless the event id maps to one of the caster's attach-type skills; those
        // heal without using up a count.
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
        return 0;
    }

    public override void MergeBuff(TBLogicBuff buff)
    {
        lifeTurn_ = buff.GetLifeTurns();
        converseCureValue = buff.GetValue();
        SendMerge();
    }
}
