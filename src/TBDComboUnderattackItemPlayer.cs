/*
 * Shows one combo hit. It picks the extra event named eventName, or the main event when there is
 * none, and deducts that event's hp offset from the skill player's remaining total. It then
 * broadcasts SKILL_CAST_UI_EVENT, and for dodge, crit, block or immune results also
 * HURT_SKILL_EVENT.
 */
using UnityEngine;
using System.Collections;

public class TBDComboUnderattackItemPlayer : TBDSkillItemPlayer
{
	public string eventName;
	public bool isDelay = true;

	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		var skillEvent = skillPlayer.GetSkillEvent();
		var curEvent = skillEvent.GetExtra(eventName);
		skillEvent = (curEvent == null ? skillEvent : curEvent);
		var hpOffset = skillEvent.GetHpOffset();
		skillPlayer.CutDownHp(hpOffset);
		var eventInfo = new TBEventInfo(hpOffset, skillEvent.GetTarget(), 1f, true, true, isDelay);
		EventNotificationCenter.GetInstance().Broadcast("SKILL_CAST_UI_EVENT",skillEvent, eventInfo);

		SendHurtEvent(skillEvent);
		yield return 0;
	}

	protected void SendHurtEvent(TBSkillEvent skillEvent)
	{
		if (skillEvent != null)
		{
			if (skillEvent.IsDodge() || skillEvent.IsCrit() || skillEvent.IsBlockHurt() || skillEvent.IsImmune())
			{
				EventNotificationCenter.GetInstance().Broadcast("HURT_SKILL_EVENT", skillEvent);
			}
		}
	}
}
