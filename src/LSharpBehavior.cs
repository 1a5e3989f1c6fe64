using System;
using UnityEngine;

public class LSharpBehavior:BaseUI {


	public static  LSharpBehavior Load(Transform t ,string tagName,string className,bool isUpdate)
	{
		GameObject obj = UnityEngine.Object .Instantiate(AssetBundleLoad.Instance.LoadObject<GameObject>( tagName , ".prefab"));
		obj.name = tagName;
		obj.transform.parent = t;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;

		BaseBehavior.CreateByUpdate(obj,className,isUpdate);
		return null;
	}
}
