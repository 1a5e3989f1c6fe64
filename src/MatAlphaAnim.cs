/*
 * Fades each listed renderer's material alpha from from to to over animTime seconds with a looping
 * linear HOTween tween. Start gives each renderer its own material copy and a MatModel for the
 * tween to drive. OnDestroy kills those tweens before destroying the copies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

public class MatAlphaAnim : MonoBehaviour  {
	
	[System.Serializable]
	public class MatModel{
		public Renderer renderer;
		/// <summary>
		/// Only the alpha of the color changes and RGB is kept; HOTween finds this property by the
		/// name "MainColor".
		/// </summary>
		public float MainColor {
			get { return renderer.material.color.a; }
			set { 
				Color c = renderer.material.color;
				c.a = value; 
				renderer.material.color = c;
			}
		}
	}
	
	public float animTime = 1.0F; 
	public float from;
	public float to = 1.0F;
	
	public int loopCount = -1;
	public LoopType loopType;
	
	public Renderer[] renderers;
	MatModel[] matModels_ = new MatModel[]{};	
	List<Material> matCopies_ = new List<Material>();
	
    void Start () 
    {		
		foreach (Renderer r in renderers){
			// The model is kept in matModels_ so its tween can be killed on destroy.
			MatModel mModel = new MatModel(); 
			Array.Resize(ref matModels_, matModels_.Length + 1);
			matModels_[matModels_.Length - 1] = mModel;
			mModel.renderer = r;
			InitMat(mModel);		
		}
    }	
	
	void InitMat(MatModel model){
		// Because the renderer gets a copy of its shared material, the fade does not reach other
		// objects that use that material.
		Material copy = new Material(model.renderer.sharedMaterial);
		matCopies_.Add(copy);
		model.renderer.material = copy;
		model.MainColor = from;
		HOTween.To(model, animTime, new TweenParms().Prop("MainColor", to).Ease(EaseType.Linear).Loops(loopCount,loopType)).Play();
	}
	
	void OnDestroy(){
		foreach (MatModel m in matModels_){
			HOTween.Kill(m);
		}
		foreach (Material mat in matCopies_){
			Destroy(mat);
		}
		matCopies_.Clear();
	}
}
