/*
 * Moves the caster's moveObj back to the agent's own transform position over a fixed 0.225 seconds
 * while the run animation plays. It then triggers stand and, unless isNoTurnTo is set, turns the
 * caster toward its team.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TBDRunBackItemPlayer : TBDSkillItemPlayer
{
	public TBBattleAnimTrigger runAnimTrigger;
	public float speed = 0.5f;
	public bool isNoTurnTo;

	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		var cast = skillPlayer.GetCastAgent();
		finishTime = 0.225f;
		Vector3 curPoint = cast.transform.position;
		GameObject castObj = cast.moveObj;

		if (!isNoTurnTo)
		{
			// The direction points from the moved object back to its home position.
			Vector3 dir = curPoint - castObj.transform.position;
			cast.SetForward(dir);
		}

		cast.GetAnimAgent().Triggle(runAnimTrigger.ToString());

		HOTween.To(castObj.transform, finishTime, new TweenParms().Prop("position", curPoint)).Play();

		yield return new WaitForSeconds(finishTime);

		cast.GetAnimAgent().Triggle(TBBattleAnimTrigger.stand.ToString());
		if (!isNoTurnTo)
		{
			cast.TurnToTeam();
		}
	}
}
