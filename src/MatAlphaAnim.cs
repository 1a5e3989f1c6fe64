using UnityEngine;
using System;
using Holoville.HOTween;

/// <summary>
/// Fades the alpha of each listed renderer's material from "from" to "to" over animTime seconds
/// with linear easing.
/// </summary>
public class MatAlphaAnim : MonoBehaviour  {
	
	[System.Serializable]
	public class MatModel{
		public Renderer renderer;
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
	
    void Start () 
    {		
		foreach (Renderer r in renderers){
			// The model is not kept in matModels_; the running tween holds the only reference.
			MatModel mModel = new MatModel(); 
			mModel.renderer = r;
			InitMat(mModel);		
		}
    }	
	
	void InitMat(MatModel model){
		// Copies the shared material so the fade changes this renderer only.
		model.renderer.material = new Material(model.renderer.sharedMaterial);
		model.MainColor = from;
		HOTween.To(model, animTime, new TweenParms().Prop("MainColor", to).Ease(EaseType.Linear).Loops(loopCount,loopType)).Play();
	}
}
