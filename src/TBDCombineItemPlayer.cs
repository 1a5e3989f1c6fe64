/*
 * Runs several item players in parallel as one step: each non-null child is activated and its
 * Execute coroutine started without waiting. Then this coroutine either waits finishTime or polls
 * every frame until every non-null child reports IsFinish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TBDCombineItemPlayer : TBDSkillItemPlayer
{
	public TBDSkillItemPlayer[] players = new TBDSkillItemPlayer[0];
	public bool isUseTimeToFinish = true;

	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		foreach (var player in players)
		{
			if (player == null)
			{
				BJDebug.Log("has an null item player. plaease remove");
			}
			else
			{
				player.gameObject.SetActive(true);
				StartCoroutine(player.Execute(skillPlayer));
			}
		}

		if (isUseTimeToFinish)
		{
			yield return new WaitForSeconds(finishTime);
		}
		else
		{
			// Null entries count as finished, so an array holding only nulls ends after one frame.
			while (true)
			{
				yield return 1;

				bool isFinish = true;
				foreach (var player in players)
				{
					if (player == null)
					{
						continue;
					}
					else if (!player.IsFinish())
					{
						isFinish = false;
						break;
					}
				}

				if (isFinish)
				{
					BJDebug.Log("the time is finish for combine " + Time.time);
					yield break;
				}
			}
		}

		BJDebug.Log("the time is finish for combine " + Time.time);
	}
}
