/*
 * Skill item that turns the caster to face the skill's target point, or, with isReconvert, tweens
 * the player object's forward toward the caster's own forward. It then waits finishTime.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class TBDTurnToItemPlayer : TBDSkillItemPlayer
{
	public TBBattleAnimTrigger runAnimTrigger;

	public bool isAoe;

	public bool isReconvert;

	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		TBDViewAgent cast = skillPlayer.GetCastAgent();
		GameObject castObj = cast.moveObj;
		Vector3 targetPoint = skillPlayer.GetTargetPoint(isAoe, false);
		Vector3 toTarget = targetPoint - castObj.transform.position;
		// If the caster stands on the target point, the difference is too small to normalize and
		// becomes a zero vector.
		toTarget.Normalize();
		if (isReconvert)
		{
			HandleReconvert(cast.GetPlayerObj().transform, cast.GetForward(false));
		}
		else
		{
			cast.SetForward(toTarget);
		}
		yield return new WaitForSeconds(finishTime);
	}
	
	protected void HandleReconvert(object target, Vector3 toTarget)
	{
		// HOTween animates the "forward" property of the passed object over finishTime, so the
		// turn runs while the coroutine waits.
		TweenParms parms = new TweenParms().Prop("forward", toTarget);
		HOTween.To(target, finishTime, parms).Play();
	}
}
