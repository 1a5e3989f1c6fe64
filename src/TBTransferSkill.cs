/*
 * Transfers debuffs using TBAttachSkill. It can trigger only while the caster carries a debuff,
 * and its handler hands the caster's debuffs to the first chosen target and returns no event.
 */
using UnityEngine;

public class TBTransferSkill : TBAttachSkill
{

    public TBTransferSkill(TBLogicAgent agent, SkillInfo skillInfo)
        : base(agent, skillInfo)
    {
        isIgnoreNull = true;
    }

    public override bool CanTriggerSkill(TBSkillEvent skillEvent)
    {
        if (!agent_.HasDebuff())
        {
            return false;
        }
        return base.CanTriggerSkill(skillEvent);
    }

    protected override TBSkillEvent HandlerSkill(bool sendEvent = false)
    {
        agent_.OnTransferDebuff(targets_[0]);
        return null;
    }

}
