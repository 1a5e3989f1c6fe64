/*
 * Tweens the caster's moveObj over a fixed 0.325 seconds to a point dis1 short of the target
 * point, turning it to face the target first when isTurn is set.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;

public class TBDRunItemPlayer : TBDSkillItemPlayer
{
	public TBBattleAnimTrigger runAnimTrigger;
	public float dis1 = 1;
	public float speed = 0.5f;
	public bool isAoe;
	public bool isPosition;
	public bool isTurn = true;

	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		var cast = skillPlayer.GetCastAgent();
		finishTime = 0.325f;
		if (runAnimTrigger != TBBattleAnimTrigger.none)
			cast.GetAnimAgent().Triggle(runAnimTrigger.ToString());
		GameObject castObj = cast.moveObj;
		Vector3 targetPoint = skillPlayer.GetTargetPoint(isAoe, isPosition);

		if (isTurn)
		{
			Vector3 dir = targetPoint - castObj.transform.position;
			dir.Normalize();
			cast.SetForward(dir);
		}
		// The stopping distance is measured along the caster's forward direction, so with isTurn
		// off it follows the old facing rather than the line to the target.
		Vector3 targetPos = targetPoint - cast.GetForward(true) * dis1;
		HOTween.To(castObj.transform, finishTime, new TweenParms().Prop("position", targetPos)).Play();

		yield return new WaitForSeconds(finishTime);
	}
}
