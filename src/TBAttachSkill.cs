/*
 * Runs a follow-up effect on agents that the caster's own action just affected. CanTriggerSkill
 * picks the follow-up targets from the triggering event and keeps them in attachTargets, choosing
 * landed hits, crits or dead agents depending on agn. DoCastImpl must come after it for the same
 * event, because it reuses that list rather than searching again. HandlerSkill runs the inherited
 * HandlerSkill with sendEvent false, then folds the resulting hurt and HP change into the
 * triggering event and returns that event.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 追加技能
/// </summary>
public class TBAttachSkill : TBNormalSkill
{
    /// <summary>
    /// Filled by CanTriggerSkill and read by DoCastImpl and GetMountBuffAgent; it keeps the last
    /// trigger check's result until the next check.
    /// </summary>
    protected List<TBLogicAgent> attachTargets;
    /// <summary>
    /// When true, DoCastImpl skips the check that returns null for a zero "value"; subclasses set
    /// it in their constructors.
    /// </summary>
    protected bool isIgnoreNull;

    public TBAttachSkill(TBLogicAgent agent, SkillInfo skillInfo) : base(agent, skillInfo)
    {
    }

    public override bool CanTriggerSkill(TBSkillEvent skillEvent)
    {
        bool result = base.CanTriggerSkill(skillEvent);

        if (result)
        {
            // 不是自己回合
            if (skillEvent == null || skillEvent.GetCastId() != agent_.GetId())
            {
                return false;
            }

            // With the crit filter, only targets that the event critted qualify, and never the
            // caster; FilterAttachTarget reads this straight from the event data.
            if (agn == FilterType.crit)
            {
                attachTargets = FilterAttachTarget(skillEvent);
            }
            else
            {
                // Otherwise start from every non-dodged target other than the caster, then narrow
                // the list either to dead agents or by the generic filter type.
                attachTargets = FindAttachTarget(skillEvent);
                if (agn == FilterType.dead)
                {
                    // filter dead agents before filter type
                    attachTargets = FilterDeadAgent(attachTargets);
                }
                else
                {
                    attachTargets = TBFindTargetStrategy.GetInstance().FilterTargetWithFilterType(attachTargets, agn, 6);
                }
            }


            // The result depends only on whether any target survived filtering; an empty or null
            // list blocks the trigger.
            if (attachTargets != null && attachTargets.Count > 0)
            {   // 有目标，则能触发
                result = true;
            }
            else
            {   // 无目标，不能触发
                result = false;
            }
        }

        return result;
    }

    public override TBSkillEvent DoCastImpl(TBSkillEvent skillEvent)
    {
        // Uses the list chosen in CanTriggerSkill for this same event; no new search happens here.
        targets_ = attachTargets;

        JsonValue data = skillInfo_.GetSkillValueData();

        // 伤害值为0， 则为回复事件。 优先级低把
        if (!isIgnoreNull && JsonUtility.GetInt(data, "value") == 0)
        {
            return null;
        }

        if (targets_ == null || targets_.Count == 0)
        {
            return null;
        }

        return HandlerSkill(skillEvent);
    }

    protected virtual TBSkillEvent HandlerSkill(TBSkillEvent skillEvent)
    {
        // Runs the inherited skill with sendEvent false, then merges its per-target numbers into
        // the triggering event, which is what gets returned.
        TBSkillEvent response = HandlerSkill(false);
        if (response != null)
        {
            // For AOE, each attach result is merged into the source target entry for the same
            // agent.
            if (!skillEvent.IsAoe())
            {
                InitHandSkill(response, skillEvent);
            }
            else
            {
                // Each attach entry is matched to the source entry with the same target id; an
                // entry with no match is left out of the merge.
                for (int i = 0; i < response.GetTargetDatas().Count; ++i)
                {
                    TBSkillEvent attachData = response.GetTargetDatas()[i];
                    foreach (TBSkillEvent sourceData in skillEvent.GetTargetDatas())
                    {
                        if (sourceData.GetTarget() == attachData.GetTarget())
                        {
                            InitHandSkill(attachData, sourceData);
                            break;
                        }
                    }
                }
            }
        }
        return skillEvent;
    }

    protected void InitHandSkill(TBSkillEvent attachAttack, TBSkillEvent skillEvent)
    {
        // Adds the follow-up's HP change and hurt onto the source event: for example, source hurt
        // 120 plus attach hurt 30 leaves 150 on the source, and that total is what the log prints.
        int hurt = 0;
        // 血量变化
        int hpOffset = attachAttack.GetHpOffset();
        hpOffset += skillEvent.GetHpOffset();
        skillEvent.SetHpOffset(hpOffset);
        hurt = attachAttack.GetHurt();
        hurt += skillEvent.GetHurt();
        skillEvent.SetHurt(hurt);

        // rebound hurt
        TBSkillEvent aaaExtra = attachAttack.GetExtra("reboundhurt");
        TBSkillEvent seExtra = skillEvent.GetExtra("reboundhurt");
        // Rebound hurt is combined only when both events carry it and both entries point at the
        // same agent; otherwise the source's rebound entry is left as it is.
        if (aaaExtra != null && seExtra != null
            && aaaExtra.GetTarget() == seExtra.GetTarget())
        {
            hpOffset = seExtra.GetHpOffset();
            hpOffset += aaaExtra.GetHpOffset();
            seExtra.SetHpOffset(hpOffset);
        }

        BJDebug.Log("<color=lime>追加技能 agent: " + agent_.GetAgentName() + "</color>" + "\nskill: "
                        + skillInfo_.GetName()
                        + "\ncast id: " + agent_.GetId()
                        + "\nhurt: " + hurt + "\n");
    }

    protected override List<TBLogicAgent> GetMountBuffAgent()
    {
        return attachTargets;
    }


    protected List<TBLogicAgent> FindAttachTarget(TBSkillEvent skillEvent)
    {
        if (skillEvent == null)
        {
            return null;
        }

        List<TBLogicAgent> list = new List<TBLogicAgent>();

        // The event's caster id is compared with each target, so the caster never receives its own
        // follow-up.
        int selfTarget = skillEvent.GetCastId();

        if (skillEvent.IsAoe()) // aoe
        {
            List<TBSkillEvent> targetDatas = skillEvent.GetTargetDatas();

            foreach (TBSkillEvent data in targetDatas)
            {
                int target = data.GetTarget();
                bool miss = data.IsDodge();

                // 如果自己是目标不追加技能
                // if not self and is hitted
                if (target != selfTarget && !miss)
                {
                    list.Add(battle_.GetAgent(target));
                }
            }

        }
        else
        {
            int target = skillEvent.GetTarget();
            bool miss = skillEvent.IsDodge();

            // 如果自己是目标不追加技能
            // if not self and is hitted
            if (target != selfTarget && !miss)
            {
                list.Add(battle_.GetAgent(target));
            }
        }


        return list;
    }

    protected List<TBLogicAgent> FilterAttachTarget(TBSkillEvent skillEvent)
    {
        if (skillEvent == null)
        {
            return null;
        }

        List<TBLogicAgent> list = new List<TBLogicAgent>();

        int selfTarget = skillEvent.GetCastId();
        // An event cast by another agent yields an empty list, not null.
        if (selfTarget != agent_.GetId())
        {
            return list;
        }

        if (skillEvent.IsAoe()) // aoe
        {
            List<TBSkillEvent> targetDatas = skillEvent.GetTargetDatas();

            foreach (TBSkillEvent data in targetDatas)
            {
                int target = data.GetTarget();
                bool crit = data.IsCrit();

                // 如果自己是目标不追加技能
                // if not self and is critted
                if (target != selfTarget && crit)
                {
                    list.Add(battle_.GetAgent(target));
                }
            }

        }
        else
        {
            int target = skillEvent.GetTarget();
            bool crit = skillEvent.IsCrit();

            // 如果自己是目标不追加技能
            // if not self and is critted
            if (target != selfTarget && crit)
            {
                list.Add(battle_.GetAgent(target));
            }
        }


        return list;
    }

    protected List<TBLogicAgent> FilterDeadAgent(List<TBLogicAgent> inAttachTargets)
    {
        if (inAttachTargets == null)
        {
            return null;
        }

        int len = inAttachTargets.Count;
        // Walks backwards so RemoveAt does not shift entries that have not been visited yet; it
        // removes living agents, so only dead ones remain, and the input list itself is changed
        // and returned.
        for (int i = len - 1; i >= 0; i--)
        {
            if (!inAttachTargets[i].IsDead())
            {
                inAttachTargets.RemoveAt(i);
            }
        }

        return inAttachTargets;
    }
}
