/*
 * Skill item that reports damage to the UI. It broadcasts SKILL_CAST_UI_EVENT with a TBEventInfo
 * for each target. It sends TOTAL_HURT_UI_EVENT with the summed negative offset of skill or suit
 * skill events, and HURT_SKILL_EVENT for dodge, crit, block or immune results. A non-final step
 * shows showPercent of the hp offset and removes it from the remaining amount through CutDownHp; a
 * final step shows what remains. When eventName is set, only that extra event is reported.
 */
using System.Collections;
using UnityEngine;

public class TBDUnderattackItemPlayer : TBDSkillItemPlayer
{
	public string eventName;

	public bool noTipWhenZero;

	[Range(0f, 1f)]
	[Tooltip("hp percent")]
	public float showPercent = 1f;

	public bool isFinal = true;

	public bool isDelay = true;

	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		if (string.IsNullOrEmpty(eventName))
		{
			int showHp;
			int hpOffset;
			bool needHurtEvent;
			TBSkillEvent skillEvent = skillPlayer.GetSkillEvent();
			if (!skillEvent.IsAoe())
			{
				hpOffset = skillEvent.GetHpOffset();
				showHp = skillPlayer.GetRemainHpOffset();
				// On a single target, the hurt event fires only on the first hp change, or on a
				// final step whose offset is zero.
				needHurtEvent = hpOffset != 0 && skillPlayer.IsFirstChangeHp();
				if (!isFinal)
				{
					// The cast truncates toward zero: hpOffset -200 with showPercent 0.33 shows
					// -66.
					showHp = (int)(hpOffset * showPercent);
					skillPlayer.CutDownHp(showHp);
				}
				else
				{
					// A zero offset still sends the hurt event on the final step, so dodge or
					// immune results are announced even without damage.
					if (hpOffset == 0)
					{
						needHurtEvent = true;
					}
					if (skillEvent.GetType() == TBEventType.skill || skillEvent.GetType() == TBEventType.suitSkill)
					{
						int totalHurt = skillEvent.GetHpOffset();
						if (totalHurt < 0)
						{
							EventNotificationCenter.GetInstance().Broadcast<int>("TOTAL_HURT_UI_EVENT", totalHurt);
						}
					}
				}
				TBEventInfo eventInfo = new TBEventInfo(showHp, skillEvent.GetTarget(), showPercent, isFinal, noTipWhenZero, isDelay);
				EventNotificationCenter.GetInstance().Broadcast<TBSkillEvent, TBEventInfo>("SKILL_CAST_UI_EVENT", skillEvent, eventInfo);
				if (needHurtEvent)
				{
					SendHurtEvent(skillEvent);
				}
			}
			else
			{
				if (skillEvent.GetType() == TBEventType.skill || skillEvent.GetType() == TBEventType.suitSkill)
				{
					int totalHurt = 0;
					foreach (TBSkillEvent targetData in skillEvent.GetTargetDatas())
					{
						// When isFinal is false nothing is summed, so no total is broadcast for a
						// partial step.
						if (isFinal)
						{
							totalHurt += targetData.GetHpOffset();
						}
					}
					if (totalHurt < 0)
					{
						EventNotificationCenter.GetInstance().Broadcast<int>("TOTAL_HURT_UI_EVENT", totalHurt);
					}
				}
				foreach (TBSkillEvent targetEvent in skillEvent.GetTargetDatas())
				{
					hpOffset = targetEvent.GetHpOffset();
					showHp = skillPlayer.GetRemainHpOffset(targetEvent.GetTarget());
					// For AoE, the hurt event fires when the remaining offset still equals the
					// full offset, meaning no earlier partial step has cut it.
					needHurtEvent = hpOffset != 0 && hpOffset == showHp;
					if (!isFinal)
					{
						showHp = (int)(hpOffset * showPercent);
						skillPlayer.CutDownHp(targetEvent.GetTarget(), showHp);
					}
					else if (hpOffset == 0)
					{
						needHurtEvent = true;
					}
					TBEventInfo targetInfo = new TBEventInfo(showHp, targetEvent.GetTarget(), showPercent, isFinal, noTipWhenZero, isDelay);
					EventNotificationCenter.GetInstance().Broadcast<TBSkillEvent, TBEventInfo>("SKILL_CAST_UI_EVENT", targetEvent, targetInfo);
					if (needHurtEvent)
					{
						SendHurtEvent(targetEvent);
					}
				}
			}
		}
		else
		{
			TBSkillEvent extraEvent = skillPlayer.GetSkillEvent().GetExtra(eventName);
			if (extraEvent != null)
			{
				TBEventInfo extraInfo = new TBEventInfo(extraEvent.GetHpOffset(), extraEvent.GetTarget(), showPercent, isFinal, noTipWhenZero, isDelay);
				EventNotificationCenter.GetInstance().Broadcast<TBSkillEvent, TBEventInfo>("SKILL_CAST_UI_EVENT", extraEvent, extraInfo);
			}
		}
		yield return 0;
	}

	protected void SendHurtEvent(TBSkillEvent skillEvent)
	{
		if (skillEvent != null)
		{
			// Only these four outcomes produce HURT_SKILL_EVENT; ordinary hits send nothing here.
			if (skillEvent.IsDodge() || skillEvent.IsCrit() || skillEvent.IsBlockHurt() || skillEvent.IsImmune())
			{
				EventNotificationCenter.GetInstance().Broadcast<TBSkillEvent>("HURT_SKILL_EVENT", skillEvent);
			}
		}
	}
}
