/*
 * Adds a direct skill effect on top of TBEmptySkill. Targets come from the skill's own find type,
 * count and filter in the skill value data, the normal-skill effect is applied to each, and
 * HandlerSkill builds and sends the event. The found list is stored in targets_, where the
 * inherited buff code picks it up for self-targeted buffs. The event-driven cast resolves
 * self-targeting to the caster of the triggering event.
 */
using UnityEngine;
using System.Collections.Generic;

public class TBNormalSkill : TBEmptySkill
{
    protected FindTargetType skillFindType_ = FindTargetType.enemyFront;
    protected int skillTargetNum_ = 1;
    protected FilterType skillFilterType_;
    /// <summary>
    /// These three read and write the same fields as the three lines above.
    /// </summary>
    protected FindTargetType agm { get { return skillFindType_; } set { skillFindType_ = value; } }
    protected FilterType agn { get { return skillFilterType_; } set { skillFilterType_ = value; } }
    protected int agl { get { return skillTargetNum_; } set { skillTargetNum_ = value; } }

    public TBNormalSkill(TBLogicAgent agent, SkillInfo skillInfo)
        : base(agent, skillInfo)
    {
        // The buff settings were already read by the TBEmptySkill constructor. These are separate
        // settings for the skill's own targets, defaulting to one target and filter 0.
        JsonValue valueData = skillInfo_.GetSkillValueData();
        skillTargetNum_ = JsonUtility.GetInt(valueData, "targetNum", 1);
        skillFindType_ = (FindTargetType)JsonUtility.GetInt(valueData, "findTargetType", 5);
		skillFilterType_ = (FilterType)JsonUtility.GetInt(valueData, "filterType", 0);
    }

    protected override List<TBLogicAgent> FindTargets()
    {
        List<TBLogicAgent> tempAgent = TBFindTargetStrategy.GetInstance().FindSkillTargets(agent_, skillTargetNum_, skillFindType_);
		tempAgent = TBFindTargetStrategy.GetInstance().FilterTargetWithFilterType(tempAgent, skillFilterType_, 6);
		
        return tempAgent;
    }
	
	protected override List<TBLogicAgent> FindTargets(TBSkillEvent skillEvent)
	{
		// Self here means the agent that cast the triggering event, and only when that is another
		// agent. With no event, or with this agent as the caster, it returns null and the cast
		// does nothing.
		if(skillFindType_ == FindTargetType.self)
		{
			if(skillEvent != null)
			{
				int casterId = skillEvent.GetCastId();
				if(casterId != agent_.GetId())
				{
					List<TBLogicAgent> tempAgent = new List<TBLogicAgent>();
					tempAgent.Add(battle_.GetAgent(casterId));
					return tempAgent;
				}
			}
			return null;
		}
		else
		{
			return FindTargets();
		}
	}

    protected override TBSkillEvent DoCastImpl()
    {
        // Stored for HandlerSkill, and reused by GetMountBuffAgent when the buff targets self.
        targets_ = FindTargets();
        if (targets_ != null && targets_.Count > 0)
        {
            return HandlerSkill();

        }

        return null;
    }
	
	public override TBSkillEvent DoCastImpl (TBSkillEvent skillEvent)
	{
		targets_ = FindTargets(skillEvent);
		if(targets_ != null && targets_.Count > 0)
		{
			return HandlerSkill();
		}

		return null;
	}

    /// <summary>
    /// Callers must leave targets_ non-empty, since the single-target branch reads targets_[0].
    /// With sendEvent false, the event is built and returned but not sent.
    /// </summary>
    protected virtual TBSkillEvent HandlerSkill(bool sendEvent = true)
    {
        JsonValue valueData = skillInfo_.GetSkillValueData();

        TBSkillEffect skillEffect = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.normalSkill);

        int isMagic = skillInfo_.IsMagic();
        int magicAttackRate = skillInfo_.GetMagicAttackRate();
        TBSkillEvent skillEvent = new TBSkillEvent(agent_.GetId(), TBEventType.skill, skillInfo_.GetId());
        if (targets_.Count > 1)
        {
            foreach (TBLogicAgent target in targets_)
            {
                TBSkillEvent item = new TBSkillEvent(skillEvent);
                item = skillEffect.HandlerSkillEffect(agent_, target, valueData, isMagic, magicAttackRate, item);
                skillEvent.AddTargetData(item);
            }
        }
        else
        {
            skillEvent = skillEffect.HandlerSkillEffect(agent_, targets_[0], valueData, isMagic, magicAttackRate, skillEvent);
        }
        if (sendEvent)
        {
            battle_.SendEvent(skillEvent, true, false);
        }
        return skillEvent;

    }

}
