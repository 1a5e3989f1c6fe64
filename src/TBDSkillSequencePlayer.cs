/*
 * Runs its child item players one after another with the same skill player, waiting for each to
 * finish before starting the next.
 */
using UnityEngine;
using System.Collections;

public class TBDSkillSequencePlayer : TBDSkillItemPlayer
{
	public TBDSkillItemPlayer[] players = new TBDSkillItemPlayer[0];

	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		foreach (var player in players)
		{
			yield return StartCoroutine(player.Execute(skillPlayer));
		}
	}
}
