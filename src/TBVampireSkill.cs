/*
 * Makes each hit of a normal skill also drain life. After the normal-skill effect is applied to a
 * target, the vampire-cure effect runs with the caster as both source and receiver and is handed
 * that target's event. With several targets, the cure runs once per target.
 */
using UnityEngine;
public class TBVampireSkill : TBNormalSkill
{
    protected TBSkillVampireCureEffect vampireEffct;

    public TBVampireSkill(TBLogicAgent agent, SkillInfo skillInfo)
        : base(agent, skillInfo)
    {
        vampireEffct = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.vampireCure) as TBSkillVampireCureEffect;
    }

    /// <summary>
    /// Declares no default for sendEvent. Calls through TBNormalSkill's parameterless
    /// HandlerSkill() take that class's default of true, so the event is sent.
    /// </summary>
    protected override TBSkillEvent HandlerSkill(bool sendEvent)
    {
        int isMagic = skillInfo_.IsMagic();
        int magicAttackRate = skillInfo_.GetMagicAttackRate();
        JsonValue valueData = skillInfo_.GetSkillValueData();
        TBSkillEffect skillEffect = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.normalSkill);
        TBSkillEvent skillEvent = new TBSkillEvent(agent_.GetId(), TBEventType.skill, skillInfo_.GetId());
        if (targets_.Count > 1)
        {
            foreach (TBLogicAgent target in targets_)
            {
                TBSkillEvent item = new TBSkillEvent(skillEvent);
                item = skillEffect.HandlerSkillEffect(agent_, target, valueData, isMagic, magicAttackRate, item);
                // Runs for each target with an amount of 1000 and is handed that target's own
                // item, not the main event.
                vampireEffct.HandlerVampireCureEffect(agent_, agent_, 1000, item);
                skillEvent.AddTargetData(item);
            }
        }
        else
        {
            skillEvent = skillEffect.HandlerSkillEffect(agent_, targets_[0], valueData, isMagic, magicAttackRate, skillEvent);
            vampireEffct.HandlerVampireCureEffect(agent_, agent_, 1000, skillEvent);
        }
        if (sendEvent)
        {
            battle_.SendEvent(skillEvent, true, false);
        }
        return skillEvent;
    }
}
