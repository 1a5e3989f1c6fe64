/*
 * Does nothing except wait one frame.
 */
using System.Collections;
using UnityEngine;

public class TBDCameraRecoverPlayer : TBDSkillItemPlayer
{
	public TBDCameraRecoverPlayer()
	{
	}
	
	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		yield return 0;
	}
}
