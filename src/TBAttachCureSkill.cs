/*
 * Heals the caster itself as a follow-up, running the normal cure effect with the agent as both
 * source and target and hanging the result on the triggering event under "attachCure".
 */
using UnityEngine;

/// <summary>
/// 回复追加技能
/// </summary>
public class TBAttachCureSkill : TBAttachSkill
{
    public TBAttachCureSkill(TBLogicAgent agent, SkillInfo skillInfo) : base(agent, skillInfo)
    {
        // Makes DoCastImpl skip its zero-"value" check, so this cure runs even when "value" is 0.
        isIgnoreNull = true;
    }

    protected override TBSkillEvent HandlerSkill(TBSkillEvent skillEvent)
    {
        JsonValue data = skillInfo_.GetSkillValueData();

        TBSkillEvent rebackHurtEvent = new TBSkillEvent(agent_.GetId(), TBEventType.skill, skillInfo_.GetId());
        TBSkillEffect effect = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.normalCure);

        rebackHurtEvent = effect.HandlerSkillEffect(agent_, agent_, data, skillInfo_.IsMagic(), skillInfo_.GetMagicAttackRate(), rebackHurtEvent);

        skillEvent.AddExtra("attachCure", rebackHurtEvent);

        return rebackHurtEvent;
    }

}
