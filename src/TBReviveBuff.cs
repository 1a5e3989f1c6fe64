/// <summary>
/// Revives its mount agent only when CanRevive allows. It applies the normal cure effect with the
/// buff data, flags the event as a revive and sends it to the battle before the agent re-enters the
/// field.
/// </summary>
public class TBReviveBuff : TBLogicBuff
{
	protected TBSkillEffect curEffect;
	public TBReviveBuff (TBLogicSkill skill) : base (skill)
	{
		curEffect = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.normalCure);
	}

	public void HanlderReviev(TBLogicAgent mountAgent, bool lastEventSend = false){
		if (mountAgent.CanRevive()){
				TBSkillEvent skillEvent = new TBSkillEvent(castAgent_.GetId(), TBEventType.buffPlay, mBuffId);
				JsonValue skillInfoData = skillInfo_.GetBuffData();
				mountAgent.OnRevive();
				skillEvent = curEffect.HandlerSkillEffect (castAgent_, mountAgent, skillInfoData, 0, 0, skillEvent);
				skillEvent.SetRevive(true);
				battle_.SendEvent(skillEvent, true, lastEventSend);
				mountAgent.OnAriseInBattleField();
		    }

		}
}
