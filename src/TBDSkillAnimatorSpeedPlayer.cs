/*
 * Sets the caster's animator speed. When IsAniSpeedEnd is set, it returns to normal update at the
 * battle speed rate; otherwise it runs on unscaled time at AnimatorSpeed times that rate.
 */
using UnityEngine;
using System.Collections;

public class TBDSkillAnimatorSpeedPlayer : TBDSkillItemPlayer
{
	public bool IsAniSpeedEnd;
	public float AnimatorSpeed = 0.66f;

	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		var ani = skillPlayer.GetCastAgent().GetAnimAgent().GetAnimator();
		var allSpeedRate = TBBattleContext.GetInstance().GetSpeedRate();
		if (IsAniSpeedEnd)
		{
			ani.updateMode = AnimatorUpdateMode.Normal;
			ani.speed = allSpeedRate;
		}
		else
		{
			ani.updateMode = AnimatorUpdateMode.UnscaledTime;
			ani.speed = AnimatorSpeed * allSpeedRate;
		}

		yield return 1;
	}
}
