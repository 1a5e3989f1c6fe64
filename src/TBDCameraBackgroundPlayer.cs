/*
 * Sets the background color of the 3D camera from CameraManager, then waits one frame.
 */
using System.Collections;
using UnityEngine;

public class TBDCameraBackgroundPlayer : TBDSkillItemPlayer
{
	public Color backColor;
	public TBDCameraBackgroundPlayer()
	{
	}
	
	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		Camera camera3D = CameraManager.GetInstance().camera3D;
		camera3D.backgroundColor = backColor;
		yield return 0;
	}
}
