/*
 * Supplies the AI with skills for one team. A reserved skill takes precedence: it is offered alone
 * when it can fire now, and nothing is offered otherwise. Without a reservation, the team's
 * castable skills are offered only in auto mode or for the defending side. They are narrowed by
 * the team's priority filter and then to one randomly chosen skill. Setting or clearing the
 * reservation through SetReservedSkill broadcasts SKILL_RESERVE_FINISH.
 */
using System;
using System.Collections.Generic;

public class TBAINormalStrategy : TBAIStrategy
{
    private TBLogicSkill reservedSkill_ = null;

    protected bool mIsAttack;

    public TBAINormalStrategy(TBLogicBattle battle, bool isAttack) : base(battle, isAttack)
    {
        mIsAttack = isAttack;
    }

    /// <summary>
    /// Sets the reservation without the SKILL_RESERVE_FINISH broadcast that SetReservedSkill sends.
    /// </summary>
    public void ReserveSkill(TBLogicSkill reservedSkill)
    {
        reservedSkill_ = reservedSkill;
    }

    public bool HaveReservedSkill()
    {
        return reservedSkill_ != null;
    }

    public override List<TBLogicSkill> GetAISkillList()
    {
        List<TBLogicSkill> list = null;
        // While a skill is reserved, the auto/defend path is skipped even when the reservation
        // cannot be cast, so null is returned.
        if (reservedSkill_ != null)
        {
            if (CanCastReservedSkill())
            {
                list = new List<TBLogicSkill>();
                list.Add(reservedSkill_);
            }
        }
        else if (TBBattleContext.GetInstance().IsAuto() || !mIsAttack)
        {
            List<TBLogicSkill> canCastSkills = myTeam_.GetCanCastSkills();
            canCastSkills = FilterSkills(canCastSkills);
            return canCastSkills;
        }

        return list;
    }

    public override void DoCastSkill(TBLogicSkill skill)
    {
        if (mIsAttack && skill != null && skill.Equals(reservedSkill_))
        {
            ResetReservedSkill();
        }
    }

    protected bool CanCastReservedSkill()
    {
        // Reserved skills only fire for the attacking team; IsAvailableAnger, CanSkillTrigger and
        // a castRightNow trigger state must then all hold.
        if (!myTeam_.IsAttack())
        {
            return false;
        }
        bool result = false;
        if (reservedSkill_.GetAgent().IsAvailableAnger())
        {
            if (reservedSkill_.GetAgent().CanSkillTrigger())
            {
                if (reservedSkill_.GetTriggerState() == TBSkillStatue.castRightNow)
                {
                    result = true;
                }
            }
        }

        return result;
    }

    public void SetReservedSkill(TBLogicSkill reservedSkill)
    {
        reservedSkill_ = reservedSkill;
        int data = -1;
        if (reservedSkill_ != null)
        {
            // Packs skill id and agent id into one int: skill 12 on agent 5 gives 1205. A cleared
            // reservation sends -1.
            data = reservedSkill_.GetSkillId() * 100 + reservedSkill_.GetAgent().GetId();
        }
        EventNotificationCenter.GetInstance().Broadcast<int>("SKILL_RESERVE_FINISH", data);
    }

    public TBLogicSkill GetReservedSkill()
    {
        return reservedSkill_;
    }

    public void ResetReservedSkill()
    {
        SetReservedSkill(null);
    }

    /// <summary>
    /// Returns a one-element list holding the randomly picked skill, or null when the filtered list
    /// is null or empty.
    /// </summary>
    protected List<TBLogicSkill> FilterSkills(List<TBLogicSkill> skills)
    {
        List<TBLogicSkill> skillList = myTeam_.FilterSKillsWithPriority(skills);
        TBLogicSkill castSkill = GetCastSkill(skillList);
        List<TBLogicSkill> list = null;
        if (castSkill != null)
        {
            list = new List<TBLogicSkill>();
            list.Add(castSkill);
        }
        return list;
    }
}
