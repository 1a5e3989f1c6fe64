/*
 * Serializable inspector pair of a land type id and its image.
 */
using System;
using UnityEngine;

[Serializable]
public class LandTypeItem {
	public string landType;
	public Texture2D landImage;
	
	public string GetLandType(){
		return landType;
	}
	
	public Texture2D GetLandImage(){
		return landImage;
	}
}
