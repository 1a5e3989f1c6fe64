/*
 * Converts a hero into its suit form. Its buffs are taken off, its halos are removed and Convert
 * is called, then the saved buffs are mounted again and the hero re-enters the field. For skills
 * not of hero type, the constructor also builds a second skill from the same skill info through
 * the factory. That skill is cast on turn 0 and its event is attached to the suit event; otherwise
 * the suit event targets the caster.
 */
using System.Collections.Generic;

public class TBSuitSkill : TBLogicSkill
{
    protected JsonValue suitData_;
    protected TBLogicSkill normalSkill_;

    public TBSuitSkill(TBLogicAgent agent, SkillInfo skillInfo)
        : base(agent, skillInfo)
    {
        suitData_ = skillInfo_.GetSkillValueData().Get("extraData");
        if(skillInfo_.GetSkillType() != SkillType.hero)
        {
            normalSkill_ = TBLogicSkillFactory.GetInstance().CreateSkill(skillInfo, agent);
        }
    }

    protected override TBSkillEvent DoCastImpl()
    {
        TBSkillEvent skillEvent = new TBSkillEvent(agent_.GetId(), TBEventType.suitSkill, skillInfo_.GetId());
        HandlerSuitSkill();
        if (normalSkill_ != null)
        {
            normalSkill_.SetBattle(battle_);
            normalSkill_.SetSkillPlayerTurn(0);
            TBSkillEvent empty = normalSkill_.DoCast();
            empty.SetIsAttach(true);
            skillEvent.SetAttachEvent(empty);

        }
        else
        {
            skillEvent.SetTarget(agent_.GetId());
        }
        // The event is sent only after the attached event has been linked to it.
        battle_.SendEvent(skillEvent, true, false);
        return skillEvent;
    }

    protected void HandlerSuitSkill()
    {
        TBLogicHeroAgent hero = agent_ as TBLogicHeroAgent;
        // Agents that are not heroes are left untouched, but the event is still built and sent.
        if (hero != null)
        {
            List<TBLogicBuff> buffs = hero.CleanAllBuff();
            hero.RemoveAllHalo(true);
            hero.Convert();
            foreach(TBLogicBuff buff in buffs)
            {
                hero.MountBuff(buff);
            }
            hero.OnAriseInBattleField();        
        }
    }
}
