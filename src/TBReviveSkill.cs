/*
 * Revives dead agents: the caster itself when the find type is self, or dead teammates when it is
 * deadteamate; any other find type yields no targets. Each target is revived, healed with the
 * normal-cure effect and flagged as revived. After the event is sent, each target re-enters the
 * field. The trigger state depends only on whether a dead candidate exists.
 */
using UnityEngine;
using System.Collections.Generic;


public class TBReviveSkill : TBNormalSkill
{
    protected TBSkillEffect curEffect;

    public TBReviveSkill(TBLogicAgent agent, SkillInfo skillInfo)
        : base(agent, skillInfo)
    {
        curEffect = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.normalCure);
    }

    public override TBSkillStatue GetTriggerState()
    {
        List<TBLogicAgent> maybeTargets = GetMaybeTargets();
        TBSkillStatue skillstate = TBSkillStatue.dead;


        // Returns castRightNow when at least one candidate is dead, otherwise dead.
        skillstate = (maybeTargets != null && maybeTargets.Count > 0) ? TBSkillStatue.castRightNow : TBSkillStatue.dead;
        return skillstate;
    }

    protected override List<TBLogicAgent> FindTargets()
    {
        List<TBLogicAgent> tempAgent = null;
        if (skillFindType_ == FindTargetType.self)
        {
            // Self-revive also needs CanRevive, which GetMaybeTargets does not check, so the state
            // can report castRightNow while FindTargets finds nothing.
            if (agent_.IsDead() && agent_.CanRevive())
            {
                tempAgent = new List<TBLogicAgent>();
                tempAgent.Add(agent_);
            }
        }
        else if (skillFindType_ == FindTargetType.deadteamate)
        {
            tempAgent = TBFindTargetStrategy.GetInstance().FindDeadMates(agent_, skillTargetNum_);
        }
        return tempAgent;
    }

    protected List<TBLogicAgent> GetMaybeTargets()
    {
        List<TBLogicAgent> tempAgent = null;
        if (skillFindType_ == FindTargetType.self)
        {
            if (agent_.IsDead())
            {
                tempAgent = new List<TBLogicAgent>();
                tempAgent.Add(agent_);
            }
        }
        else if (skillFindType_ == FindTargetType.deadteamate)
        {
            // Passes 6 as the count here rather than skillTargetNum_.
            tempAgent = TBFindTargetStrategy.GetInstance().FindDeadMates(agent_, 6);
        }
        return tempAgent;
    }






    protected override TBSkillEvent HandlerSkill(bool sendEvent = true)
    {
        int isMagic = skillInfo_.IsMagic();
        int magicAttackRate = skillInfo_.GetMagicAttackRate();
        // Targets are searched again here, replacing whatever the caller stored.
        targets_ = FindTargets();

        JsonValue valueData = skillInfo_.GetSkillValueData();

        TBSkillEvent skillEvent = new TBSkillEvent(agent_.GetId(), TBEventType.skill, skillInfo_.GetId());
        if (targets_.Count > 1)
        {
            foreach (TBLogicAgent agent in targets_)
            {
                TBSkillEvent item = new TBSkillEvent(skillEvent);
                // OnRevive runs before the cure effect, so the heal is applied to an agent that
                // has already been brought back.
                agent.OnRevive();
                item = curEffect.HandlerSkillEffect(agent_, agent, valueData, isMagic, magicAttackRate, item);
                item.SetRevive(true);
                skillEvent.AddTargetData(item);
            }
        }
        else
        {
            targets_[0].OnRevive();
            skillEvent = curEffect.HandlerSkillEffect(agent_, targets_[0], valueData, isMagic, magicAttackRate, skillEvent);
            skillEvent.SetRevive(true);

        }

        if (sendEvent)
        {
            // isLastEvent is passed on the first send and then cleared, so later sends from this
            // skill pass false.
            battle_.SendEvent(skillEvent, true, isLastEvent);
            isLastEvent = false;
        }

        foreach (TBLogicAgent agent in targets_)
        {
            agent.OnAriseInBattleField();
        }

        return skillEvent;

    }

    public override TBSkillEvent DoCastImpl(TBSkillEvent skillEvent)
    {
        targets_ = FindTargets();
        JsonValue valueData = skillInfo_.GetSkillValueData();
        // A value of 0 cancels the cast before targets are checked, even when dead teammates
        // exist.
        if (JsonUtility.GetInt(valueData, "value", 0) == 0)
        {
            return null;
        }
        if (targets_ == null || targets_.Count == 0)
        {
            return null;
        }
        return HandlerSkill();
    }
}
