/*
 * Strikes back at whichever agent cast the triggering event, and only when that caster is someone
 * else. With a zero "value" or no target it still sends and returns a bare cast event and sets
 * mWrapEmpty, instead of attacking.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 反击技能
/// </summary>
public class TBCounterSkill : TBNormalSkill
{
    public TBCounterSkill(TBLogicAgent agent, SkillInfo skillInfo) : base(agent, skillInfo)
    {
    }

    public override bool CanTriggerSkill(TBSkillEvent skillEvent)
    {
        bool result = base.CanTriggerSkill(skillEvent);

        if (result)
        {
            // 如果是自己回合则不能触发反击
            if (skillEvent == null || skillEvent.GetCastId() == agent_.GetId())
            {
                return false;
            }
        }

        return result;
    }

    public override TBSkillEvent DoCastImpl(TBSkillEvent skillEvent)
    {
        JsonValue data = skillInfo_.GetSkillValueData();

        targets_ = FindCountTarget(skillEvent);
        
        // 没有对象 或 伤害值为0， 则不能释放技能
        if (JsonUtility.GetInt(data, "value") == 0
            || targets_ == null || targets_.Count == 0)
        {
            // The empty event is sent at once, so the cast still appears even though nothing is
            // hit.
            TBSkillEvent castEvent = new TBSkillEvent(agent_.GetId(), TBEventType.skill, skillInfo_.GetId());
            
            battle_.SendEvent(castEvent);

            mWrapEmpty = true;

            return castEvent;
        }


        BJDebug.Log("<color=yellow>反击技能</color>" +"\nagent: " + agent_.GetAgentName()
                        + "\nskill: " + skillInfo_.GetName()
                        + "\ncast id: " + agent_.GetId() + "\n");

        return HandlerSkill();
    }

    protected override List<TBLogicAgent> GetMountBuffAgent()
    {
        // With self as the buff find type, the buff goes on the counter-attacker; otherwise it
        // goes on the agent being countered.
        if (buffFindType_ == FindTargetType.self)
        {
            List<TBLogicAgent> ags = new List<TBLogicAgent>();
            ags.Add(agent_);
            return ags;
        }
        return targets_;
    }

    // 只找  self or front
    protected List<TBLogicAgent> FindCountTarget(TBSkillEvent skillEvent)
    {
        if (skillEvent != null)
        {
            // An event cast by this agent, or a null event, yields null, which DoCastImpl treats
            // as having no target.
            int castId = skillEvent.GetCastId();
            if (castId != agent_.GetId()) {

                List<TBLogicAgent> list = new List<TBLogicAgent>();

                list.Add(battle_.GetAgent(castId));
                return list;
            }
        }

        return null;
    }
}
