/*
 * Sets the flicker camera's background to backColor, creates a CameraFlicker for it and the 3D
 * camera with flickerInterval_ and finishTime, and waits finishTime.
 */
using UnityEngine;
using System.Collections;

public class TBDFlickerItemPlayer : TBDSkillItemPlayer
{
	public float flickerInterval_ = 1f;
	public Color backColor;

	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
        Camera normalCamera = CameraManager.GetInstance().camera3D;
        Camera flickerCamera = CameraManager.GetInstance().flickerCamera;
        flickerCamera.backgroundColor = backColor;

		CameraFlicker.Create(new GameObject("flicker"), flickerCamera, normalCamera, flickerInterval_, finishTime).Execute();

		yield return new WaitForSeconds(finishTime);
	}
}
