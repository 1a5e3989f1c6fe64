/*
 * Deals normal skill damage while flagging each hit with buff kinds and a buff value read from
 * extraData, so the damage effect can add hurt for buffs. Targets come from the skill data's own
 * count, find type and filter type. When the find type is enemyBeCasterFront, the event-driven
 * cast strikes the agent that cast the triggering event. Both cast paths send their event through
 * HandlerSkill.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// buff 增益伤害技能
/// </summary>
public class TBBuffAddHurtSkill : TBNormalSkill
{
    protected int buffValue_;
    protected FilterType filterType_;
    protected int targetNum_ = 1;
    protected List<int> buffKind_ = new List<int>();
    protected FindTargetType findType_ = FindTargetType.enemyFront;

    public TBBuffAddHurtSkill(TBLogicAgent agent, SkillInfo skillInfo) : base(agent, skillInfo)
    {
        JsonValue data = skillInfo_.GetSkillValueData();
        // Missing keys fall back to one target, find type 5 and filter type 0.
        targetNum_ = JsonUtility.GetInt(data, "targetNum", 1);
        findType_ = (FindTargetType)JsonUtility.GetInt(data, "findTargetType", 5);
        filterType_ = (FilterType)JsonUtility.GetInt(data, "filterType", 0);

        // buff
        JsonValue extraData = data.Get("extraData");
        // Without extraData the buff value stays 0 and the kind list stays empty.
        if (extraData != null && !extraData.IsNull())
        {
            buffValue_ = JsonUtility.GetInt(extraData, "buffValue");
            JsonUtility.CopyJsonToIntList(extraData.Get("buffKind"), buffKind_);
        }
    }

    protected override List<TBLogicAgent> FindTargets()
    {
        List<TBLogicAgent> targets = TBFindTargetStrategy.GetInstance().FindSkillTargets(agent_, targetNum_, findType_);
        targets = TBFindTargetStrategy.GetInstance().FilterTargetWithFilterType(targets, filterType_, 6);

        return targets;
    }

    protected override List<TBLogicAgent> FindTargets(TBSkillEvent skillEvent)
    {
        // This find type ignores the search: the only target is the caster of the triggering
        // event, and the result is null when there is no event or when this agent cast it.
        if (findType_ == FindTargetType.enemyBeCasterFront)
        {
            if (skillEvent != null)
            {
                int castId = skillEvent.GetCastId();
                if (castId != agent_.GetId())
                {
                    List<TBLogicAgent> list = new List<TBLogicAgent>();

                    list.Add(battle_.GetAgent(castId));
                    return list;
                }
            }

            return null;
        }

        return FindTargets();
    }

    protected override TBSkillEvent DoCastImpl()
    {
        // No targets means no event at all; HandlerSkill relies on targets_ being non-empty.
        targets_ = FindTargets();

        if (targets_ != null && targets_.Count > 0)
        {
            return HandlerSkill();
        }

        return null;
    }

    public override TBSkillEvent DoCastImpl(TBSkillEvent skillEvent)
    {
        targets_ = FindTargets(skillEvent);

        if (targets_ != null && targets_.Count > 0)
        {
            return HandlerSkill();
        }

        return null;
    }

    protected virtual TBSkillEvent HandlerSkill(bool sendEvent = true)
    {
        JsonValue data = skillInfo_.GetSkillValueData();

        TBSkillEvent skillEvent = new TBSkillEvent(agent_.GetId(), TBEventType.skill, skillInfo_.GetId());

        TBSkillEffect skillEffect = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.normalSkill);
        int isMagic = skillInfo_.IsMagic();
        int magicAttackRate = skillInfo_.GetMagicAttackRate();
        // Several targets each get a copy of the parent with the buff flags set before the effect
        // runs; a single target gets the flags on the parent itself.
        if (targets_.Count > 1)
        {
            foreach (TBLogicAgent agent in targets_)
            {
                TBSkillEvent single = new TBSkillEvent(skillEvent);

                // add buff
                single.SetCanBuffAddHurt(true);
                single.SetBuffKind(buffKind_);
                single.SetBuffValue(buffValue_);

                single = skillEffect.HandlerSkillEffect(agent_, agent, data, isMagic, magicAttackRate, single);

                skillEvent.AddTargetData(single);
            }
        }
        else
        {
            // add buff
            skillEvent.SetCanBuffAddHurt(true);
            skillEvent.SetBuffKind(buffKind_);
            skillEvent.SetBuffValue(buffValue_);

            skillEvent = skillEffect.HandlerSkillEffect(agent_, targets_[0], data, isMagic, magicAttackRate, skillEvent);
        }

        // Both DoCastImpl overloads call this with the default value, so from those paths the
        // event is always sent.
        if (sendEvent)
        {
            battle_.SendEvent(skillEvent);
        }
        return skillEvent;
    }
}
