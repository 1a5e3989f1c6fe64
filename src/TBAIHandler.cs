/*
 * Chooses and casts at most one AI skill per Execute call. It asks both the attack and defend
 * strategies for candidate skills and picks the team whose first candidate's agent is faster. It
 * then takes one skill from that list using the action player's random value. The chosen skill is
 * passed to battle_.RecordSkillForAnger and then to the attack strategy's DoCastSkill. The attack
 * strategy also owns the reserved skill; this class only forwards to it.
 */
using System;
using System.Collections.Generic;




public class TBAIHandler
{
    protected TBLogicBattle battle_;

    protected TBAINormalStrategy attackStrategy_;

    protected TBAIStrategy defendStrategy_;

    public TBAIHandler(TBLogicBattle battle, TBAINormalStrategy attackStrategy, TBAIStrategy defendStrategy)
    {
        battle_ = battle;
        attackStrategy_ = attackStrategy;
        defendStrategy_ = defendStrategy;
    }

    public TBAINormalStrategy GetAttackStrategy()
    {
        return attackStrategy_;
    }

    public TBAIStrategy GetDefendStrategy()
    {
        return defendStrategy_;
    }

    public void Execute()
    {
        if (CanCastSkill())
        {
            // Either list may be null; when both are, GetCastSkill returns null and nothing is
            // cast.
            TBLogicSkill castSkill = GetCastSkill(GetAISkills(attackStrategy_), GetAISkills(defendStrategy_));
            if (castSkill != null)
            {
                battle_.RecordSkillForAnger(castSkill.GetAgent(), castSkill.GetSkillInfo().GetId());
                // DoCastSkill always goes to the attack strategy, even when the skill came from
                // the defend list; it only clears the reserved skill when the cast skill equals
                // it.
                attackStrategy_.DoCastSkill(castSkill);
            }
        }
    }

    public void SetReservedSkill(TBLogicSkill reservedSkill)
    {
        attackStrategy_.SetReservedSkill(reservedSkill);
    }

    public TBLogicSkill GetReservedSkill()
    {
        return attackStrategy_.GetReservedSkill();
    }

    public bool HaveReservedSkill()
    {
        return attackStrategy_.GetReservedSkill() != null;
    }

    protected bool CanCastSkill()
    {
        bool result = false;
        result = (battle_ != null && battle_.CanCastSkill());
        return result;
    }

    protected List<TBLogicSkill> GetAISkills(TBAIStrategy strategy)
    {
        List<TBLogicSkill> result = null;
        if (strategy != null)
        {
            result = strategy.GetAISkillList();
            if (result != null && result.Count > 0)
            {
                return result;
            }
        }

        return result;
    }

    /// <summary>
    /// When both teams offer skills, the agent of each list's first entry decides. The defend list
    /// wins only if its speed is strictly greater, so ties go to attack: speeds 10 and 10 pick
    /// attack; 9 and 12 pick defend.
    /// </summary>
    protected TBLogicSkill GetCastSkill(List<TBLogicSkill> attackSkills, List<TBLogicSkill> defendSkills)
    {
        TBLogicSkill result = null;
        if (attackSkills == null && defendSkills == null)
        {
            return result;
        }
        if (attackSkills != null && defendSkills != null)
        {
            int speed = attackSkills[0].GetAgent().GetCurrentSpeed();
            int speed2 = defendSkills[0].GetAgent().GetCurrentSpeed();
            List<TBLogicSkill> skillList = attackSkills;
            if (speed2 > speed)
            {
                skillList = defendSkills;
            }
            result = GetCastSkill(skillList);
        }
        else
        {
            if (attackSkills != null)
            {
                result = GetCastSkill(attackSkills);
            }
            else
            {
                result = GetCastSkill(defendSkills);
            }
        }
        return result;
    }

    protected TBLogicSkill GetCastSkill(List<TBLogicSkill> skills)
    {
        if (skills != null && skills.Count > 0)
        {
            if (skills.Count == 1)
            {
                return skills[0];
            }
            // Scales the random value by the list length and converts it with BattleParam.GetInt
            // to get an index; for example, 0.5 with 4 skills gives 2.0 before conversion.
            int index = BattleParam.GetInt((double)battle_.GetActionPlayer().GetAIRandValue() * 1.0 * skills.Count);
            return skills[index];
        }
        return null;
    }

    /// <summary>
    /// Returns the list with the higher weight, or null when the weights are equal.
    /// </summary>
    protected List<TBLogicSkill> GetCastTeam(List<TBLogicSkill> attackSkills, List<TBLogicSkill> defendSkills, int attackWeight, int defendWeight)
    {
        if (attackWeight > defendWeight)
        {
            return attackSkills;
        }
        if (attackWeight < defendWeight)
        {
            return defendSkills;
        }
        return null;
    }
}
