/*
 * Holds camera targeting settings, but its run only waits one frame; none of these fields are read
 * here.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class TBDCameraTargetItemPlayer : TBDSkillItemPlayer 
{
	public float orthoSize;
	public Vector3 targetOffset = new Vector3(0, 0, 0);
	public float focusingDis = 2.0f;
	public EaseType moveEaseType;
	public bool isCast;

	public TBDCameraTargetItemPlayer()
	{
	}
	
	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		yield return 0;
	}
	
}
