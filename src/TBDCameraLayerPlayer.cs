/*
 * Switches a skill between its showcase view and normal view. It moves the targets and caster to
 * the display layer, or back when recovering. It then sets the 3D camera's culling mask to that
 * one layer or to CameraManager's mask, hides or shows the caster's buffs, sets the background
 * color and switches the battle UI camera between two layers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TBDCameraLayerPlayer : TBDSkillItemPlayer
{
	//要显示的层
	public string displayLayer;
	//是否恢复摄像机
	public bool isRecoveryCamera;
	//背景的颜色
	public Color backColor;
	//不取消buff
	public bool isNoDisableBuff;
	
	public TBDCameraLayerPlayer()
	{
	}
	
	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		List<TBDViewAgent> targets = skillPlayer.GetTargetAgents();
		if(targets != null)
		{
			foreach(TBDViewAgent target in targets)
			{
				// The recovery flag is passed along so each agent can move back rather than into
				// the display layer.
				target.ChangeLayer(displayLayer, isRecoveryCamera);
			}
		}
		
		TBDViewAgent cast = skillPlayer.GetCastAgent();
		if(cast != null)
		{
			cast.ChangeLayer(displayLayer, isRecoveryCamera);
		}
		
		Camera camera3D = CameraManager.GetInstance().camera3D;
		
		if (isRecoveryCamera)
		{
			// Buffs come back on recovery and are hidden in the other branch, unless
			// isNoDisableBuff is set.
			if(!isNoDisableBuff && cast != null)
			{
				cast.ShowBuff(true);
			}
			camera3D.cullingMask = CameraManager.GetInstance().GetCullMask();
		}
		else
		{
			if(!isNoDisableBuff && cast != null)
			{
				cast.ShowBuff(false);
			}
            // Only the display layer is drawn; a layer at index 9 gives mask 1 << 9 = 512.
            camera3D.cullingMask = 1 << LayerMask.NameToLayer(displayLayer);
			skillPlayer.SetLayer(displayLayer);
		}
		camera3D.backgroundColor = backColor;
        // Recovery shows the "BattleUI" layer; otherwise only "BattleEffectUI" is drawn.
        string battleUILayer = isRecoveryCamera ? "BattleUI" : "BattleEffectUI";
        CameraManager.GetInstance().battleUICamera.cullingMask = 1 << LayerMask.NameToLayer(battleUILayer);
		
		yield return 0;
	}
}
