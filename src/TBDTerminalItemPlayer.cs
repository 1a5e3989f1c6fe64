/*
 * Broadcasts "battle_skill_terminal" only when the skill event has no extra event named eventName,
 * then yields once.
 */
using System.Collections;

public class TBDTerminalItemPlayer : TBDSkillItemPlayer
{
	public string eventName;
	
	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		TBSkillEvent extraEvent = skillPlayer.GetSkillEvent().GetExtra(eventName);
		if (extraEvent == null)
		{
			EventNotificationCenter.GetInstance().Broadcast("battle_skill_terminal");
		}
		yield return 0;
	}
}
