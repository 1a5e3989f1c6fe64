/*
 * Instantiates a prefab loaded from the asset bundle by tag name, places it under the given
 * transform, and passes it to BaseBehavior.CreateByUpdate.
 */
using System;
using UnityEngine;

public class LSharpBehavior:BaseUI {


	public static  LSharpBehavior Load(Transform t ,string tagName,string className,bool isUpdate)
	{
		GameObject behaviorObj = UnityEngine.Object .Instantiate(AssetBundleLoad.Instance.LoadObject<GameObject>( tagName , ".prefab"));
		behaviorObj.name = tagName;
		behaviorObj.transform.parent = t;
		// Scale and position are set after parenting, so they apply relative to the new parent.
		behaviorObj.transform.localScale = Vector3.one;
		behaviorObj.transform.localPosition = Vector3.zero;

		return BaseBehavior.CreateByUpdate(behaviorObj,className,isUpdate);
	}
}
