/*
 * Removes buffs or debuffs from its targets. GetTriggerState and CanTriggerSkill decide readiness
 * from GetMaybeTargets, and HandlerSkill builds a clear event that names each target and sends it
 * when asked; subclasses reuse ClearBuff and replace disableCastState.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 净化技能
/// </summary>
public class TBBaptismSkill : TBNormalSkill
{
    /// <summary>
    /// The state GetTriggerState returns when no candidate target exists; subclasses replace it
    /// with their own reason.
    /// </summary>
    protected TBSkillStatue disableCastState = TBSkillStatue.noneBaptism;

    public TBBaptismSkill(TBLogicAgent agent, SkillInfo skillInfo) : base(agent, skillInfo)
    {
    }

    protected override List<TBLogicAgent> FindTargets()
    {
        int type = (agn == FilterType.none) ? agl : 6;
        List<TBLogicAgent> targets = TBFindTargetStrategy.GetInstance().FindSkillTargets(agent_, type, agm);

        if (agn != FilterType.none)
        {
            targets = TBFindTargetStrategy.GetInstance().FilterTargetWithFilterType(targets, agn, agl);
        }

        return targets;
    }

    // 主要是玩家提示用得到
    // to notice player
    protected virtual List<TBLogicAgent> GetMaybeTargets()
    {
        // The trigger check uses the wide 6-target search, which draws no random value; the cure
        // variant also leaves out full-HP allies here, as its cast search does.
        List<TBLogicAgent> targets = TBFindTargetStrategy.GetInstance().FindSkillTargets(agent_, 6, agm);
        // Filtering with agn is skipped when no filter type is set.
        if (agn != FilterType.none)
        {
            targets = TBFindTargetStrategy.GetInstance().FilterTargetWithFilterType(targets, agn, 6);
        }

        return targets;
    }

    public override bool CanTriggerSkill(TBSkillEvent skillEvent)
    {
        bool result = base.CanTriggerSkill(skillEvent);
        if (result)
        {
            // Only a ready state lets the trigger through, even when the base check passed.
            result = GetTriggerState() == TBSkillStatue.castRightNow;
        }

        return result;
    }

    public override TBSkillStatue GetTriggerState()
    {
        List<TBLogicAgent> targets = GetMaybeTargets();

        return (targets != null && targets.Count > 0) ? TBSkillStatue.castRightNow : disableCastState;
    }

    protected override TBSkillEvent HandlerSkill(bool sendEvent = true)
    {
		return ClearBuff(sendEvent);
    }

    protected TBSkillEvent ClearBuff(bool sendEvent = false)
    {
        TBSkillEvent clearEvent = new TBSkillEvent(agent_.GetId(), TBEventType.skill, skillInfo_.GetId());
        // Agents found with a find type in the range from self to all lose debuffs; any other find
        // type strips their buffs.
        bool isDebuff = agm >= FindTargetType.self && agm <= FindTargetType.all;

        if (targets_ != null && targets_.Count > 0)
        {
            // A single target is written onto the event itself; several targets each get a child
            // event copied from the parent, which is given no target here.
            if (targets_.Count == 1)
            {
                if (isDebuff)
                {
                    targets_[0].OnScrapableDeBuff();
                }
                else
                {
                    targets_[0].OnScrapableBuff();
                }

                clearEvent.SetTarget(targets_[0].GetId());
            }
            else if (targets_.Count > 1)
            {
                foreach (TBLogicAgent agent in targets_)
                {
                    TBSkillEvent clear1 = new TBSkillEvent(clearEvent);

                    if (isDebuff)
                    {
                        agent.OnScrapableDeBuff();
                    }
                    else
                    {
                        agent.OnScrapableBuff();
                    }

                    clear1.SetTarget(agent.GetId());
                    clearEvent.AddTargetData(clear1);
                }
            }
        }

        // The event is returned even when targets_ is empty, and in that case it names no target.
        if (sendEvent)
        {
            battle_.SendEvent(clearEvent);
        }

        return clearEvent;
    }

}
