/*
 * Creates one cost entry under the given parent from the ExploreInfo prefab and returns it. The
 * entry's label shows the item's number, and its icon is loaded through ExploreResUtility.
 */
using UnityEngine;
using SystemDelegate;


namespace Base
{
	public class ExploreInfo
	{
		
		public const string NAME = "ExploreInfo";
		public ExploreInfo()
		{
		}
		
		public GameObject Create(Transform parent, KnapsackItem item)
		{
			GameObject mGo                     = AssetBundleLoad.Instance.CreateGameObject(NAME);
			mGo.transform.parent               = parent;
			mGo.transform.localPosition        = Vector3.zero;
			mGo.transform.localScale           = Vector3.one;
			
			GameObject mIcon                   = mGo.transform.Find(NAME+"_Icon").gameObject;
			string iconName                    = string.Empty;
			ExploreResUtility.Load(mIcon, iconName, string.Empty);  

			
			UILabel mLabel                     = mGo.transform.Find(NAME+"_Label").GetComponent<UILabel>();
			mLabel.text = item.GetNum() + string.Empty;
			
			return mGo;
		}
	}
}
