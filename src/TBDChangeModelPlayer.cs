/*
 * Has the caster switch its player object, with -1 as the argument, and broadcasts the skill event
 * on "change_model_for_suit". It then waits one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TBDChangeModelPlayer : TBDSkillItemPlayer 
{
	
	public TBDChangeModelPlayer()
	{
	}
	
	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		TBDViewAgent cast = skillPlayer.GetCastAgent();
		cast.ChangePlayerObj(-1);
		EventNotificationCenter.GetInstance().Broadcast<TBSkillEvent>("change_model_for_suit", skillPlayer.GetSkillEvent());
		yield return 0;
	}
}
