	/*
	 * Turns a hurt amount into a heal for the mount agent and records it as a vampire extra on the
	 * hit's event.
	 */
	using UnityEngine;

	public class TBVampireBuff:TBLogicBuff
	{
		protected TBSkillVampireCureEffect vampireEffct;

		public TBVampireBuff (TBLogicSkill skill):base(skill)
		{
			vampireEffct = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.vampireCure) as TBSkillVampireCureEffect;
		}

		public override void MergeBuff (TBLogicBuff buff)
		{
			// A value further from zero in the old value's direction replaces value and turns; an
			// equal value goes to the base merge, and any other is ignored.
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

		public void HandlerVampireBuff(int hurt, TBSkillEvent skillEvent){
			// The heal amount comes from the vampire cure effect, using the hurt and value_.
			int curvalue = vampireEffct.HandlerVampireCureEffect (mountAgent_, hurt, value_);
			TBSkillEvent CureEvent = new TBSkillEvent (mountAgent_.GetId (), TBEventType.buffPlay, mBuffId);
			CureEvent.SetTarget (mountAgent_.GetId ());
			CureEvent.SetHpOffset (curvalue);
			skillEvent.AddExtra ("vampire", CureEvent);
		}
	}
