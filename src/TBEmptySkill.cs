/*
 * Casts a skill with no effect of its own that carries a buff. The cast sends a bare skill event,
 * and MountBuff then picks targets using the buff's own find, count and filter settings. It drops
 * artifacts, rolls for each target separately and mounts a fresh buff on each winner.
 * WrapSkillEvent then writes the candidate targets into the event. mWrapEmpty is set only by
 * DoCastImpl and nothing here resets it, so DoCast wraps only when the flag is set by the time
 * MountBuff returns. Subclasses override the target search and the cast, and reuse targets_ for
 * self-targeted buffs.
 */
using System.Collections.Generic;
using UnityEngine;

public class TBEmptySkill : TBLogicSkill
{
	protected bool mWrapEmpty;
	
    protected FindTargetType buffFindType_;
    protected int buffTargetNum_ = 1;
    protected List<TBLogicAgent> targets_;
    protected FilterType buffFilterType_;

    public TBEmptySkill(TBLogicAgent agent, SkillInfo skillInfo)
        : base(agent, skillInfo)
    {
        // With no buff type, the buff settings keep their defaults: one target, and find and
        // filter types at enum value 0.
        if (skillInfo_.GetBuffType() == BuffType.none)
        {
            return;
        }
        JsonValue buffdata = skillInfo_.GetBuffData();
        buffTargetNum_ = JsonUtility.GetInt(buffdata, "targetNum", 1);
        buffFindType_ = (FindTargetType)JsonUtility.GetInt(buffdata, "findTargetType", 0);
		buffFilterType_ = (FilterType)JsonUtility.GetInt(buffdata, "filterType", 0);
    }

    public override bool CanTriggerSkill(TBSkillEvent skillEvent)
    {
        if (!base.CanTriggerSkill(skillEvent))
        {
            return false;
        }
        int skillCastRate = skillInfo_.GetSkillCastRate();
        // Rates use the 1000 scale of the roll, and a rate of 1000 or more skips the roll.
        // Example: with rate 300, a roll of 450 fails and a roll of 300 passes, because only a
        // roll above the rate fails.
        if (skillCastRate < 1000)
        {
            int randValue = BattleParam.GetInt(battle_.GetActionPlayer().GetRandValue() * 1.0 * 1000);
            if (randValue > skillCastRate)
            {
                return false;
            }
        }
        return true;
    }

    public override TBSkillStatue GetTriggerState()
    {
        TBSkillStatue skillState = TBSkillStatue.castRightNow;

        // A special-type buff gets the special state only while the caster already holds a special
        // buff; every other case casts right away.
        if (skillInfo_.GetBuffType() == BuffType.special && agent_.HasSpecialBuff())
        {

            skillState = TBSkillStatue.specail;

        }
        return skillState;
    }

    public override TBSkillEvent DoCast()
    {
        TBSkillEvent skillEvent = base.DoCast();
        List<TBLogicAgent> mountAgent = MountBuff(skillEvent);
		
		if(mWrapEmpty)
		{
			WrapSkillEvent(skillEvent, mountAgent);
		}
		
        return skillEvent;
    }

    public override TBSkillEvent DoCast(TBSkillEvent skillEvent)
    {
        skillEvent = base.DoCast(skillEvent);
        List<TBLogicAgent> mountAgent = MountBuff(skillEvent);
		
		if(mWrapEmpty)
		{
			WrapSkillEvent(skillEvent, mountAgent);
		}
		
        return skillEvent;
    }

    protected override TBSkillEvent DoCastImpl()
    {
        TBSkillEvent skillEvent = new TBSkillEvent(agent_.GetId(), TBEventType.skill, skillInfo_.GetId());
        battle_.SendEvent(skillEvent, true, false);
		
		mWrapEmpty = true;

        return skillEvent;
    }
	
	protected virtual List<TBLogicAgent> GetMountBuffAgent()
	{
		List<TBLogicAgent> tempAgent = null;
		// Self-targeted buffs reuse targets_, which this class never fills; TBNormalSkill sets it
		// when it finds its skill targets. Any other find type runs a fresh search from the
		// caster.
		if(buffFindType_ == FindTargetType.self)
		{
			tempAgent = targets_;
		}
		else
		{
			tempAgent = TBFindTargetStrategy.GetInstance().FindSkillTargets(agent_, buffTargetNum_, buffFindType_);
		}
		// A null or empty list skips filtering and is returned as is.
		if(tempAgent != null && tempAgent.Count > 0)
		{
			tempAgent = TBFindTargetStrategy.GetInstance().FilterTargetWithFilterType(tempAgent, buffFilterType_, 6);
		}

		return tempAgent;
	}

    protected virtual List<TBLogicAgent> MountBuff(TBSkillEvent skillEvent)
    {
        List<TBLogicAgent> tempAgent = null;
        if (skillInfo_.GetBuffType() == BuffType.none)
        {
            return tempAgent;
        }
	
		tempAgent = GetMountBuffAgent ();
		
		if(tempAgent != null)
		{
			// Walking backwards keeps the indexes valid while artifacts are removed.
			for(int i = tempAgent.Count - 1; i >= 0; i --)
			{
				if(tempAgent[i].IsArtifact)
				{
					tempAgent.RemoveAt(i);
				}
			}
		}

        if (tempAgent != null)
        {
            foreach (TBLogicAgent agent in tempAgent)
            {
                // Each target rolls on its own, so with several targets some may get the buff and
                // others not. The returned list still holds every candidate, including those that
                // lost the roll.
                if (IsWillBeMountBuff(agent))
                {
                    // The factory makes a new buff for each target; a null result skips only that
                    // target.
                    TBLogicBuff buff = TBLogicBuffFactory.GetInstance().CreateBuff(this);
                    if (buff == null)
                    {
                        continue;
                    }
                    agent.MountBuff(buff);

                    #region 免疫buff判断
                    // The buff is mounted first. If it is a debuff and the target has an immunity
                    // counter, the counter is triggered with this event and unmounted once it
                    // reports invalid.
                    TBLogicCountStateBuff immune = agent.GetImmuneDeBuff();
                    if (immune != null && buff.IsDebuff())
                    {
                        immune.TriggerCount(agent, skillEvent);
                        if (immune.IsInvalid())
                        {
                            agent.UnMountBuff(immune);
                        }
                    }
                    #endregion
                }
            }
        }
        return tempAgent;

    }

    /// <summary>
    /// 是否携带Buff
    /// </summary>
    /// <returns></returns>
    protected virtual bool CanMountBuff()
    {
        return RandomMountBuff();
    }

    protected bool RandomMountBuff()
    {
        int rate = skillInfo_.GetMountBuffRate();

        // Same roll as IsWillBeMountBuff, but taken from this skill's battle. Mounting needs the
        // roll to be strictly below the rate, so rate 300 with roll 300 fails.
        int randValue = BattleParam.GetInt(battle_.GetActionPlayer().GetRandValue() * 1.0 * 1000);
        if (randValue < rate)
        {
            return true;
        }

        return false;
    }

    protected bool IsWillBeMountBuff(TBLogicAgent target)
    {
        int rate = skillInfo_.GetMountBuffRate();

        // The roll comes from the target's battle rather than from battle_.
        int randValue = BattleParam.GetInt(target.GetBattle().GetActionPlayer().GetRandValue() * 1.0 * 1000);
        if (randValue < rate)
        {
            return true;
        }

        return false;
    }

    protected void WrapSkillEvent(TBSkillEvent emptySkillEvent, List<TBLogicAgent> buffMount)
    {
        if (emptySkillEvent != null && buffMount != null)
        {
            // With several targets, one copy of the event per target is added as target data; with
            // one target, that target is set on the event itself.
            if (buffMount.Count > 1)
            {
                foreach (TBLogicAgent agent in buffMount)
                {
                    TBSkillEvent item = new TBSkillEvent(emptySkillEvent);
                    item.SetTarget(agent.GetId());
                    emptySkillEvent.AddTargetData(item);
                }
                return;
            }
            if (buffMount.Count == 1)
            {
                emptySkillEvent.SetTarget(buffMount[0].GetId());
                return;
            }
        }
		// A null or empty target list marks the event with SetCancelSend.
		if(emptySkillEvent != null)
        {
            emptySkillEvent.SetCancelSend(true);
        }
    }

	public override TBSkillEvent DoCastImpl (TBSkillEvent skillEvent)
	{
		// The incoming event is not read.
		return DoCastImpl();
	}
}
