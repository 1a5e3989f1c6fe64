/*
 * Replaces the caster on its team with a separate body built at construction. That body is either
 * a clone given the agent info and skill from the skill's extraData, or a GClone copy when no
 * suitData is present. Casting swaps the bodies, refills the new body's HP and anger, and sends an
 * embodiment event. When buff data exists, it then casts a TBEmptySkill owned by the new body and
 * attaches that event to the embodiment event.
 */
using UnityEngine;


public class TBEmbodimentSkill : TBLogicSkill
{
    protected TBLogicAgent embodimentAgent;
	
	protected bool mWrapEmpty;

    protected TBLogicSkill normalSkill_;
    protected int changeId = -1;

    public TBEmbodimentSkill(TBLogicAgent agent, SkillInfo skillInfo)
        : base(agent, skillInfo)
    {
        JsonValue suitData = skillInfo.GetSkillValueData().Get("extraData").Get("suitData");
        if (suitData != null && !suitData.IsNull())
        {
            // Clone is followed by SClone from the original, and the suit info then overwrites the
            // copied info, so the body's stats come from suitData.
            embodimentAgent = agent.Clone();
            embodimentAgent.SClone(agent);
            AgentInfo tempInfo = new AgentInfo(suitData);
            embodimentAgent.SetInfo(tempInfo);
            JsonValue skillData = skillInfo.GetSkillValueData().Get("extraData").Get("skillData");
            if (skillData != null && !skillData.IsNull())
            {
                SkillInfo tempSkillInfo = new SkillInfo(skillData);
                // The skill is initialised on the new body, so it belongs to that agent rather
                // than to the caster.
                embodimentAgent.InitLogicSkill(tempSkillInfo, tempInfo.GetSkillMap(), embodimentAgent);

            }
        }
        else
        {
            embodimentAgent = agent.GClone();

        }
        JsonValue buffData = skillInfo.GetBuffData();
        if (buffData != null && !buffData.IsNull())
        {
            // Bound to embodimentAgent, so the attached buff search starts from the new body,
            // which is already on the team by the time it is cast.
            normalSkill_ = new TBEmptySkill(embodimentAgent, skillInfo);
        }
    }


    protected override TBSkillEvent DoCastImpl()
    {
        if (embodimentAgent == null)
        {
            return null;
        }
        TBSkillEvent skillEvent = new TBSkillEvent(agent_.GetId(), TBEventType.embodiment, skillInfo_.GetId());
        HandlerEmbodimentSkill();
        // The embodiment event is sent before the attached event is built and linked to it.
        battle_.SendEvent(skillEvent, true, false);
        if (normalSkill_ != null)
        {
            normalSkill_.SetBattle(battle_);
            // Turn 0 is set again on each cast, just before DoCast.
            normalSkill_.SetSkillPlayerTurn(0);
            TBSkillEvent empty = normalSkill_.DoCast();
            empty.SetIsAttach(true);
            skillEvent.SetAttachEvent(empty);
        }
        return skillEvent;
    }

    protected void HandlerEmbodimentSkill()
    {
        TBLogicTeam team = agent_.GetTeam();
        // Removal comes first, then the full-HP refill and anger reset, then the add, so the team
        // ends up holding the refreshed body.
        team.RemoveAgent(agent_);
        embodimentAgent.GetInfo().SetHp(embodimentAgent.GetInfo().GetMaxHp());
        embodimentAgent.ResetAnger();
        team.AddAgent(embodimentAgent);
    }
	
	public override TBSkillEvent DoCastImpl(TBSkillEvent skillEvent)
	{
		// The incoming event is not read; this only sets the flag and runs the parameterless cast.
		mWrapEmpty = true;
		
		return DoCastImpl();
	}
}
