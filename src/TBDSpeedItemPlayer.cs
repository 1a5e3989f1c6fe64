/*
 * Skill item that sets the battle's skill speed rate and copies the context's resulting rate into
 * Time.timeScale. With isGuide set, it acts only when the skill event is a guide.
 */
using System.Collections;
using UnityEngine;

public class TBDSpeedItemPlayer : TBDSkillItemPlayer
{
	public bool isGuide;
	
	public float speedRate = 1f;
	
	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		bool doIt = !isGuide;
		if (isGuide)
		{
			doIt = skillPlayer.GetSkillEvent().IsGuide();
		}
		if (doIt)
		{
			TBBattleContext.GetInstance().SetSkillSpeedRate(speedRate);
			Time.timeScale = TBBattleContext.GetInstance().GetSpeedRate();
		}
		yield return 0;
	}
}
