/*
 * Sends an animation trigger to the caster, or to every target when isCast is false, then waits
 * finishTime. Agents without an anim agent are skipped. An "attacked" trigger also makes each
 * agent run its attacked reaction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TBDAnimatorItemPlayer : TBDSkillItemPlayer 
{
	public TBBattleAnimTrigger animTrigger;
	public bool isCast = true;
	public TBDAnimatorItemPlayer()
	{
	}
	
	// Override
	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		// With no skill player the coroutine ends at once, without waiting.
		if(skillPlayer == null)
		{
			yield break;
		}
		List<TBDViewAgent> agents = new List<TBDViewAgent>();
		agents.Add(skillPlayer.GetCastAgent());
		// The target list replaces the caster list entirely rather than adding to it.
		if(!isCast)
		{
			agents = skillPlayer.GetTargetAgents();
		}
		foreach(TBDViewAgent perAgent in agents)
		{
			if(perAgent == null)
			{
				Debug.Log("perAgent is null");
				continue;
			}
			BattleAnimAgent animAgent = perAgent.GetAnimAgent();
			if(animAgent == null)
			{
				Debug.Log("BattleAnimAgent is null");
				continue;
			}
			// The trigger name is the enum value's name.
			animAgent.Triggle(this.animTrigger.ToString());
			if(this.animTrigger.ToString() == TBBattleAnimTrigger.attacked.ToString())
			{
				perAgent.OnAnimAttacked();
			}
		}
		
		// Waits finishTime no matter how many agents were triggered.
		yield return new WaitForSeconds(finishTime);
	}
}
