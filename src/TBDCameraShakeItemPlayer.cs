/*
 * Shakes the current 3D camera, or an assigned one. Unless custom values are on, main skills get a
 * stronger preset and other skills a weaker one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TBDCameraShakeItemPlayer : TBDSkillItemPlayer
{
	//自定义调整值
	public bool IsCustom = false;
	public GameObject cameraObj;
	public float shakeDecay = 0.002f;
	public float coefShakeIntensity = 0.3f;
	public TBDCameraShakeItemPlayer()
	{
	}
	
	public override IEnumerator ExecuteImpl(TBDSkillPlayer skillPlayer)
	{
		// Presets are written into the fields, so they overwrite inspector values and remain
		// afterward.
		if(!IsCustom)
		{
			if(skillPlayer.IsMainSkillByName())
			{
				shakeDecay = 0.002f;
				coefShakeIntensity = 0.04f;
			}
			else
			{
				shakeDecay = 0.003f;
				coefShakeIntensity = 0.02f;
			}
		}

		if(cameraObj == null)
		{
			cameraObj = CameraManager.GetInstance().GetCurCamera3D().gameObject;
		}
		// Values are multiplied by 1000 before use: the main-skill preset becomes decay 2 and
		// intensity 40. A new "shake" object drives the effect.
		CameraShake shake = CameraShake.Create(new GameObject("shake"), cameraObj, shakeDecay * 1000.0f, coefShakeIntensity * 1000.0f);
		shake.Execute();
		yield return 0;
	}
}
