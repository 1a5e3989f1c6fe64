/*
 * Cleanses the chosen allies and then heals them, returning the cure event. Full-HP agents are
 * left out both when the trigger check looks for candidates and when the cast picks its targets,
 * so the skill only goes off when someone can be healed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 净化治疗技能
/// </summary>
public class TBBaptismAndCureSkill : TBBaptismSkill
{
    public TBBaptismAndCureSkill(TBLogicAgent agent, SkillInfo skillInfo) : base(agent, skillInfo)
    {
        // GetTriggerState reports noneCure instead of noneBaptism when no candidate remains.
        disableCastState = TBSkillStatue.noneCure;
    }

    protected override List<TBLogicAgent> FindTargets()
    {
        // Searches with 6 and agm, drops full-HP agents, then narrows the rest with agn and agl.
        List<TBLogicAgent> targets = TBFindTargetStrategy.GetInstance().FindSkillTargets(agent_, 6, agm);
        RemoveFullHP(targets);

        targets = TBFindTargetStrategy.GetInstance().FilterTargetWithFilterType(targets, agn, agl);

        return targets;
    }

    protected override List<TBLogicAgent> GetMaybeTargets()
    {
        List<TBLogicAgent> targets = base.GetMaybeTargets();
        RemoveFullHP(targets);
        return targets;
    }

    private static void RemoveFullHP(List<TBLogicAgent> targets)
    {
        if (targets != null)
        {
            // Runs from the end so RemoveAt does not skip the entry after a removed one; a null
            // list is left alone.
            for (int i = targets.Count - 1; i >= 0; --i)
            {
                if (targets[i].IsFullHP())
                {
                    targets.RemoveAt(i);
                }
            }
        }
    }

    protected override TBSkillEvent HandlerSkill(bool sendEvent = true)
    {
        // Passing false keeps the clear event from being sent, so only the cure event below goes
        // out.
        ClearBuff(false);

        return ExecuteCure(sendEvent);
    }

    protected TBSkillEvent ExecuteCure(bool sendEvent)
    {
        if (targets_ == null || targets_.Count == 0)
        {
            return null;
        }

        JsonValue data = skillInfo_.GetSkillValueData();

        TBSkillEvent cureEvent = new TBSkillEvent(agent_.GetId(), TBEventType.skill, skillInfo_.GetId());

        TBSkillEffect effect = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.normalCure);

        int isMagic = skillInfo_.IsMagic();
        int magicAttackRate = skillInfo_.GetMagicAttackRate();

        // Several targets give one child event per target under a shared parent; a single target
        // fills the parent event itself.
        if (targets_.Count > 1)
        {
            foreach (TBLogicAgent target in targets_)
            {
                TBSkillEvent cure1 = new TBSkillEvent(cureEvent);
                cure1 = effect.HandlerSkillEffect(agent_, target, data, isMagic, magicAttackRate, cure1);

                cureEvent.AddTargetData(cure1);
            }
        }
        else
        {
            cureEvent = effect.HandlerSkillEffect(agent_, targets_[0], data, isMagic, magicAttackRate, cureEvent);
        }

        if (sendEvent)
        {
            battle_.SendEvent(cureEvent);
        }

        return cureEvent;
    }
}
