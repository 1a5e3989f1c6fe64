/*
 * Enables or disables the mask camera for a skill. It moves targets and caster to the display
 * layer, or back when recovering, and has the mask camera draw only that layer. It also hides or
 * shows the caster's buffs and sets the mask color. The battle UI camera's layer and field of view
 * switch either way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TBDCameraMaskPlayer : TBDSkillItemPlayer
{
	//要显示的层
	public string displayLayer;
	//是否恢复摄像机
	public bool isRecoveryCamera;
	//遮罩的颜色
	public Color maskColor;
	//不取消buff
	public bool isNoDisableBuff;

	public TBDCameraMaskPlayer()
	{
	}
	
	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		List<TBDViewAgent> targets = skillPlayer.GetTargetAgents();
		if(targets != null)
		{
			foreach(TBDViewAgent target in targets)
			{
				target.ChangeLayer(displayLayer, isRecoveryCamera);
			}
		}
		
		TBDViewAgent cast = skillPlayer.GetCastAgent();
		if(cast != null)
		{
			cast.ChangeLayer(displayLayer, isRecoveryCamera);
		}

		Camera maskCamera = CameraManager.GetInstance().maskCamera;
		GameObject maskNode = null;
		// The Unity object's bool test also treats a destroyed camera as missing.
		if(maskCamera)
		{
			maskNode = maskCamera.gameObject;
		}
		
		// Without a mask camera, buffs, mask color and skill layer are left alone, but the agents'
		// layers and the UI camera still change.
		if(maskNode != null)
		{
			if (isRecoveryCamera)
			{
				if(!isNoDisableBuff && cast != null)
				{
					cast.ShowBuff(true);
				}
				// Recovery hides both the mask camera's object and the camera itself.
				maskNode.SetActive(false);
				maskCamera.enabled = false;
			}
			else
			{
				if(!isNoDisableBuff && cast != null)
				{
					cast.ShowBuff(false);
				}
				maskNode.SetActive(true);
				maskCamera.enabled = true;
				// The mask camera draws only the display layer; for example, index 8 gives 256.
				maskCamera.cullingMask = 1 << LayerMask.NameToLayer(displayLayer);
				skillPlayer.SetLayer(displayLayer);
			}
			CameraManager.GetInstance().SetMaskColor(maskColor);
		}
		
        // The UI camera switch runs whether or not a mask camera exists.
        string battleUILayer = isRecoveryCamera ? "BattleUI" : "BattleEffectUI";
        CameraManager.GetInstance().battleUICamera.cullingMask = 1 << LayerMask.NameToLayer(battleUILayer);
        // Also switches the UI camera's field of view using the same recovery flag.
        CameraManager.GetInstance().ChangeBUICamerFV(isRecoveryCamera);

		yield return 0;
	}
}
