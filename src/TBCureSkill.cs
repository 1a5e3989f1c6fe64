/*
 * Heals targets found by the inherited search and grants anger for the healing, except when the
 * skill is cast as the main skill. Readiness comes from a wide search over agm, so the skill only
 * triggers when at least one candidate exists. HandlerCure sends and returns one event, with one
 * child per target when there are several.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 治疗技能
/// </summary>
public class TBCureSkill : TBNormalSkill
{
    public TBCureSkill(TBLogicAgent agent, SkillInfo skillInfo) : base(agent, skillInfo)
    {
        JsonValue data = skillInfo_.GetSkillValueData();
        // A missing findTargetType makes agm default to 3.
        agm = (FindTargetType)JsonUtility.GetInt(data, "findTargetType", 3);
    }

    protected List<TBLogicAgent> GetMaybeTargets()
    {
        List<TBLogicAgent> targets = TBFindTargetStrategy.GetInstance().FindSkillTargets(agent_, 6, agm);

        return targets;
    }

    public override bool CanTriggerSkill(TBSkillEvent skillEvent)
    {
        bool result = base.CanTriggerSkill(skillEvent);
        if (result)
        {
            result = GetTriggerState() == TBSkillStatue.castRightNow;
        }

        return result;
    }

    public override TBSkillStatue GetTriggerState()
    {
        List<TBLogicAgent> targets = GetMaybeTargets();

        return (targets != null && targets.Count > 0) ? TBSkillStatue.castRightNow : TBSkillStatue.noneCure;
    }

    protected override TBSkillEvent DoCastImpl()
    {
        targets_ = FindTargets();

        return HandlerCure();
    }

    public override TBSkillEvent DoCastImpl(TBSkillEvent skillEvent)
    {
        targets_ = FindTargets(skillEvent);
        // Targets are looked up before the null check, so a null event still overwrites targets_.
        if (skillEvent == null)
        {
            return null;
        }

        return HandlerCure();
    }

    protected TBSkillEvent HandlerCure()
    {
        JsonValue data = skillInfo_.GetSkillValueData();

        TBSkillEvent skillEvent = new TBSkillEvent(agent_.GetId(), TBEventType.skill, skillInfo_.GetId());

        TBSkillEffect effect = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.normalCure);

        int isMagic = skillInfo_.IsMagic();
        int magicAttackRate = skillInfo_.GetMagicAttackRate();

        if (targets_.Count > 1)
        {
            int cureRate = 0;

            foreach (TBLogicAgent target in targets_)
            {
                TBSkillEvent cure1 = new TBSkillEvent(skillEvent);
                cure1 = effect.HandlerSkillEffect(agent_, target, data, isMagic, magicAttackRate, cure1);

                skillEvent.AddTargetData(cure1);
                // Per-target anger is healing times the coefficient divided by max HP, cast to
                // int; healing 200 of max 1000 with coefficient 50 gives 10.
                cureRate += (int)(Mathf.Abs(cure1.GetHpOffset()) * agent_.GetCureAngerCoeffic() / target.GetInfo().GetMaxHp());

            }

            // Base anger plus the integer average of those terms: terms 10 and 5 with a base of 5
            // give 5 + 15/2 = 12.
            cureRate = (int)agent_.GetCureBasicAnger() + cureRate / targets_.Count;
            // A main-skill cast earns no anger from healing.
            if (skillInfo_.GetCastWay() != SkillCastWay.main)
            {
                agent_.AddAngerTurn(cureRate);
            }

        }
        else if (targets_.Count == 1)
        {
            TBLogicAgent target = targets_[0];

            skillEvent = effect.HandlerSkillEffect(agent_, target, data, isMagic, magicAttackRate, skillEvent);
            int cureRate = (int)(agent_.GetCureBasicAnger() + Mathf.Abs(skillEvent.GetHpOffset()) * agent_.GetCureAngerCoeffic() / target.GetInfo().GetMaxHp());
            if (skillInfo_.GetCastWay() != SkillCastWay.main)
            {
                agent_.AddAngerTurn(cureRate);
            }
                
        }
        else
        {
            // With no targets only an error is logged; the empty event is still sent below.
            BJDebug.LogError("cast cure skill error! " + skillInfo_.GetId()
                + "\nagent: " + agent_.GetAgentName()
                + "\nagent id: " + agent_.GetId()
                + "\nturn: " + battle_.GetTurn());
        }

        battle_.SendEvent(skillEvent);

        return skillEvent;
    }
}
