/*
 * Holds an effect back until the caster model reports a revive trigger, then plays it through the
 * base effect player.
 */
using UnityEngine;
using System.Collections;

public class TBDDelayEffectItemPlayer : TBDEffectItemPlayer
{
	protected float maxDelayTime = 5.0f;
	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		float curDelayTime = 0.0f;
		float waitStartTime = 0.0f;
		bool setPrevent = true;


		bool isTriggleRevive;

		while (true)
		{
			// Elapsed time is summed from real time across fixed-update waits, so time scale does
			// not change it; once more than 3 seconds have passed, ReviveShow is called once.
			isTriggleRevive = skillPlayer.GetCastAgent().GetModel().IsTriggerRevive(true);

			if (isTriggleRevive)
			{
				break;
			}
			else if (curDelayTime > 3f && setPrevent)
			{
				setPrevent = false;
				skillPlayer.GetCastAgent().GetModel().ReviveShow();
			}

			waitStartTime = Time.realtimeSinceStartup;
			yield return new WaitForFixedUpdate();
			curDelayTime += Time.realtimeSinceStartup - waitStartTime;
		}
		Debug.Log(" curDelayTime " + curDelayTime + "is flag " + isTriggleRevive);

		yield return StartCoroutine(base.ExecuteImpl(skillPlayer));
	}
}
