/*
 * Base for AI strategies. It binds a battle and the team for one side, resolved once in the
 * constructor, and leaves skill listing and post-cast handling to subclasses. GetCastSkill returns
 * a single skill directly; for longer lists it picks one by scaling the action player's random
 * value by the list length.
 */
using System;
using System.Collections.Generic;




public abstract class TBAIStrategy
{
    protected TBLogicBattle battle_;

    protected TBLogicTeam myTeam_;

    public abstract List<TBLogicSkill> GetAISkillList();

    public abstract void DoCastSkill(TBLogicSkill skill);

    public TBAIStrategy(TBLogicBattle battle, bool isAttack)
    {
        this.battle_ = battle;
        this.myTeam_ = battle_.GetTeam(isAttack);
    }

    public TBLogicSkill GetCastSkill(List<TBLogicSkill> skills)
    {
        if (skills != null && skills.Count > 0)
        {
            if (skills.Count == 1)
            {
                return skills[0];
            }
            int index = BattleParam.GetInt((double)battle_.GetActionPlayer().GetAIRandValue() * 1.0 * skills.Count);
            return skills[index];
        }
        return null;
    }
}
