/*
 * Switches the skill to a dedicated camera placed at the caster, or switches back. Setup aligns
 * this node to the caster model and makes the new camera current. It scales the camera's parent by
 * the caster's scale, can turn off other cameras, and moves the skill (and optionally the caster
 * model) to the "BattleEffectCamera" layer. Recovery undoes each of these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class TBDCameraNode : TBDSkillItemPlayer
{
	//恢复摄像机
	public bool isRecoveryCamera;
	//是否关闭别的摄像机
	public bool isCloseOtherCamera;
	//新的摄像机
	public Camera newCamera;
	//隐藏对方的对象
	public bool isHideOtherAgent;
	
	public TBDCameraNode()
	{
	}

	#region TBDSkillItemPlayer overrides
	
	/// <summary>
	/// Only stores the skill player and sets the flag; nothing runs at this point.
	/// </summary>
	public override void ExecuteWhenEnable(TBDSkillPlayer skillPlayer)
	{
		this.skillPlayer_ = skillPlayer;
		this.executeWhenEnable_ = true;
	}
	
	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		if (!isRecoveryCamera)
		{
			TBDViewAgent agent = skillPlayer.GetCastAgent();
			// The node copies the caster model's world position and rotation so the camera rig
			// follows the caster.
			transform.position = agent.GetModel().transform.position;
			transform.eulerAngles = agent.GetModel().transform.eulerAngles;	
			
			newCamera.gameObject.SetActive(true);
			CameraManager.GetInstance().SetCurCamera3D (newCamera);
			// Scales the camera's parent, so the new camera must have a parent transform.
			newCamera.transform.parent.localScale = agent.GetScaleVec();

			if (isCloseOtherCamera)
            {
				CameraManager.GetInstance().EnableAllCameras(false);
            }
			
			// Moves the skill to the layer the effect camera is set up to draw.
			skillPlayer.SetLayer("BattleEffectCamera");
			//隐藏别人的精灵
			if(this.isHideOtherAgent)
			{
				BJUtility.ChangeLayer(agent.GetModel().gameObject, "BattleEffectCamera", true);
			}
		}
		else
		{
			// Recovery restores the current camera before re-enabling the others and hiding the
			// new one.
			CameraManager.GetInstance().ResetCurCamera3D();

			if (isCloseOtherCamera)
            {
				CameraManager.GetInstance().EnableAllCameras(true);
            }

			newCamera.gameObject.SetActive(false);
			TBDViewAgent agent = skillPlayer.GetCastAgent();
			// The caster model always goes back to "Charactor", whether or not it was moved
			// earlier.
			BJUtility.ChangeLayer(agent.GetModel().gameObject, "Charactor", true);
		}
		
		yield return 0;
	}
	#endregion
}
