/*
 * Performs a basic attack: it takes one target from the strategy's attack-target search, applies
 * the normal-attack effect and sends the resulting event to the battle. When there is no target,
 * no event is sent and the method returns null.
 */
using UnityEngine;
using System.Collections.Generic;


public class TBNormalAttack : TBLogicSkill
{
    protected TBSkillEffect skillEffect;

    public TBNormalAttack(TBLogicAgent agent, SkillInfo skillInfo)
        : base(agent, skillInfo)
    {
        // Fetched once and kept for every cast of this skill.
        skillEffect = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.normalAttack);
    }

    protected override List<TBLogicAgent> FindTargets()
    {
        // The list holds at most one agent; with no target it is empty, not null.
        TBLogicAgent target = TBFindTargetStrategy.GetInstance().FindAttackTarget(agent_);
        List<TBLogicAgent> targets = new List<TBLogicAgent>();
        if (target != null)
        {
            targets.Add(target);
        }
        return targets;
    }

    protected override TBSkillEvent DoCastImpl()
    {
        List<TBLogicAgent> targets = FindTargets();
        if (targets != null && targets.Count > 0)
        {
            int isMagic = skillInfo_.IsMagic();
            int magicAttackRate = skillInfo_.GetMagicAttackRate();
			
            TBSkillEvent skillEvent = new TBSkillEvent(agent_.GetId(), TBEventType.skill, skillInfo_.GetId());
            JsonValue valueData = skillInfo_.GetSkillValueData();
            // Serves subclasses whose target search returns several agents, such as TBTurnAttack.
            // Each target gets its own copy of the event, which the effect fills and which is then
            // added as target data. A single target writes its result straight into the main
            // event.
            if (targets.Count > 1)
            {
                int hpOffSet = 0;
                foreach (TBLogicAgent target in targets)
                {
                    TBSkillEvent item = new TBSkillEvent(skillEvent);
                    item = skillEffect.HandlerSkillEffect(agent_, target, valueData, isMagic, magicAttackRate, item);
                    skillEvent.AddTargetData(item);

                    hpOffSet += (int)(Mathf.Abs(skillEvent.GetHpOffset()) * agent_.GetAttackAngerCoeffic() / target.GetInfo().GetMaxHp());
                }
            }
            else
            {
                TBLogicAgent target = targets[0];
                skillEvent = skillEffect.HandlerSkillEffect(agent_, target, valueData, isMagic, magicAttackRate, skillEvent);
            }
            battle_.SendEvent(skillEvent, true, false);
            return skillEvent;
        }

        return null;
    }
}
