/*
 * Plays the run animation unless it is none, then tweens the caster's moveObj to its own team
 * anchor (GetCastPoint with aoe forced) over finishTime and waits that long.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TBDRunToCenterItemPlayer : TBDSkillItemPlayer
{
	public TBBattleAnimTrigger runAnimTrigger;

	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		var cast = skillPlayer.GetCastAgent();
		if (runAnimTrigger != TBBattleAnimTrigger.none)
			cast.GetAnimAgent().Triggle(runAnimTrigger.ToString());
		GameObject castObj = cast.moveObj;
		Vector3 targetPoint = skillPlayer.GetCastPoint(true);
		HOTween.To(castObj.transform, finishTime, new TweenParms().Prop("position", targetPoint)).Play();

		yield return new WaitForSeconds(finishTime);
	}
}
