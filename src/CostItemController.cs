/*
 * Builds a cost row under a parent from the "CostItem" asset and shows the coin and diamond
 * amounts from a RewardInfo's cost items. Create is the entry point: Init is private and stores
 * the RewardInfo that RefreshInfo reads.
 */
using UnityEngine;

public class CostItemController : MonoBehaviour {

	public GameObject coin, diamond;
	public UILabel coinVal, diamondVal;

	private RewardInfo rewardInfo_;

	// Use this for initialization
	public static CostItemController Create(GameObject parent, RewardInfo rewardInfo){
		GameObject itemObj = AssetBundleLoad.Instance.CreateGameObject ("CostItem");
		NGUIUtility.SetParent (itemObj, parent);
		CostItemController controller = itemObj.GetComponent<CostItemController> ();
		controller.Init (rewardInfo);
		return controller;
	}
	
	private void Init(RewardInfo rewardInfo){
		rewardInfo_ = rewardInfo;
		RefreshInfo ();
	}
	
	public  void RefreshInfo(){
		foreach(KnapsackItem item in rewardInfo_.GetCostItems()){
			// Type 1001 fills the coin widget and 1002 the diamond widget; other types are
			// skipped, and nothing here hides a widget again.
			if(item.GetItemType() == 1001){
				coin.gameObject.SetActive(true);
				coinVal.text = item.GetNum().ToString();
			}else if(item.GetItemType() == 1002){
				diamond.gameObject.SetActive(true);
				diamondVal.text = item.GetNum().ToString();
            }
		}
		gameObject.GetComponent<UITable> ().Reposition ();
	}

}
