/*
 * Casts a skill built from its extraData on a repeating schedule. Each settle either increments a
 * counter or, once the counter reaches the wait count, resets it and casts the skill unless the
 * mounted agent is blind. The cast skill is created once and reset before every cast and when the
 * next battle starts.
 */
using UnityEngine;

public class TBBuffCastSkillBuff : TBLogicBuff
{
    protected int waitTurnCount_;//触发该buff的技能需要目标的回合数

    protected int counter = 0;//目标的回合计数器

    protected TBLogicSkill castSkill_;

    protected JsonValue skillData_;

    protected bool canTriggerAttack;

    public TBBuffCastSkillBuff(TBLogicSkill skill) : base(skill)
    {
        JsonValue extraJson = skillInfo_.GetBuffData().Get("extraData");
        waitTurnCount_ = JsonUtility.GetInt(extraJson, "wait", 0);
        canTriggerAttack = JsonUtility.GetInt(extraJson, "canAttack", 0) == 1;
        skillData_ = extraJson.Get("skillData");
    }

    public override void ResetBuffWithNextBattle(TBLogicBattle battle)
    {
        base.ResetBuffWithNextBattle(battle);
        if(castSkill_ != null)
        {
            castSkill_.ResetSkillWithNextBattle();
        }
    }

    protected override bool OnSettleBuffImpl()
    {
        // With wait 2, settles 1 and 2 only count up and settle 3 casts, so the skill fires every
        // wait+1 settles; wait 0 casts on every settle.
        if (counter >= waitTurnCount_ )
        {
            if (!mountAgent_.IsBlind())
            { 
                TBLogicSkill castSkill = CreateCastSkill();
                TBSkillEvent skillEvent = castSkill.DoCast();
                Debug.Log("<size=30> live turn  " + lifeTurn_ + "</size>");
                if (lifeTurn_ <= 1 && skillEvent != null)
                {
                    // On the last life turn, the cast event is tagged through SetRemoveBuffId with
                    // this buff's id.
                    skillEvent.SetRemoveBuffId(mBuffId);
                }
            }
            counter = 0;
            return true;
        }
        else
        {
            counter++;
            // A waiting settle returns true unless canAttack in extraData is 1.
            return canTriggerAttack == false;
        }
    }

    public override bool IsInvalid()
    {
        return base.IsInvalid();
    }

    protected TBLogicSkill CreateCastSkill()
    {
        if (castSkill_ == null)
        {
            BJDebug.LogCR("skillInfo ctr");
            SkillInfo skillInfo = new SkillInfo(skillData_);
            castSkill_ = TBLogicSkillFactory.GetInstance().CreateSkill(skillInfo, castAgent_);
        }
        castSkill_.ResetSkillWithNextBattle();
        return castSkill_;
    }

    public void SendSpecialEvent()
    {
        TBSkillEvent skillEvent = new TBSkillEvent(castAgent_.GetId(), TBEventType.speical, mBuffId);
        skillEvent.SetTarget(mountAgent_.GetId());
        JsonValue jsonValue = skillEvent.GetData();
        jsonValue.Add("turn", lifeTurn_);
        skillEvent.SetData(jsonValue);
        battle_.SendEvent(skillEvent, true, false);
    }
}
