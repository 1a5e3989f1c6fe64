/*
 * Fills a detail popup for one cost item with its name and an owned/needed count, red when count
 * is below needCount and green when it meets or exceeds it.
 */
using UnityEngine;

public class RuneCostItemsDetailController : MonoBehaviour
{

	public GameObject bgObj;
	public GameObject costItemSite;	
	public UILabel itemNameLab;
	public UILabel itemNumLab;

	string RED_FORMAT="[ff0000]{0}/{1}[-]";
	string GREEN_FORMAT="[00ff00]{0}/{1}[-]";

	public void Init(KnapsackItem item,int count,int needCount){
		itemNameLab.text=KnapsackManager.GetInstance ().GetItemName (item.GetItemType ());
		if (count < needCount) {
			itemNumLab.text = string.Format (RED_FORMAT, count, needCount);
		} else {
			itemNumLab.text=string.Format(GREEN_FORMAT,count,needCount);
		}
		
	}
}
