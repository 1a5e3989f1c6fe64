/*
 * Adds a camera rig beside the current 3D camera. If none was assigned, it loads one named
 * "MainCamera" plus the skill object's name. It is added as a child of the camera's parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TBDCameraShakeBigPlayer : TBDSkillItemPlayer
{
	public GameObject cameraObj;
	public GameObject cameraChangeObj;
	public GameObject TBDskill;

	public TBDCameraShakeBigPlayer()
	{
	}

	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		if(cameraObj == null)
		{
			cameraObj = CameraManager.GetInstance().GetCurCamera3D().gameObject;
		}
		if(cameraChangeObj == null)
		{
			// For a skill object named "Skill01" this builds "MainCamera" + "Skill01" =
			// "MainCameraSkill01".
			string path = "MainCamera" + TBDskill.name;
			cameraChangeObj = AssetBundleLoad.Instance.CreateGameObject(path);
		}
		// The loaded object is kept in the field, so later runs reuse it rather than loading
		// again.
		NGUITools.AddChild(cameraObj.transform.parent.gameObject, cameraChangeObj);

		yield return 0;
	}
}
