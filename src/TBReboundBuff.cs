/// <summary>
/// Reflects part of the hurt its mount agent takes back onto the caster and lowers the hurt taken
/// by that share. The reflected hit is recorded as a reboundhurt extra on the original event.
/// </summary>
public class TBReboundBuff : TBLogicBuff
{
	public TBReboundBuff (TBLogicSkill skill):base(skill)
	{
	}

	public int HandlerReboundBuff(TBLogicAgent castAgent, int hurt, TBSkillEvent skillEvent){
		// The share comes from value_ through ConverseRate. It may later be capped by the first
		// reboundHurt buff's extraData maxhurt, but the caller's hurt is lowered by the uncapped
		// share.
		int reboundHurt = BattleParam.GetInt (hurt * ConverseRate (value_));
		hurt -= reboundHurt;
		hurt = hurt >= 0 ? hurt : 0;
		skillEvent.SetHpOffset (-hurt);
		foreach(TBLogicBuff buff in mountAgent_.GetBuffList()){
			if(buff.GetBuffType() == BuffType.reboundHurt){
				JsonValue jsonVauleMaxhurt = buff.GetSkillInfo().GetBuffData().Get("extraData");
				if (jsonVauleMaxhurt != null && jsonVauleMaxhurt.GetString() != ""){
					if(reboundHurt > jsonVauleMaxhurt.Get("maxhurt").GetInt())
						reboundHurt = jsonVauleMaxhurt.Get("maxhurt").GetInt();
				}
				break;
			}

		}
		TBSkillEvent reboundSkillEvent = new TBSkillEvent(mountAgent_.GetId(), TBEventType.buffPlay, mBuffId);
		int remainHp = castAgent.GetRemainHp();
		if(!castAgent.IsDead() && castAgent.HasDeadSkill())
		{
			// A living caster with a death skill keeps at least 1 hp: with 40 hp left, a 60
			// rebound becomes 39.
			reboundHurt = reboundHurt >= remainHp ? remainHp -1 : reboundHurt;
		}
		reboundHurt = castAgent.OnDirectHurt(reboundSkillEvent,mountAgent_,reboundHurt);
		if(castAgent.IsDead())
		{
			reboundSkillEvent.SetReboundDead(true);
		}
		BJDebug.Log ("<color=purple>rebound hurt cast: " + mountAgent_.GetAgentName () + "</color>\ncast id: " + mountAgent_.GetId () + "\ntarget: " + castAgent.GetAgentName () + "\ntarget id: " + castAgent.GetId () + "\n value: " + reboundHurt + "\n");
		reboundSkillEvent.SetTarget (castAgent.GetId ());
		reboundSkillEvent.SetHpOffset (reboundHurt);
		skillEvent.AddExtra ("reboundhurt", reboundSkillEvent);
		return hurt;
	}

	public override void MergeBuff (TBLogicBuff buff)
	{
		// A value further from zero in the old value's direction replaces value and turns: 200
		// gives way to 300, and -100 to -200. An equal value goes to the base merge, and any other
		// is ignored.
		bool oldBuffPositive = value_ >= 0;
		if(buff.GetValue() > value_ && oldBuffPositive ||
			buff.GetValue() < value_ && !oldBuffPositive){
			value_ = buff.GetValue ();
			lifeTurn_ = buff.GetLifeTurns ();
			SendMerge();
		}
		else if(buff.GetValue() == value_){
			base.MergeBuff (buff);
		}
	}
}
