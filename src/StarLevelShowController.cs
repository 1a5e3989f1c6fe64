/*
 * Creates one star icon under a parent from a template and tints it gray or white; Refresh retints
 * it later without rebuilding.
 */
using UnityEngine;

public class StarLevelShowController : MonoBehaviour
{
	public UISprite starSprite;

	public static StarLevelShowController Create(GameObject itemParent,GameObject itemChild,bool isGray){
		GameObject starItem=NGUITools.AddChild(itemParent,itemChild);
		starItem.SetActive (true);
		StarLevelShowController starCtr=starItem.GetComponent<StarLevelShowController>();
		starCtr.Init(isGray);
		return starCtr;
	}

	private void Init(bool isGray){
		Refresh (isGray);
	}

	public void Refresh(bool isGray){
		if (isGray) {
			starSprite.color = Color.gray;
		} else {
			starSprite.color = Color.white;
		}
	}
}
