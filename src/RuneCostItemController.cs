/*
 * Shows one material cost for a rune: Create clones the prefab, Init stores the item and its
 * required count, builds the icon and fills the count label, and OnDetail passes the item and
 * count to the caller's callback.
 */
using UnityEngine;

public class RuneCostItemController : MonoBehaviour 
{

	public GameObject iconSite_;
	public UILabel num_;
	public UITable table_;

	const string RED_FORMAT="[ff0000]({0}/{1})[-]";
	const string GREEN_FORMAT="[00ff00]({0}/{1})[-]";

	KnapsackItem item_;
	int needCount_;

	public delegate void Callback(KnapsackItem item,int needCount);

	Callback callback_;

	public static RuneCostItemController Create(GameObject parent,GameObject preObj,KnapsackItem item,Callback callback){
		GameObject costItemObj=NGUITools.AddChild (parent, preObj);	
		costItemObj.SetActive (true);
		RuneCostItemController costItemCtr=costItemObj.GetComponent<RuneCostItemController>();		
		costItemCtr.Init (item,callback);
		return costItemCtr;
	}

	public void Init(KnapsackItem item,Callback callback){
		this.callback_=callback;
		this.item_=item;
		this.needCount_=item.GetNum();
		KnapsackManager.GetInstance ().CreateIconBgView (item.GetItemType(), iconSite_, false, false);
		RefreshCount ();
		table_.repositionNow=true;
	}

	public void RefreshCount(){		
		// The label reads owned/needed, red when the bag holds fewer than needed and green
		// otherwise; owning 3 of 5 gives [ff0000](3/5)[-].
		string strNum=(KnapsackManager.GetInstance().GetItemNum(item_.GetItemType())<this.needCount_?string.Format(RED_FORMAT,KnapsackManager.GetInstance().GetItemNum(item_.GetItemType()).ToString(),this.needCount_.ToString()):string.Format(GREEN_FORMAT,KnapsackManager.GetInstance().GetItemNum(item_.GetItemType()).ToString(),this.needCount_.ToString()));
		num_.text=strNum;
	}

	public void OnDetail(){
		callback_ (this.item_,this.needCount_);
	}
}
