/*
 * Strips buffs or debuffs from the chosen targets and then runs the normal damage skill on those
 * same targets.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 净化伤害技能
/// </summary>
public class TBBaptismAndHurtSkill : TBNormalSkill
{
    public TBBaptismAndHurtSkill(TBLogicAgent agent, SkillInfo skillInfo) : base(agent, skillInfo)
    {
    }
    protected override List<TBLogicAgent> FindTargets()
    {
        // Without a filter type the search uses agl directly; with one, it searches with 6 and
        // leaves agl to the filter step.
        int type = (agn == FilterType.none) ? agl : 6;
        List<TBLogicAgent> targets = TBFindTargetStrategy.GetInstance().FindSkillTargets(agent_, type, agm);

        if (agn != FilterType.none)
        {
            targets = TBFindTargetStrategy.GetInstance().FilterTargetWithFilterType(targets, agn, agl);
        }

        return targets;
    }

    protected override TBSkillEvent HandlerSkill(bool sendEvent = true)
    {
        ClearBuff();

        return base.HandlerSkill(sendEvent);
    }

    protected void ClearBuff()
    {
        // When agm lies in the range from self to all, targets lose debuffs; any other find type
        // strips their buffs. No event is produced for the clear.
        bool turnON = agm >= FindTargetType.self && agm <= FindTargetType.all;

        if (targets_ != null && targets_.Count > 0)
        {
            foreach (TBLogicAgent agent in targets_)
            {
                if (turnON)
                {
                    agent.OnScrapableDeBuff();
                }
                else
                {
                    agent.OnScrapableBuff();
                }
            }
        }
    }
}
